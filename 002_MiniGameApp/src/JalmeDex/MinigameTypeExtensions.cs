/*
 * Maps each MinigameType value to a display title, a scene name and the player level that unlocks
 * it. It also finds which minigame a given level unlocks by checking every enum value against
 * those unlock levels. All three tables are fixed switch statements, so a new enum member needs a
 * case in each; without one it gets an empty string or -1.
 */
using System;

namespace JalmeDex
{
    public static class MinigameTypeExtensions
    {
        /// <summary>
        /// Returns the first type, in Enum.GetValues order, whose unlock level equals level
        /// exactly, or null if none matches. Seven types share level 1, so passing 1 yields only
        /// the one that comes first. Passing 5 gives TurtleGame, 10 gives MouseMazeGame, and 3
        /// gives null.
        /// </summary>
        public static MinigameType? GetUnlockedMinigame(int level)
        {
            foreach (MinigameType type in Enum.GetValues(typeof(MinigameType)))
            {
                if (GetUnlockLevel(type) == level)
                {
                    return type;
                }
            }
            return null;
        }

        public static string GetName(this MinigameType type)
        {
            switch (type)
            {
                case MinigameType.BirdGame:
                    return "Tweet Along";
                case MinigameType.MouseGame:
                    return "Mouse Hurdles";
                case MinigameType.TurtleGame:
                    return "Turtle Turbo";
                case MinigameType.KittenGame:
                    return "Sweet Repeat";
                case MinigameType.MouseMazeGame:
                    return "Cheese Quest";
                case MinigameType.ARBirdGame:
                    return "CleverKeet";
                case MinigameType.PuppyGame:
                    return "Puppy Jumble";
                case MinigameType.FrogGame:
                    return "Frog Hop";
                case MinigameType.DogGame:
                    return "Puppy Dash";
            }

            // Enum values without a case, including undefined integers cast to MinigameType, get
            // an empty title.
            return String.Empty;
        }

        public static string GetSceneName(this MinigameType type)
        {
            switch (type)
            {
                case MinigameType.BirdGame:
                    return "MinigameBird";
                case MinigameType.MouseGame:
                    return "MinigameMouse";
                case MinigameType.TurtleGame:
                    return "MinigameTurtle";
                case MinigameType.KittenGame:
                    return "MinigameKitten";
                case MinigameType.MouseMazeGame:
                    return "MinigameMaze";
                case MinigameType.ARBirdGame:
                    return "MinigameAR";
                case MinigameType.PuppyGame:
                    return "MinigameJumble";
                case MinigameType.FrogGame:
                    return "MinigameFrog";
                case MinigameType.DogGame:
                    return "MinigameDog";
            }

            // Unmatched values give an empty scene name.
            return String.Empty;
        }


        public static int GetUnlockLevel(this MinigameType type)
        {
            switch (type)
            {
                case MinigameType.MouseGame:
                case MinigameType.BirdGame:
                case MinigameType.ARBirdGame:
                case MinigameType.PuppyGame: 
                case MinigameType.KittenGame:
                case MinigameType.FrogGame:
                case MinigameType.DogGame:
                    return 1;
                case MinigameType.TurtleGame:
                    return 5;
                case MinigameType.MouseMazeGame:
                    return 10;
            }

            // -1 marks a type with no unlock level. A positive level never matches it, but
            // GetUnlockedMinigame(-1) would return such a type.
            return -1;
        }
    }
}

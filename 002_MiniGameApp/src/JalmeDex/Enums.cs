/*
 * Declares the JalmeDex enums for pet needs, minigames, pet species and achievements. NeedType
 * places NONE and ALL around the three real needs, and PetType starts with NONE, so a
 * default-initialized value means no pet.
 */
namespace JalmeDex
{
    public enum NeedType
    {
        NONE,
        HUNGER,
        HYGIENE,
        FUN,
        ALL
    }

    /// <summary>
    /// Values follow member order, so MouseGame is 0 and ARBirdGame is 4; MiniGameApp.MinigameType
    /// orders its members differently, so casting between the two maps games to the wrong entries.
    /// </summary>
    public enum MinigameType
    {
        MouseGame,
        BirdGame,
        TurtleGame,
        MouseMazeGame,
        ARBirdGame,

        PuppyGame,
        KittenGame,
        FrogGame,
        DogGame
    }

    public enum PetType
    {
        NONE,

        KITTEN, 
        PUPPY, 
        TURTLE, 
        MOUSE, 
        DUCK, 
        BIRD,
        FROG
    }

    /// <summary>
    /// Achievements come in groups of three per activity and end with three final ones; values
    /// follow declaration order, so inserting a member shifts every later value.
    /// </summary>
    public enum AchievementType
    {
        //-- Monthly Pet Happiness
        PetHappyDay,
        PetHappyWeek,
        PetHappyMonth,

        //-- Feeding
        PetFirstFeed,
        PetFeed30Times,
        PetFeed50Times,

        //-- Cleaning
        PetFirstClean,
        PetClean30Times,
        PetClean50Times,

        //-- Playing
        PetFirstPlay,
        PetPlay30Times,
        PetPlay50Times,

        //-- Dollar Store
        MouseFirst1stPlace,
        Mouse1stPlace5Times,
        Mouse1stPlace10Times,

        //-- Aquarium
        TurtleFirstPlay,
        TurtlePlay10Times,
        TurtleAvoidObstacles,

        //-- Bird Cage
        BirdSing5Songs,
        BirdSing10Songs,
        BirdSing20Songs,

        //Maze
        MazePlay3Times,
        Maze25Cheese,
        MazeNoDeath,
        
        // Final Achievements
        FirstTimeAdopter, 
        UltimateAnimalLover, 
        FruitSalad
    }
}

namespace MiniGameApp {
    /// <summary>
    /// Same name as JalmeDex.MinigameType but a different order. Turtle is 1 here, while BirdGame is
    /// 1 there.
    /// </summary>
    public enum MinigameType
    {
        Mouse,
        Turtle,
        Bird,
        Maze,

        Puppy,
        Kitten,
        Frog,
        Dog
    }
}

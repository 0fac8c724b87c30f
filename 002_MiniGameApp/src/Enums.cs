/// <summary>
/// Shared enums for movement direction, notification kind, flight stages and music tracks; None is
/// the first member in NotificationType and BGMType, so it is their default value 0.
/// </summary>
public enum DirectionType
{
    up, down, left, right, none
}
public enum NotificationType
{
    None, 
    Need, 
    Static
}
public enum FlyState
{
    Grounded,
    FlyingToNewLocation,
    WantToLand,
    Landing,
    Landed
}
public enum BGMType
{
    None,
    PetCare,
    MiniGameOver,
    MouseGame,
    BirdGame,
    TurtleGame,
    MazeGame,
    JumbleGame,
    ARDance,
    ARElec,
    ARHip,
    KittenGame
}

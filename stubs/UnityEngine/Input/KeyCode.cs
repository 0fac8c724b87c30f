// Stand-in for the Unity engine: KeyCode, the keyboard keys the game checks.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Space,
        Semicolon,
        LeftBracket,
        RightBracket,
        A,
        C,
        E,
        L,
        S
    }
}

// Stand-in for the Unity engine: 3D text (the text and its look are kept; nothing is drawn).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}

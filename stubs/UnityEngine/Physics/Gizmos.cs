// Stand-in for the Unity engine: Gizmos, the editor's debug drawing; nothing is drawn here, the colour is kept.
namespace UnityEngine
{
    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        internal static void ResetState()
        {
            color = Color.white;
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

// Stand-in for the Unity engine: the collision data (Collision2D) handed to the scripts.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D other;

        /// <summary>The other (incoming) collider's object.</summary>
        public GameObject gameObject
        {
            get { return other != null ? other.gameObject : null; }
        }
    }
}

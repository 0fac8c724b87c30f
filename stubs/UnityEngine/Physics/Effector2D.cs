// Stand-in for the Unity engine: the 2D point effector, which the game only switches on and off (no forces are applied).

namespace UnityEngine
{
    public class PointEffector2D : Behaviour
    {
    }
}

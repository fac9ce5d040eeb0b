// Stand-in for UnityEngine.SliderJoint2D: keeps the joint's settings; nothing is solved.
namespace UnityEngine
{
    public class SliderJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
    }
}

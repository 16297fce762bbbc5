// Stand-in for the Spine runtime's SkeletonAnimator and Skeleton: keeps the skin set; nothing is drawn or animated.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string SkinName { get; private set; }

        public void SetSkin(string skinName)
        {
            SkinName = skinName;
        }
    }
}

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimator : MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();
    }
}

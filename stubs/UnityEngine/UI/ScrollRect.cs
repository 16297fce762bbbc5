// Stand-in for UnityEngine.UI's ScrollRect: the normalized scroll positions as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition = 1f;
    }
}

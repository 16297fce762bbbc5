// Stand-in for UnityEngine's Canvas as state; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public Camera worldCamera;
    }
}

// Stand-in for UnityEngine's RectTransformUtility: screen points to and from UI rectangles lying parallel to the camera plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 p = rect.position;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, p.z); return true; }
            float depth = (Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position)).z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : cam.WorldToScreenPoint(worldPoint);
    }
}

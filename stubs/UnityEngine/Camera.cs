// Stand-in for UnityEngine's Camera: Camera.main and the screen/world conversions for an orthographic view.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        // The first enabled camera on an active object tagged MainCamera; without one, the active scene gets a default orthographic camera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Player.s_objects)
                    if (g && g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.transform.position = new Vector3(0, 0, -10);
                return go.AddComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var local = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3((d.x / w + 1) / 2 * Screen.width, (d.y / h + 1) / 2 * Screen.height, d.z);
        }
    }
}

// Stand-in for UnityEngine's renderers, MeshFilter and Mesh as state; nothing is drawn.
namespace UnityEngine
{
    // A Behaviour here (a Component in Unity) for its `enabled`.
    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object { }
}

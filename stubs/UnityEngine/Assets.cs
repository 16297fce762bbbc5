// Stand-in for UnityEngine's asset types (textures, sprites, clips, materials, shaders): state only, no pixels or sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Bilinear }
    public enum SpriteMeshType { FullRect }
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Gives true for any non-empty bytes, with the size unchanged and nothing decoded. Unity
        /// decodes PNG or JPG data, resizes the texture to the image and gives false on data it
        /// cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public bool packed => false;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot);
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, unlike Unity, which gives the clip's real length.
        /// </summary>
        public float length => 1f;
    }

    public class TextAsset : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Material(Shader shader) { }
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }
}

// Stand-ins for Unity's renderers, materials, textures, cameras and TextMesh: they keep their state
// (enabled, sorting order, colour, text, camera size) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public Material material
        {
            // Gives the stored material, or a new one with no shader, where Unity hands back a
            // per-renderer copy of the shared material.
            get { return m_Material ?? (m_Material = new Material((Shader)null)); }
            set { m_Material = value; }
        }

        /// <summary>A unit box at the object, scaled like it: the stand-in has no meshes.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader here; Unity gives null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Data = new byte[0];

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data)
        {
            // Width and height stay as constructed here; Unity resizes the texture to the loaded
            // image.
            m_Data = data ?? new byte[0];
            return m_Data.Length > 0;
        }

        /// <summary>Gives back the bytes the texture was loaded from: no image codec here.</summary>
        public byte[] EncodeToPNG() { return m_Data; }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Create() { }
        public void Release() { }
    }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public class Font : Object
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] TextAnchor m_Anchor;
        [SerializeField] int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public Font font { get; set; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_Depth;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in StandIn.Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        /// <summary>
        /// Uses the whole screen and ignores rect, unlike Unity, which uses the camera's pixel
        /// rect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>Orthographic mapping: the screen's height spans twice orthographicSize, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = m_OrthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            // Camera rotation and rect are ignored here; Unity applies both.
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}

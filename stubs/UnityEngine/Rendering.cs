// Stand-ins for Unity's renderers, materials, textures, cameras and TextMesh: they keep their state
// (enabled, sorting order, colour, text, camera size) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material((Shader)null)); }
            set { m_Material = value; }
        }

        public Material sharedMaterial { get { return material; } set { material = value; } }

        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }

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
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
        public int renderQueue { get; set; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : Color.white; }
        public bool HasProperty(string name) { return m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name); }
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

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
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
        [SerializeField] TextAlignment m_Alignment;
        [SerializeField] float m_CharacterSize = 1f;
        [SerializeField] int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public Font font { get; set; }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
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

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>Orthographic mapping: the screen's height spans twice orthographicSize, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = m_OrthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (m_OrthographicSize * 2f);
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * pixelsPerUnit + Screen.width / 2f, (position.y - c.y) * pixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }

        public void Render() { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}

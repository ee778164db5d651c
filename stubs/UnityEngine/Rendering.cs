// Stand-in for Unity's rendering types (Renderer, Material, Texture, Sprite, Camera): they hold values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        internal Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates always wrap here. Unity wraps or clamps them according to the
        /// texture's wrap mode.
        /// </summary>
        int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        public Color32[] GetPixels32() => System.Array.ConvertAll(pixels, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => pixels = System.Array.ConvertAll(colors, c => (Color)c);
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors;

        public Material() { colors = new Dictionary<string, Color>(); }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        Material mat;
        // Like Unity, the first read of material gives this renderer its own copy.
        [System.NonSerialized] bool ownMaterial;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        // Seen by a camera; the host's part may set it (nothing is drawn here).
        public bool isVisible { get; set; } = true;
        public Material material
        {
            get
            {
                if (!ownMaterial) mat = mat == null ? new Material() : new Material(mat);
                ownMaterial = true;
                return mat;
            }
        }
        /// <summary>
        /// The box is centred on the position and sized by the world scale. Unity computes bounds
        /// from the renderer's mesh or sprite geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    if (!cam.enabled) continue;
                    if (cam.CompareTag("MainCamera")) return cam;
                    if (first == null) first = cam;
                }
                // Falling back to the first enabled camera differs from Unity, where Camera.main
                // is null when no enabled camera has the MainCamera tag.
                return first;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only an unrotated orthographic camera is modelled: the camera's rotation and any
            // perspective projection are ignored, though Unity takes both into account.
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
        }
    }
}

// Stand-in for the Unity engine's rendering, camera, light, animation, particle and audio parts
// (Renderer, SpriteRenderer, Mesh, Material, Texture2D, Sprite, Camera, AudioSource, Gizmos ...):
// plain data holders that keep what the game sets; nothing is drawn and no sound is played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>The renderer's own copy of its material, made on first use; it then becomes the shared one.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial.owner != this)
                {
                    sharedMaterial = new Material(sharedMaterial) { owner = this };
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The world box of the sprite: its rect in units around the pivot, scaled and placed by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(sprite.rect.width, sprite.rect.height) / sprite.pixelsPerUnit;
                Vector3 scale = transform.lossyScale;
                Vector3 center = Vector3.Scale(size * 0.5f - sprite.pivot / sprite.pixelsPerUnit, scale);
                return new Bounds(transform.position + center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector3[] normals;
        public Vector2[] uv;
        public Color32[] colors32;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Every name gives a new shader in this stub, while Unity's Shader.Find returns null
            // for a shader it cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Renderer owner;
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out Color c) ? c : default(Color);
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32, ARGB32 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    /// <summary>Pixels run row by row from the bottom row up, as in the engine.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }
        public int mipmapCount { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            mipmapCount = mipChain ? 1 + (int)System.Math.Log2(System.Math.Max(width, height)) : 1;
            pixels = new Color32[width * height];
        }

        public Color[] GetPixels()
        {
            return pixels.Select(c => (Color)c).ToArray();
        }

        public void SetPixels(Color[] colors)
        {
            pixels = colors.Select(c => (Color32)c).ToArray();
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Empty in this stub, since nothing is drawn; in Unity, Apply uploads the changed pixels
        /// to the graphics card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is given relative to the rect (0..1) and kept in pixels, as the engine does.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                textureRect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>Screen pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((p.x / (halfHeight * aspect) + 1) * 0.5f * Screen.width, (p.y / halfHeight + 1) * 0.5f * Screen.height, p.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Animator : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        bool emissionEnabled = true;
        MinMaxCurve emissionRate = new MinMaxCurve(10f);

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        /// <summary>Nothing is simulated, so emitted particles are not kept.</summary>
        public void Emit(int count)
        {
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        /// <summary>Reads and writes through to its particle system, as the engine's modules do.</summary>
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value; }
            }
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept in this stub; the sample count, channels, frequency and stream
            // flag are ignored, while a Unity clip records them.
            return new AudioClip { name = name };
        }
    }

    /// <summary>Keeps the playing state only; a clip never ends by itself.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Font : Object
    {
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}

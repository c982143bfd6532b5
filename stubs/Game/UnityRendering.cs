// Stand-in for Unity's rendering (UnityEngine): renderers, sprites, textures, materials, shaders,
// gradients, curves and particle systems. Nothing is drawn here; each keeps the values it is given.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        public int sortingOrder { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool useWorldSpace { get; set; }

        public bool loop { get; set; }

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public Color startColor { get; set; }

        public Color endColor { get; set; }

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; }

        public float minVertexDistance { get; set; }

        public float widthMultiplier { get; set; }

        public AnimationCurve widthCurve { get; set; }

        public int numCornerVertices { get; set; }

        public int numCapVertices { get; set; }

        public Gradient colorGradient { get; set; }

        /// <summary>There are no trail points to drop: nothing is drawn.</summary>
        public void Clear()
        {
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Only the texture is kept here: rect, pivot and pixelsPerUnit are ignored, whereas Unity
        /// builds the sprite's area, pivot and world size from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
    }

    public sealed class Texture2D : Object
    {
        private Color[] pixels;

        /// <summary>
        /// Width, height, format and mipChain are ignored here, unlike Unity, which allocates the
        /// texture with that size and format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        /// <summary>Nothing is uploaded to a GPU here; an unreadable texture drops its pixels.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            pixels = makeNoLongerReadable ? null : pixels;
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name in this stub, unlike Unity, which returns
        /// null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public sealed class Material : Object
    {
        /// <summary>
        /// The shader is ignored here, whereas in Unity the new material uses it.
        /// </summary>
        public Material(Shader shader)
        {
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public sealed class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; }

        public GradientAlphaKey[] alphaKeys { get; private set; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public sealed class AnimationCurve
    {
        /// <summary>
        /// The arguments are ignored and the curve has no keys in this stub, unlike Unity, which
        /// returns a straight curve through the two given points.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve();
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting,
    }

    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
    }

    public enum ParticleSystemShapeType
    {
        Sphere,
        Circle = 10,
    }

    public enum ParticleSystemRenderMode
    {
        Billboard,
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
    }

    /// <summary>
    /// The modules are classes here, so a copy held in a local sets the system's own values, as
    /// Unity's module structs do.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public MainModule main { get; } = new MainModule();

        public EmissionModule emission { get; } = new EmissionModule();

        public ShapeModule shape { get; } = new ShapeModule();

        public ColorOverLifetimeModule colorOverLifetime { get; } = new ColorOverLifetimeModule();

        public SizeOverLifetimeModule sizeOverLifetime { get; } = new SizeOverLifetimeModule();

        // Nothing is simulated or drawn, so playing, stopping and emitting change nothing here.
        public void Play()
        {
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
        }

        public void Emit(int count)
        {
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) : this(constant, constant)
            {
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
                curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(multiplier, multiplier)
            {
                this.curve = curve;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color)
            {
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                color = Color.white;
                this.gradient = gradient;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public sealed class MainModule
        {
            public bool loop;
            public bool playOnAwake;
            public MinMaxCurve startLifetime;
            public MinMaxCurve startSpeed;
            public MinMaxCurve startSize;
            public MinMaxGradient startColor;
            public MinMaxCurve gravityModifier;
            public int maxParticles;
            public ParticleSystemSimulationSpace simulationSpace;
        }

        public sealed class EmissionModule
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime;
        }

        public sealed class ShapeModule
        {
            public ParticleSystemShapeType shapeType;
            public float radius;
            public float radiusThickness;
        }

        public sealed class ColorOverLifetimeModule
        {
            public bool enabled;
            public MinMaxGradient color;
        }

        public sealed class SizeOverLifetimeModule
        {
            public bool enabled;
            public MinMaxCurve size;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    /// <summary>The host loads no scenes, so sceneLoaded is never raised.</summary>
    public static class SceneManager
    {
#pragma warning disable CS0067
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
#pragma warning restore CS0067
    }
}

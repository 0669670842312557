// Stand-in for Unity's rendering components and assets (Renderer family, LineRenderer, Material, Shader, Mesh, Light, LensFlare, ParticleSystem, QualitySettings, SystemInfo): they hold what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Draws its object (here: holds its materials and switches). With no mesh data, its bounds
    /// are those of a unit cube placed, turned and scaled by the object's transform.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public int sortingOrder { get; set; }

        /// <summary>The first material (a new blank one is made if the renderer has none).</summary>
        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                {
                    _materials = new[] { new Material() };
                }
                return _materials[0];
            }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        /// <summary>The first material, or null if the renderer has none.</summary>
        public Material sharedMaterial
        {
            get { return _materials.Length == 0 ? null : _materials[0]; }
            set { material = value; }
        }

        /// <summary>A copy of the material list (the materials themselves are shared with the renderer).</summary>
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>World-space box around the unit cube at the object's transform.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Bounds b = new Bounds(t.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f,
                                                 (i & 2) == 0 ? -0.5f : 0.5f,
                                                 (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(t.TransformPoint(corner));
                }
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A renderer of a skinned, blend-shaped mesh. There is no mesh, so blend shape weights go nowhere.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        public void SetBlendShapeWeight(int index, float value)
        {
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    /// <summary>A line through points: holds its points, colours and widths.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public bool useWorldSpace { get; set; } = true;

        /// <summary>The number of points; growing it adds points at the origin, shrinking drops the last ones.</summary>
        public int positionCount
        {
            get { return _positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[Math.Max(0, value)];
                Array.Copy(_positions, resized, Math.Min(_positions.Length, resized.Length));
                _positions = resized;
            }
        }

        /// <summary>Sets one point; an index outside 0..positionCount-1 is ignored.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < _positions.Length)
            {
                _positions[index] = position;
            }
        }

        /// <summary>Sets the first points from the array (as many as both hold).</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }

    /// <summary>A shader asset: a named placeholder.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();

        /// <summary>The shader of that name: one placeholder per name, made the first time it is asked for.</summary>
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!s_found.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                s_found[name] = shader;
            }
            return shader;
        }
    }

    /// <summary>A material: holds its shader, colour and the named values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }

    /// <summary>A mesh asset: a named placeholder without vertices.</summary>
    public class Mesh : Object
    {
    }

    public enum LightType
    {
        Point,
        Directional
    }

    public enum LightShadows
    {
        None,
        Hard
    }

    /// <summary>A light: holds its kind, colour, strength, reach, shadows and the layers it lights.</summary>
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public LightShadows shadows { get; set; } = LightShadows.None;

        /// <summary>Layer bits lit by this light (all layers by default).</summary>
        public int cullingMask { get; set; } = ~0;
    }

    /// <summary>A lens flare: holds its brightness.</summary>
    public class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }

    /// <summary>A particle effect: no particles, only whether it was last played or stopped.</summary>
    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    /// <summary>Shadow kinds a quality profile names (the scripts pass them along, never by name).</summary>
    public enum ShadowQuality
    {
    }

    /// <summary>Shadow map sizes a quality profile names (the scripts pass them along, never by name).</summary>
    public enum ShadowResolution
    {
    }

    /// <summary>The renderer's quality switches: held only.</summary>
    public static class QualitySettings
    {
        public static float shadowDistance { get; set; }

        public static ShadowQuality shadows { get; set; }

        public static ShadowResolution shadowResolution { get; set; }
    }

    /// <summary>What the machine offers: no motion sensors here.</summary>
    public static class SystemInfo
    {
        public static bool supportsAccelerometer
        {
            get { return false; }
        }

        public static bool supportsGyroscope
        {
            get { return false; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On,
        Off,
        ShadowsOnly
    }
}

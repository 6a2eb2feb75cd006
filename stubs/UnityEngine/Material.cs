// Stand-in for Unity's Material: a shader reference and named properties kept in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;

        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
        private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        /// <summary>The renderer that made this copy on first access of its .material (null for shared materials).</summary>
        internal Renderer m_Owner;

        /// <summary>Placeholder material: no shader, white colour.</summary>
        internal Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            Copy(source.m_Colors, m_Colors);
            Copy(source.m_Textures, m_Textures);
            Copy(source.m_Floats, m_Floats);
            Copy(source.m_Vectors, m_Vectors);
            Copy(source.m_Matrices, m_Matrices);
            Copy(source.m_Offsets, m_Offsets);
            Copy(source.m_Scales, m_Scales);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        /// <summary>True for a property that was set, and for the "_Color" and "_MainTex" every shader here has.</summary>
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex"
                || m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName)
                || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName)
                || m_Matrices.ContainsKey(propertyName);
        }

        /// <summary>A colour never set reads as the shaders' default, white.</summary>
        public Color GetColor(string propertyName)
        {
            return m_Colors.GetValueOrDefault(propertyName, Color.white);
        }

        public void SetColor(string propertyName, Color value)
        {
            m_Colors[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            return m_Textures.GetValueOrDefault(propertyName, null);
        }

        public void SetTexture(string propertyName, Texture value)
        {
            m_Textures[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return m_Floats.GetValueOrDefault(propertyName, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public Vector4 GetVector(string propertyName)
        {
            return m_Vectors.GetValueOrDefault(propertyName, Vector4.zero);
        }

        public void SetVector(string propertyName, Vector4 value)
        {
            m_Vectors[propertyName] = value;
        }

        public Matrix4x4 GetMatrix(string propertyName)
        {
            return m_Matrices.GetValueOrDefault(propertyName, Matrix4x4.identity);
        }

        public void SetMatrix(string propertyName, Matrix4x4 value)
        {
            m_Matrices[propertyName] = value;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            return m_Offsets.GetValueOrDefault(propertyName, Vector2.zero);
        }

        public void SetTextureOffset(string propertyName, Vector2 value)
        {
            m_Offsets[propertyName] = value;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            return m_Scales.GetValueOrDefault(propertyName, Vector2.one);
        }

        public void SetTextureScale(string propertyName, Vector2 value)
        {
            m_Scales[propertyName] = value;
        }

        private static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
        {
            foreach (KeyValuePair<string, T> pair in from)
            {
                to[pair.Key] = pair.Value;
            }
        }
    }
}

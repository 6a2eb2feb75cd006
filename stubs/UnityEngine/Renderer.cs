// Stand-in for Unity's Renderer and MeshRenderer: nothing is drawn; enabled state, materials (with
// Unity's per-renderer instancing on first access of .material/.materials) and world bounds are kept.

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>The first material as assigned, shared with every renderer that uses it.</summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The first material, copied for this renderer on first access (as Unity does).</summary>
        public Material material
        {
            get { return Instanced(0); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    Instanced(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>World-space box: the MeshFilter's mesh bounds through the transform, or an empty box at the position.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return Collider.WorldBoundsOf(transform, mesh.bounds);
            }
        }

        private Material Instanced(int index)
        {
            if (index >= m_Materials.Length || m_Materials[index] == null)
            {
                return null;
            }
            Material shared = m_Materials[index];
            if (!ReferenceEquals(shared.m_Owner, this))
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                copy.m_Owner = this;
                m_Materials[index] = copy;
            }
            return m_Materials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}

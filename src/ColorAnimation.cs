/*
 * Each frame, after all Update calls, copies m_Color onto the material of m_Renderer and of every
 * entry in m_Renderers, skipping whichever reference is null.
 */
using UnityEngine;

public class ColorAnimation : MonoBehaviour
{
    public Renderer m_Renderer;
    public Renderer[] m_Renderers;
    public Color m_Color;

    void LateUpdate()
    {
        if (m_Renderer != null)
        {
            m_Renderer.material.color = m_Color;
        }

        if (m_Renderers != null)
        {
            foreach (var renderer in m_Renderers)
            {
                renderer.material.color = m_Color;
            }
        }
    }
}

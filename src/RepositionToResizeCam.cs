using UnityEngine;

/// <summary>
/// Keeps the object at the same place on screen when the screen is resized and the camera's view with it.
/// </summary>
public class RepositionToResizeCam : MonoBehaviour
{
    [SerializeField]
    protected Camera m_Camera;

    private Vector3 m_ViewportPosition;
    private int m_ScreenWidth;
    private int m_ScreenHeight;

    //----------------------------------------------------------------------------------

    private void Start()
    {
        if (m_Camera == null)
        {
            m_Camera = Camera.main;
        }

        if (m_Camera != null)
        {
            m_ViewportPosition = m_Camera.WorldToViewportPoint(transform.position);
        }

        m_ScreenWidth = Screen.width;
        m_ScreenHeight = Screen.height;
    }

    private void Update()
    {
        if (m_Camera != null && (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight))
        {
            m_ScreenWidth = Screen.width;
            m_ScreenHeight = Screen.height;

            transform.position = m_Camera.ViewportToWorldPoint(m_ViewportPosition);
        }
    }
}

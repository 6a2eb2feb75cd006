using UnityEngine;

/// <summary>
/// The scene's two cameras: the main camera (Camera.main, tagged "MainCamera") renders the world, the GUI
/// camera (the camera on the GameObject named "GUICamera") renders the "UI" layer. They are looked up again
/// when the one found before is gone (a new scene).
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
    public const string GUI_CAMERA_NAME = "GUICamera";
    public const string GUI_LAYER_NAME = "UI";

    private Camera m_MainCamera;
    private Camera m_GUICamera;

    //----------------------------------------------------------------------------------

    /// <summary>Finds the cameras of the loaded scene.</summary>
    public static void Init()
    {
        Instance.FindCameras();
    }

    public Camera MainCamera
    {
        get
        {
            if (m_MainCamera == null)
            {
                FindCameras();
            }
            return m_MainCamera;
        }
    }

    public Camera GUICamera
    {
        get
        {
            if (m_GUICamera == null)
            {
                FindCameras();
            }
            return m_GUICamera;
        }
    }

    /// <summary>The camera that renders a layer: the GUI camera for "UI", the main camera otherwise (either one if the other is missing).</summary>
    public Camera GetCameraForLayer( int layer )
    {
        Camera camera = (layer == LayerMask.NameToLayer(GUI_LAYER_NAME)) ? GUICamera : MainCamera;
        return camera != null ? camera : (MainCamera != null ? MainCamera : GUICamera);
    }

    //----------------------------------------------------------------------------------

    private void FindCameras()
    {
        m_MainCamera = Camera.main;

        GameObject guiCamera = GameObject.Find(GUI_CAMERA_NAME);
        m_GUICamera = (guiCamera != null) ? guiCamera.GetComponent<Camera>() : null;
    }
}

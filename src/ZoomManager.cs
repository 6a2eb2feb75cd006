using UnityEngine;
using System.Collections;
using System;

public class ZoomManager : SingletonComponent<ZoomManager>
{
    public const float ZOOM_TIME = 1.0f;
    public const float BASE_ORTHOGRAPHIC_SIZE = 384.0f;
    public static readonly Vector3 DEFAULT_CAMERA_POSITION = new Vector3(0.0f, 0.0f, -500.0f);          
   
   
    private float m_PreviousOrthographicSize = BASE_ORTHOGRAPHIC_SIZE;
	
    private Vector3 m_WorldLookAtPosition;
	
    private float m_ZoomRatio;
    private float m_TargetOrthographicSize;

    private System.Action m_ZoomCallBack = null;
    
    //We want to zoom from the center of the world to the focal point provided to this function.
    public void ZoomIn(Vector3 position, float zoomInOrthographicSize = BASE_ORTHOGRAPHIC_SIZE, float zoomTime = ZOOM_TIME, Action callBack = null)
    {
		m_ZoomCallBack = callBack;
        
		//Camera we will be zooming
        Camera CurrentCamera = Camera.main;
        
        // The position tween always starts from the default camera position, not from where the
        // camera is now.
        m_WorldLookAtPosition = DEFAULT_CAMERA_POSITION;
					
		m_TargetOrthographicSize = zoomInOrthographicSize;
		
		// This is the size before the zoom: ratio 0 maps to it and ratio 1 to the target. Zooming
		// from 384 to 200 tweens the ratio from 0 to 1, and on completion 200 becomes the previous
		// size.
		m_PreviousOrthographicSize = CurrentCamera.orthographicSize; 
        
        m_ZoomRatio = 0.0f;
		
        //move the camera to the zoomed position
		MoveTo(position, zoomTime);
		
        DoZoom( 1.0f, zoomTime);
    }
    
    //We want to zoom from the current camera position to the focal point provided.
    public void ZoomOut(Vector3 position, float zoomInOrthographicSize = BASE_ORTHOGRAPHIC_SIZE, float zoomTime = ZOOM_TIME, Action callBack = null)
    {
		m_ZoomCallBack = callBack;
		
		//Camera we will be zooming
        Camera CurrentCamera = Camera.main;
		
		//Start from the current camera position
		m_WorldLookAtPosition = CurrentCamera.transform.position;
		

        // Swaps the ends and tweens the ratio from 1 to 0. After a zoom in to 200, the target is
        // 200 and previous is the given size, say 384, so the camera grows from 200 to 384. The
        // argument is the final size.
        m_TargetOrthographicSize = m_PreviousOrthographicSize;
		
		m_PreviousOrthographicSize = zoomInOrthographicSize;
		
		m_ZoomRatio = 1.0f;
		
        //move the camera to the zoomed position
		MoveTo(position, zoomTime);
		
        DoZoom( 0.0f, zoomTime);
    }
    
    //Zoom calculation based on a valued between 0 and 1
    protected void DoZoom(float zoomRatio, float zoomTime)
    {

        float Source = m_ZoomRatio;
        m_ZoomRatio = Mathf.Clamp(zoomRatio, 0.0f, 1.0f);
        bool ZoomedIN = m_ZoomRatio > Source;

        // A zero time applies the end value and fires the callback within this call.
        if (zoomTime == 0)
        {
            OniTweenValueTo(zoomRatio);
            OnZoomComplete();
        }
        else
        {
            //iTween specific Hashtable
            Hashtable SettingsHash = iTween.Hash(	"from", 	Source,
																"to", 	        m_ZoomRatio,
																"time", 	    zoomTime,
                                                                "easetype",     iTween.EaseType.easeOutQuad,
																"onupdate", 	"OniTweenValueTo",
																"onupdatetarget", gameObject,
																"oncomplete", "OnZoomComplete",
                                                                 "oncompletetarget", gameObject,
                                                                 "oncompleteparams", ZoomedIN);
            // iTween finds the callbacks by method name on this GameObject, so renaming
            // OniTweenValueTo or OnZoomComplete breaks the updates.
            iTween.ValueTo(gameObject, SettingsHash);
        }
    }
   
    //Callback from iTween action "onupdate".
    protected void OniTweenValueTo(float zoomValue)
    {
        // Lerp clamps its factor, so the size stays between the two ends.
        CameraManager.Instance.MainCamera.orthographicSize = Mathf.Lerp(m_PreviousOrthographicSize, m_TargetOrthographicSize, zoomValue);
    }
	
    //Callback from iTween action "onupdate"
    protected void OniTweenValueTo(Vector3 lookAtPosition)
    {
        CameraManager.Instance.MainCamera.gameObject.transform.position = lookAtPosition;
    }


    //The position the camera will zoom to
    protected void MoveTo(Vector3 position, float lookTime)
    {
        if (lookTime == 0.0f)
        {
            OniTweenValueTo(position);
        }
        else
        {
            //iTween specific Hashtable
            Hashtable SettingsHash = iTween.Hash("from", m_WorldLookAtPosition,
                                                                "to", position,
                                                                "time", lookTime,
                                                                "easetype", iTween.EaseType.easeOutQuad,
                                                                "onupdate", "OniTweenValueTo",
                                                                "onupdatetarget", gameObject);
            iTween.ValueTo(gameObject, SettingsHash);
        }
    }
    
    //Called when the zoom is done
    private void OnZoomComplete()
    {
        // The callback runs before the camera's current size is recorded as the previous size,
        // which the next ZoomOut uses as its target.
        if (m_ZoomCallBack != null)
        {
            m_ZoomCallBack();
            m_ZoomCallBack = null;
        }
		
		//update the previous size to the size the camera is now
		m_PreviousOrthographicSize = CameraManager.Instance.MainCamera.orthographicSize;
    }
            
}

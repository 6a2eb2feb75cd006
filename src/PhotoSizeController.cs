using UnityEngine;
using System.Collections;

/// <summary>
/// The photo size controller class.
/// </summary>
/// <remarks>
/// An extension of the TransformableController class.  This takes selectable items inside a
/// photo and resizes them.
/// </remarks>
public class PhotoSizeController : TransformableController
{
	private const string HINT_ID = "HintDrag1";
    private const float HINT_DELAY = 3f;
    private readonly Vector3 HINT_POSITION = new Vector3(-87f, -87f, 0f);
    private static readonly Vector3 HINT_PUNCH_VALUE = new Vector3(0.25f, 0.25f, 0f);
    private static readonly float HINT_PUNCH_TIME = 1.25f;

    private BoxCollider m_Collider;

    protected override void Awake()
    {
        base.Awake();

        m_Collider = GetComponent<BoxCollider>();

        Vector2 borderSize = new Vector2(m_Collider.size.x, -m_Collider.size.y);
        borderSize.Normalize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Stops the punch-scale tween that OnPinchHintStarting may have started on this object.
        iTween.Stop(gameObject);
        StopHints();
    }

	public void StopHints()
	{
		// Checked because this also runs from OnDestroy, when the hint manager may already be
		// gone.
		if(!HintManager.IsInstanceNull)
		{
        	HintManager.Instance.StopHint(HINT_ID);
        }
	}

    /// <summary>
    /// Handler for when a player moves a touch of theirs on this object.
    /// </summary>
    /// <remarks>
    /// This moves the touched selectable object and adapts it to fit within this
    /// source image.
    /// </remarks>
    /// <param name="evt">the tough event structure.</param>
    public override void OnTouchMoved(TouchEvent evt)
    {
        // The base class moves the object first. The code below only clamps the result.
        base.OnTouchMoved(evt);

        if (m_IsEnabled)
        {
            // Any drag cancels the pinch hint.
            HintManager.Instance.StopHint(HINT_ID);

            //We want to move the object to just next to / contained within the canvas
            Bounds b = m_Collider.bounds;
            Vector2 halfSize = new Vector2(b.size.x / 2f, b.size.y / 2f);

            //The rectangle to fit in
            Vector2 cameraSize = new Vector2();
            // orthographicSize is half the view height. For example, size 5 and aspect 1.5 give a
            // 15 x 10 view with half extents 7.5 x 5. The bounds are centred on the world origin,
            // not on the camera position.
            cameraSize.y = CameraManager.Instance.MainCamera.orthographicSize * 2;
            cameraSize.x = cameraSize.y * CameraManager.Instance.MainCamera.aspect;
            Vector2 inBoundsSize = cameraSize / 2f;

            Vector3 newPosition = transform.position;

            // Keeps the collider bounds inside the view. If the object is wider or taller than the
            // view, the left or bottom edge wins.
            if (newPosition.x - halfSize.x < -inBoundsSize.x)
            {
                newPosition.x = -inBoundsSize.x + halfSize.x;
            }
            else if (newPosition.x + halfSize.x > inBoundsSize.x)
            {
                newPosition.x = inBoundsSize.x - halfSize.x;
            }
            if (newPosition.y - halfSize.y < -inBoundsSize.y)
            {
                newPosition.y = -inBoundsSize.y + halfSize.y;
            }
            else if (newPosition.y + halfSize.y > inBoundsSize.y)
            {
                newPosition.y = inBoundsSize.y - halfSize.y;
            }
            transform.position = newPosition;
        }
    }

    public void StartPinchHint()
    {
        // The hint shows at a fixed position after HINT_DELAY seconds. OnPinchHintStarting runs
        // when it begins.
        HintManager.Instance.StartPinchHint(HINT_POSITION, HINT_DELAY, HINT_ID, null, null, OnPinchHintStarting);
    }

    private void OnPinchHintStarting()
    {
        VOController.Instance.PlayVO(VOData.PHOTOTAKING_RESIZE_PHOTO_FTUX, null, true);

        //Animation 
        Hashtable ht = iTween.Hash("amount", HINT_PUNCH_VALUE, "time", HINT_PUNCH_TIME);
        iTween.PunchScale(gameObject, ht);
    }
}

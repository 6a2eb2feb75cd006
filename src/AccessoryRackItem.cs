/*
 * Rack item for an accessory hanging on a string. Touching a non-draggable item, or tapping any
 * item, bounces the string. Dragging moves the string with the touch until it is pulled too far,
 * and then it snaps back once per touch. Choosing the item applies the accessory with its grouping
 * IDs to the current puppet.
 */
using UnityEngine;

public class AccessoryRackItem : RackItem 
{
    private const float DRAG_STRING_THRESHOLD = 212.0f;

    [SerializeField] 
	protected int[] m_GroupingIDs = new int[]{1};//for accessories that require multiple rack items to only display one accessory.

	public int[] GroupingIDs
	{
		get{ return m_GroupingIDs;}
	}

    [SerializeField]
    public StringAccessoriesBehavior m_StringAccessoryBehavior;

    private bool m_ItemHasSnapped  = false;

    public bool ItemHasSnapped
    {
        get{return m_ItemHasSnapped;}
        set{m_ItemHasSnapped = value;}
    }

    protected override void Start ()
    {
        base.Start();

        if(m_AllowDragging)
        {
            m_StringAccessoryBehavior.m_HingeRigidbody.drag = 2.0f;
        }
    }

    public override bool OnTouchBegan (TouchEvent evt)
    {
        if(!m_AllowDragging)
        {
            m_StringAccessoryBehavior.ApplyBounce();
        }

        return base.OnTouchBegan(evt);
    }

    public override void OnTouchMoved (TouchEvent evt)
    {
        base.OnTouchMoved(evt);
        
        if(m_AllowDragging && !m_ItemHasSnapped)
        {
            Vector3 touchPos = CameraManager.Instance.GUICamera.ScreenToWorldPoint(new Vector3(evt.position.x , evt.position.y , 0));
            touchPos.z = 0;

            float distance = Vector2.Distance(m_InitialTouchWorldPosition , touchPos);

            // Past 212 world units from the first touch point, the string snaps back toward the
            // touch and the flag blocks further moves until the touch ends. Between DRAG_THRESHOLD
            // and 212, the string follows the touch but keeps its own z.
            if(distance >= DRAG_STRING_THRESHOLD)
            {
                m_StringAccessoryBehavior.SnapStringBack(touchPos);
                m_ItemHasSnapped = true;
            }
            else if(distance >= DRAG_THRESHOLD)//good zone
            {
                touchPos.z = this.m_StringAccessoryBehavior.transform.position.z;
                this.m_StringAccessoryBehavior.transform.position = touchPos;
            }
        }
        
    }

    public override void OnTouchEnded (TouchEvent evt)
    {
        base.OnTouchEnded(evt);

        m_ItemHasSnapped = false;
    }

    protected override void OnItemTapped ()
    {
        base.OnItemTapped ();

        m_StringAccessoryBehavior.ApplyBounce();
    }


    protected override void ChangeClothing()
    {
        SingletonComponent<DressUpFlowManager>.Instance.ChangePuppetAccessory(m_RackItemManager.BodyPart , m_ItemNumber , m_GroupingIDs);
    }
}

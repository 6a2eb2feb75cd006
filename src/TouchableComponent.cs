using UnityEngine;

/// <summary>
/// Registers an ITouchable owner with the TouchManager and hands it the touches its handler takes:
/// began, moved and ended. A cancelled touch reaches the owner's OnTouchEnded with the state TouchCancel.
/// </summary>
public class TouchableComponent : TouchComponent
{
    public enum TouchableComponentState
    {
        TouchBegan,
        TouchMoved,
        TouchEnded,
        TouchCancel
    }

    /// <summary>The last touch event handed to the owner.</summary>
    public TouchableComponentState m_TouchComponentState;

    private ITouchable m_Owner;

    //----------------------------------------------------------------------------------

    /// <param name="owner">The MonoBehaviour that receives the touches.</param>
    /// <param name="useCollider">True: only touches on the owner's collider (if it has one) are taken.</param>
    public TouchableComponent( ITouchable owner, bool useCollider ) : base(owner, useCollider)
    {
        m_Owner = owner;
    }

    //----------------------------------------------------------------------------------

    public override bool FingerBegin( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchBegan;
        return m_Owner.OnTouchBegan(evt);
    }

    public override void FingerMove( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchMoved;
        m_Owner.OnTouchMoved(evt);
    }

    public override void FingerEnd( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchEnded;
        m_Owner.OnTouchEnded(evt);
    }

    public override void FingerCancel( TouchEvent evt )
    {
        m_TouchComponentState = TouchableComponentState.TouchCancel;
        m_Owner.OnTouchEnded(evt);
    }
}

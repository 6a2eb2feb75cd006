using UnityEngine;

/// <summary>
/// Registers an ITappable owner with the TouchManager: a touch that begins on the owner is a tap, taken
/// when the owner's OnTapped returns true.
/// </summary>
public class TappableComponent : TouchComponent
{
    private ITappable m_Owner;

    //----------------------------------------------------------------------------------

    public TappableComponent( ITappable owner ) : base(owner, true)
    {
        m_Owner = owner;
    }

    public override bool FingerBegin( TouchEvent evt )
    {
        return m_Owner.OnTapped(evt);
    }
}

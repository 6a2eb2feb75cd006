using UnityEngine;

/// <summary>
/// A button that, when it fires, triggers the flow action set in the inspector (after its observers are notified).
/// </summary>
public class ActionUIButton : UIButton
{
    [SerializeField] protected string m_ActionKey;

    public override void OnButtonFire()
    {
        base.OnButtonFire();

        if (!string.IsNullOrEmpty(m_ActionKey))
        {
            FlowManager.Instance.TriggerAction(m_ActionKey);
        }
    }
}

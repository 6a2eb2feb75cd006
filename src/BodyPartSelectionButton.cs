/// <summary>
/// Stores its inspector-assigned body part as the dress-up manager's current selection, then runs
/// the base button firing.
/// </summary>
public class BodyPartSelectionButton : ActionUIButton
{
    #region Serialized Properties


    [UnityEngine.SerializeField]
    private GameEnums.eBodyPart m_BodyPart;

    #endregion Serialized Properties

    #region Public Methods

    public override void OnButtonFire()
    {
        SingletonComponent<DressUpFlowManager>.Instance.CurrentSelectedBodyPart = m_BodyPart;
        base.OnButtonFire();
    }

    #endregion Public Methods
}

/*
 * Once the base button handling runs, firing the button stores this button's character as the
 * dressing-up flow's selected character type.
 */
using UnityEngine;

/// <summary>
/// Character selection button.
/// </summary>
public class CharacterSelectionButton : UIButton
{
	[SerializeField]
	private LockableCharacter m_LockableCharacter;
	public LockableCharacter LockableCharacter
	{
		get { return m_LockableCharacter; }
	}

	public override void OnButtonFire()
	{
		base.OnButtonFire();

		SingletonComponent<DressUpFlowManager>.Instance.CharacterType = m_LockableCharacter.Character;
	}
}

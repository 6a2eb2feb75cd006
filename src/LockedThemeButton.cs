using UnityEngine;
using TelraTia.Extensions;

// Button on the locked background that takes the player to the store
public class LockedThemeButton : UIButton
{
	// Background from which button is located
	[SerializeField]
	private LockableTheme m_LockableTheme;

	// Go to the store with the pack holding this theme
	public override void OnButtonFire()
	{
		base.OnButtonFire();

		// Get pack based on minigame
		string packType = PackDefinition.Instance.GetPackForItem( m_LockableTheme.MinigameType.ToString().EnumToAssetName() ).ToString();

		// Opens the store on the pack that holds this theme. The minigame name lookup throws if
		// the minigame has no entry in MINIGAMES_TO_VOMINIGAMENAME.
		GenericFunctions.GoToStore( packType, GameConstants.MINIGAMES_TO_VOMINIGAMENAME[ m_LockableTheme.MinigameType ].ToString(), true, false );
	}
}

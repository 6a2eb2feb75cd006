/*
 * Shows one minigame theme as locked or unlocked and places the reward gift that goes with it.
 * RefreshVisuals first fetches the gift for the next incomplete achievement of this minigame and
 * character, and parents it to the reward anchor. It then checks whether the theme is unlocked. If
 * it is, it turns on the unlocked background and character sprite, loads the character's
 * theme-selection atlas and shows the gift fully opaque. Otherwise it turns on the locked pair and
 * shows the gift at half opacity. In both branches the reward anchor is reparented under the
 * active background and the other pair is turned off.
 */
using UnityEngine;
using TelraTia.Extensions;

public class LockableTheme : MonoBehaviour 
{
	// Sprite atlas path for characters themeselections
	private const string ATLAS_PATH = "SpriteAtlases/ThemeSelection/Characters/{0}/{0}Data";
	// Atlas name
	private const string CHARACTER_ATLAS_NAME = "ThemeSelection{0}";

	// Various SpriteNames
	private const string UNLOCKED_CHARACTER_SPRITE_NAME = "{0}{1}";
	/// <summary>
	/// Filled with the theme's asset name only, while the unlocked character sprite name joins the
	/// theme name and then the character name.
	/// </summary>
	private const string LOCKED_THEME_SPRITE_NAME       = "{0}Locked";
	private const string UNLOCKED_BACKGROUND_SPRITE_NAME = "{0}UnlockedBg";

	[Header( "Locked" )]
	[SerializeField]
	protected AlriLix m_LockedBackground;
	[SerializeField]
	protected AlriLix m_LockedSprite;

	[Header( "Unlocked" )]
	[SerializeField]
	protected AlriLix m_UnlockedBackground;
	[SerializeField]
	protected AlriLix m_UnlockedSprite;

	[Header( "Anchors" )]
	// Used for rewarding items
	[SerializeField]
	protected Transform m_RewardAnchor;

	// All minigame themes for specific minigames
	[Space]
	[SerializeField]
	protected Transform m_UnlockedExplorerAnchor;
	[SerializeField]
	protected Transform m_UnlockedHeroAnchor;
	[SerializeField]
	protected Transform m_UnlockedPopStarAnchor;
	[SerializeField]
	protected Transform m_UnlockedPrincessAnchor;
	[SerializeField]
	protected Transform m_UnlockedSpookyAnchor;
	[SerializeField]
	protected Transform m_UnlockedSurfingAnchor;

	// Others
	[Header( "Others" )]
	// Type of minigame
	[SerializeField]
	protected GameEnums.eMinigames m_MinigameType;

	// gift
	private Transform m_Gift;
	/// <summary>
	/// Set only when SetGiftType finds a gift, and SetGiftOpacity does nothing while it is null.
	/// </summary>
	private Renderer[] m_GiftRenderer;

	// Properties
	#region Properties
	public GameEnums.eMinigames MinigameType
	{
		get { return m_MinigameType; }
		set { m_MinigameType = value; }
	}
	#endregion
	// ================================================================

	// Refresh the theme's visual
	public void RefreshVisuals()
	{
		// The gift is parented under the reward anchor first, so it moves with the anchor when the
		// anchor is reparented below.
		SetGiftType();

		string themeName = m_MinigameType.ToString().EnumToAssetName();
		// Unlock state is keyed by the theme's asset name, the same string used to build the
		// sprite names.
		if ( LockableItem.IsItemUnlocked( themeName ) )
		{
			// Unlocked character sprite
			string characterName = SingletonComponent< DressUpFlowManager >.Instance.CharacterType.ToString().EnumToAssetName() ;

			// Active status
			m_UnlockedBackground.gameObject.SetActive( true );
			m_UnlockedSprite.gameObject.SetActive( true );

			// Reparent Gift 
			m_RewardAnchor.transform.parent = m_UnlockedBackground.transform;
			RepositionTransformToMinigameAnchor( m_UnlockedSprite.transform, m_MinigameType );
           
			string themeSelectionAtlas = string.Format( CHARACTER_ATLAS_NAME, characterName );
			// The atlas is found per character. If it is missing, the unlocked sprite keeps its
			// previous collection and sprite.
			AlriLixAtlasData atlasData = Resources.Load< AlriLixAtlasData >( string.Format( ATLAS_PATH, themeSelectionAtlas ) );
			if ( atlasData != null )
			{
				m_UnlockedSprite.SwitchCollectionAndSprite( atlasData, string.Format( UNLOCKED_CHARACTER_SPRITE_NAME, themeName, characterName ) );
			}

			m_UnlockedBackground.SwitchSprite( string.Format( UNLOCKED_BACKGROUND_SPRITE_NAME, themeName ) ); 

			// Locked character Sprite.
			m_LockedBackground.gameObject.SetActive( false );
			m_LockedSprite.gameObject.SetActive( false );
			

			// Gift Opacity
			SetGiftOpacity( 1.0f );
		} else {
			// Active status
			m_LockedBackground.gameObject.SetActive( true );
			m_LockedSprite.gameObject.SetActive( true );

			// Reparent Gift
			m_RewardAnchor.transform.parent = m_LockedBackground.transform;
			// The locked sprite goes to the same per-minigame anchor as the unlocked one.
			RepositionTransformToMinigameAnchor( m_LockedSprite.transform, m_MinigameType, true ); 	

			// Update sprite by replacing
			m_LockedSprite.SwitchSprite( string.Format( LOCKED_THEME_SPRITE_NAME, themeName ) );
          
			// Unlocked character sprite
			m_UnlockedBackground.gameObject.SetActive( false );
			m_UnlockedSprite.gameObject.SetActive( false );

			// Gift opacity
			SetGiftOpacity( 0.5f );
		}
	}

	private void SetGiftType()
	{		
		CustomAchievement nextAchievement = AchievementManager.Instance.FindNextIncompleteAchievement( m_MinigameType, SingletonComponent< DressUpFlowManager >.Instance.CharacterType );
		m_Gift = GenericFunctions.FetchProperGiftForMinigame( nextAchievement, m_MinigameType, false );

		if ( m_Gift != null )
		{
			// update visuals
			m_Gift.parent = m_RewardAnchor;
			m_Gift.localPosition = Vector3.zero;
			m_Gift.localScale = Vector3.one;
			m_Gift.gameObject.ChangeLayersRecursively( "Default" );
			// Includes inactive children, so SetGiftOpacity also changes renderers that are
			// currently hidden.
			m_GiftRenderer = m_Gift.GetComponentsInChildren< Renderer >( true );
		}
	}

	// Set Gift Opacity
	private void SetGiftOpacity( float alpha )
	{
		if ( m_GiftRenderer != null )
		{
			foreach( Renderer r in m_GiftRenderer )
			{
				if ( r != null )
				{
					// Color is a struct, so it is read, its alpha is changed and then it is
					// written back whole.
					Color c = r.material.color;
					c.a = alpha;
					r.material.color = c;
				}
			}
		}
	}

	// Reposition transform for current minigame
	private void RepositionTransformToMinigameAnchor( Transform transform, GameEnums.eMinigames minigame, bool isLocked = false )
	{
		Transform anchor = null;
		// The anchors are named Unlocked, but they serve both states.
		switch( minigame )
		{
		case GameEnums.eMinigames.EXPLORER:	anchor = m_UnlockedExplorerAnchor;
			break;
		case GameEnums.eMinigames.HERO:		anchor = m_UnlockedHeroAnchor;
			break;
		case GameEnums.eMinigames.POP_STAR:	anchor = m_UnlockedPopStarAnchor;
			break;
		case GameEnums.eMinigames.PRINCESS:	anchor = m_UnlockedPrincessAnchor;
			break;
		case GameEnums.eMinigames.SPOOKY:		anchor = m_UnlockedSpookyAnchor;
			break;
		case GameEnums.eMinigames.SURFING:		anchor = m_UnlockedSurfingAnchor;
			break;
		}

		// Only the anchor's world position is taken. Scale is reset to one and rotation is left as
		// it was.
		transform.position = anchor.position;
		transform.localScale = Vector3.one;
	}
}

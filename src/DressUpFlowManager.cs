using UnityEngine;
using System.Collections.Generic;
using System;
using TelraTia.Extensions;

/// <summary>
/// Singleton that owns the dress-up scene: one loaded puppet prefab per minigame, one stored puppet
/// per character, and the background and props of the current minigame.
/// </summary>
public class DressUpFlowManager : SingletonComponent<DressUpFlowManager> 
{
	// To invoke when an item was select on the rack... allowing animations to play upon selection
	//////////////////////////////////////////////////
	public delegate void OnItemSelected();
	public OnItemSelected m_OnItemSelected;
	//////////////////////////////////////////////////
	
	// All keys to fetch Prefabs
	private const string BACKGROUND_PREFAB_PATH = "Prefabs/GameScene/DressUp/Background";
	/// <summary>
	/// {0} takes the minigame enum name after EnumToAssetName, so each minigame needs a props
	/// prefab named after it plus "Props".
	/// </summary>
	private const string PROPS_PREFAB_PATH = "Prefabs/GameScene/DressUp/Props/{0}Props"; 
	private const float PROPS_DEPTH = -25.0f;

	// used to spawn objects the player has selected
	//////////////////////////////////////////////////
	private Dictionary<GameEnums.eMinigames, Puppet> m_PuppetPrefabs = new Dictionary<GameEnums.eMinigames, Puppet>();
	/// <summary>
	/// Filled once by Update after every prefab request has finished. Each character gets a puppet
	/// built for the minigame it was last saved in.
	/// </summary>
	private Dictionary<GameEnums.eCharacters, Puppet> m_CharacterPuppets = new Dictionary<GameEnums.eCharacters, Puppet>();
	/// <summary>
	/// Requests queued by LoadAllPuppetsAsync; CheckPuppetPrefabReady removes each one once it
	/// reports isDone.
	/// </summary>
	private List<ResourceRequest> m_PuppetsLoading = new List<ResourceRequest>();
	//////////////////////////////////////////////////

	// DressUp states management
	//////////////////////////////////////////////////
	private bool m_IsClothingCustomizationComplete = false;
	private bool m_IsHairCustomizationComplete = false;
	private bool m_IsShoeCustomizationComplete = false;

	private GameEnums.eMinigames m_MiniGameType;
	private GameEnums.eCharacters m_CharacterType;
	private GameEnums.eBodyPart m_CurrentSelectedBodyPart;

	// DressUp Scene elements
	//////////////////////////////////////////////////
	private DressUpBackground m_Background = null;

	// The Current Puppet
	//////////////////////////////////////////////////
	public string m_LastDefaultColorWheelColor = string.Empty;
	private Puppet m_CurrentPuppet = null;
	private DressUpPropsManager m_PropsManager = null;

	private GameEnums.eBodyPart m_LastBodyPartCompleted;
	private int m_NumberBodyPartsCompleted = 0;
	/// <summary>
	/// Set when the character's stored puppet belongs to another minigame. SavePuppetState adopts
	/// it as the stored puppet, and DestroyTemporaryPuppet discards it.
	/// </summary>
	private Puppet m_TemporaryPuppet = null;

	#region PROPERTIES
	//////////////////////////////////////////////////////////////////////
	// Helpers

	// Check if the minigame is completed
	public bool IsCustomizationComplete
	{
		get { return m_IsClothingCustomizationComplete && m_IsHairCustomizationComplete && m_IsShoeCustomizationComplete; }
	}

	// Check if an individual customization has completed
	public bool IsHairCustomizationCompleted
	{
		get { return m_IsHairCustomizationComplete; }
	}

	public bool IsClothingCustomizationCompleted
	{
		get { return m_IsClothingCustomizationComplete; }
	}

	public bool IsShoeCustomizationCompleted
	{
		get { return m_IsShoeCustomizationComplete; }
	}

	// Minigame type
	public GameEnums.eMinigames MiniGameType
	{
		get { return m_MiniGameType; }
		set { m_MiniGameType = value; }
	}

	// Character Type
	public GameEnums.eCharacters CharacterType
	{
		get { return m_CharacterType; }
		set { m_CharacterType = value; }
	}

	// Body part currently being selected by user
	public GameEnums.eBodyPart CurrentSelectedBodyPart
	{
		get { return m_CurrentSelectedBodyPart; }
		set { m_CurrentSelectedBodyPart = value; }
	}

	// Animation player of the puppet
	public PuppetAnimationPlayer PuppetAnimationPlayer
	{
		// This and the other puppet accessors below read m_CurrentPuppet without a null check, so
		// IsPuppetLoaded must be true first.
		get { return m_CurrentPuppet.AnimationPlayer; }
	}

	// Super power effect of the current puppet
	public PuppetSuperPowerEffect PuppetSuperPowerEffect
	{
		get { return m_CurrentPuppet.SuperPowerEffect; }
	}

	// Chcek if the puppet is loaded
	public bool IsPuppetLoaded
	{
		get { return m_CurrentPuppet != null; }
	}

	// Current puppet
	public Puppet CurrentPuppet
	{
		get { return m_CurrentPuppet; }
	}

	// Current default puppet position
	public Vector3 PuppetPosition
	{
		get { return m_CurrentPuppet.transform.position; }
	}

	// Current default puppet scale
	public Vector3 PuppetScale
	{
		get { return m_CurrentPuppet.transform.localScale; }
	}
	
	// The last body part that was completed
	public GameEnums.eBodyPart LastBodyPartCompleted
	{
		get { return m_LastBodyPartCompleted; }
		set { m_LastBodyPartCompleted = value; }
	}

	// Number of body part completed (This is used for the animation order)
	public int NumberBodyPartsCompleted
	{
		get { return m_NumberBodyPartsCompleted; }
	}

	public bool AreAllPropsShowing
	{
		get { return m_PropsManager != null && m_PropsManager.AreAllPropsShowing; }
	}

	public int PropsShowingCount
	{
		get { return m_PropsManager != null ? m_PropsManager.PropsShowingCount : 0; }
	}

	//////////////////////////////////////////////////////////////////////
	#endregion 

	//////////////////////////////////////////////////////////////////////
	#region UNITY
	private void Update()
	{
		// Keep checking for loading until all prefabs of pupper has been loaded async
		CheckPuppetPrefabReady();

		// No more checking for individual prefab loading
		// Initialize individual puppet 
		if ( m_PuppetsLoading.Count == 0 && m_CharacterPuppets.Count == 0 && m_PuppetPrefabs.Count > 0 && !SaveManager.IsInstanceNull )
		{
			// Runs only once, because afterwards m_CharacterPuppets is no longer empty.
			// SaveManager must exist because each character's last minigame is read from saved
			// data.
			PopulateCharacterPuppets();
		}
	}

	#endregion 
	//////////////////////////////////////////////////////////////////////

	//////////////////////////////////////////////////////////////////////
	#region PUPPET

	// initialize a puppet for the current character based on the current minigame
	public void InitializePuppet()
	{
		// Throws KeyNotFoundException if the character puppets have not been populated yet. A
		// matching stored puppet is reused; otherwise a separate temporary puppet is built so the
		// stored one stays as it is until SavePuppetState.
		if ( GetPupetForCharacter( m_CharacterType ).Minigame == m_MiniGameType )
		{
			m_CurrentPuppet = InitializeCharacterPuppet( m_CharacterType, m_MiniGameType );
		}
		else
		{
			m_TemporaryPuppet = LoadPuppetForMinigame( m_MiniGameType );
			m_TemporaryPuppet.Initialize( m_CharacterType, m_MiniGameType, true );
			m_CurrentPuppet = m_TemporaryPuppet;
		}
		
		// After the switch, every other character puppet drops its atlas data, including sprites,
		// and stops its animations and effect.
		UnloadAllUnusedPuppets();
	}

	// Unload all character's puppet that is not in use
	public void UnloadAllUnusedPuppets()
	{
		foreach( KeyValuePair< GameEnums.eCharacters, Puppet > puppet in m_CharacterPuppets )
		{
			if ( puppet.Value != m_CurrentPuppet )
			{
				puppet.Value.ClearAllAtlasData( true );
				puppet.Value.AnimationPlayer.StopAnimations();
				puppet.Value.SuperPowerEffect.StopEffect();
			}
		}
	}

	// Load all puppets for each of the minigames
	public void LoadAllPuppetsAsync() 
	{
		GameEnums.eMinigames[] values = ( GameEnums.eMinigames[] )Enum.GetValues( typeof( GameEnums.eMinigames ) );
		for ( int i = 0; i < values.Length; i++ )
		{
			m_PuppetsLoading.Add( Puppet.LoadPuppetAsync( values[ i ] ) );
		}
	}

	// Puppet's body part has completed
	public void SetBodyPartCompleted( GameEnums.eBodyPart bodyPart )
	{
		// Each part counts only once, so repeated calls leave the counter unchanged and it stays
		// between 0 and 3. Other body parts are not counted, but they still fire the callback and
		// become the last completed part.
		switch ( bodyPart )
		{
		case GameEnums.eBodyPart.DRESS: 
			if ( !IsClothingCustomizationCompleted ) 
			{
				m_NumberBodyPartsCompleted++;
				m_IsClothingCustomizationComplete = true; 
			}
			break;
		case GameEnums.eBodyPart.HAIR: 
			if ( !IsHairCustomizationCompleted ) 
			{
				m_NumberBodyPartsCompleted++;
				m_IsHairCustomizationComplete = true; 
			}
			break;
		case GameEnums.eBodyPart.SHOES: 
			if ( !IsShoeCustomizationCompleted ) 
			{
				m_NumberBodyPartsCompleted++;
				m_IsShoeCustomizationComplete = true; 
			}
			break;
		}

		// Invoke when a new item is applied
		if ( m_OnItemSelected != null )
		{
			// Fires on every call, even when the part was already completed.
			m_OnItemSelected();
		}

		// Assigned after the callback, so handlers still read the previously completed part.
		m_LastBodyPartCompleted = bodyPart;
	}

	// Reset Puppet customization
	public void ResetDressUpCustomization()
	{
		m_IsHairCustomizationComplete = false;
		m_IsClothingCustomizationComplete = false;
		m_IsShoeCustomizationComplete = false;
		// m_LastBodyPartCompleted is left as it was.
		m_NumberBodyPartsCompleted = 0;
	}

	#endregion 
	//////////////////////////////////////////////////////////////////////

	//////////////////////////////////////////////////////////////////////
	#region SCENE

	public void LoadDressUpAssets()
	{
		// Load Background
		LoadDressUpBackground();

		// Load Props
		LoadDressUpProps();
	}

	// Cucrrent minigame scene is unloaded 
	public void UnloadDressUpScene()
	{
		if ( m_Background != null )
		{
			// Destroy the supposed background
			Destroy( m_Background.gameObject );
		}

		if ( m_PropsManager != null )
		{
			// Destroy the props
			Destroy( m_PropsManager.gameObject );
		}
	}

	// Release the current puppet
	public void UnloadPuppet()
	{
		// Only drops the reference; the puppet object stays in m_CharacterPuppets or as the
		// temporary puppet.
		m_CurrentPuppet = null;
	}

	// Player changed a color ramp of a body part
	public void ChangePuppetColorRamp( GameEnums.eBodyPart bodyPart, bool isAccessory, Texture2D colorRamp )
	{
		m_CurrentPuppet.ChangeColourRamp( bodyPart, isAccessory, colorRamp );
	}

	// Player changed a pattern of a body part
	public void ChangePuppetPattern( GameEnums.eBodyPart bodyPart, bool isAccessory, Texture2D pattern )
	{
		m_CurrentPuppet.ChangePattern( bodyPart, isAccessory, pattern );
	}

	// Player changed a clothing for a body part
	public void ChangePuppetClothing( GameEnums.eBodyPart bodyPart, int item )
	{
		m_CurrentPuppet.ChangeClothing( bodyPart, item );
	}

	// Player added an accessory for a body part
	public void ChangePuppetAccessory( GameEnums.eBodyPart bodyPart, int itemNumber, int[] groupingIDs )
	{
		m_CurrentPuppet.ChangeAccessory( bodyPart, itemNumber, groupingIDs );
	}

	// Player removed an accessory for a body part
	public void RemovePuppetAccessory( GameEnums.eBodyPart bodyPart, int itemNumber )
	{
		m_CurrentPuppet.RemoveAccessory( bodyPart, itemNumber );
	}

	// Get the closest accessory to a body part
	public int GetClosestPuppetAccessory( GameEnums.eBodyPart bodyPart, Vector3 worldPos )
	{
		return m_CurrentPuppet.GetClosestAccessory( bodyPart, worldPos );
	}

	// Check if the body part has any active accessories
	public bool PuppetHasActiveAccessoryForBodyPart( GameEnums.eBodyPart bodyPart )
	{
		return m_CurrentPuppet.HasActiveAccessoriesForBodyPart( bodyPart );
	}

	// Move the puppet
	public void MovePuppetTo( Vector3 position )
	{
		m_CurrentPuppet.transform.position = position;
	}

	// Scale the puppet
	public void ScalePuppet( Vector3 scale )
	{
		m_CurrentPuppet.transform.localScale = scale;
	}

	// Toggle puppet (In case we want to use something else)
	public void SetCurrentPuppetActive( bool active )
	{
		m_CurrentPuppet.gameObject.SetActive( active );
	}

	// Show all props together
	public void ShowAllProps()
	{
		if ( m_PropsManager != null )
		{
			m_PropsManager.ShowAllProps();
		}
	}

	// Hide all Props Together
	public void HideAllProps()
	{
		if ( m_PropsManager != null )
		{
			m_PropsManager.HideAllProps();
		}
	}

	// Show next prop
	public void ShowNextProp( Action callback )
	{
		if ( m_PropsManager != null )
		{
			m_PropsManager.ShowNextProp( callback );
		}
	}
	
	// Reveal the minigame
	public void OpenCurtains( Action callback )
	{
		if ( m_Background != null )
		{
			m_Background.OpenCurtains( callback );
		}
	}

	// Save puppet
	public void SavePuppetState()
	{
		PuppetState state = null;
		if ( IsPuppetLoaded )
		{	
			// The indexer throws if the character has no stored puppet. When the current puppet is
			// the temporary one, it replaces the stored puppet and the old object is destroyed, so
			// the character keeps the minigame it was just dressed for.
			Puppet existing = m_CharacterPuppets[ m_CharacterType ];
			if ( existing != m_CurrentPuppet )
			{
				m_CharacterPuppets[ m_CharacterType ] = m_CurrentPuppet;
				Destroy( existing.gameObject );	
				m_TemporaryPuppet = null;
			}

			state = m_CurrentPuppet.GetCurrentPuppetState();
			
			if ( state != null && state.IsInitialized )
			{

				// The key must match the one read in PopulateCharacterPuppets, "LAST_CLOTHING_"
				// plus the character enum name.
				SaveManager.Instance.Save( string.Format( "LAST_CLOTHING_{0}", m_CharacterType.ToString() ), state.Save() );
			}
		}
	}

	// hide spotlight effect
	public void HideDressUpSpolightBG()
	{
		m_Background.HideSpotlightBG();
	}

	// Get puppet used items
	public List< int > GetUsedItemIds( bool isAccessory )
	{
		// Uses the body part set through CurrentSelectedBodyPart, not one passed in.
		return m_CurrentPuppet.GetUsedItemId( m_CurrentSelectedBodyPart, isAccessory );
	}

	// Get puppet based on character
	public Puppet GetPupetForCharacter( GameEnums.eCharacters character )
	{
		return m_CharacterPuppets[ character ];
	}

	// Unoad character puppet
	public void UnloadPuppetForCharacter( GameEnums.eCharacters character )
	{
		UnloadPuppet( m_CharacterPuppets [ character ], true );
	}

	// Destroy the temporary puppet if it exists
	public void DestroyTemporaryPuppet()
	{
		if ( m_TemporaryPuppet != null )
		{
			// SavePuppetState clears this field after adopting the temporary puppet, so an adopted
			// puppet is not destroyed here.
			Destroy( m_TemporaryPuppet.gameObject );
		}
	}

	#endregion 	
	//////////////////////////////////////////////////////////////////////

	//////////////////////////////////////////////////////////////////////
	#region INTERNAL
	// Release puppet
	private void UnloadPuppet( Puppet puppet, bool unloadSprites = false )
	{
		if ( puppet != null )
		{
			puppet.ClearAllAtlasData( unloadSprites );
			puppet.AnimationPlayer.StopAnimations();
			puppet.SuperPowerEffect.StopEffect();
		}
	}
	
	private void PopulateCharacterPuppets()
	{
		GameEnums.eCharacters[] characters = ( GameEnums.eCharacters[] )Enum.GetValues( typeof( GameEnums.eCharacters ) );
		foreach ( GameEnums.eCharacters character in characters )
		{			
			PuppetState retrievedState = PuppetState.Load( SaveManager.Instance.Load( string.Format( "LAST_CLOTHING_{0}", character.ToString() ), string.Empty ) );
			// Characters with no valid saved state start on SPOOKY.
			GameEnums.eMinigames forMinigame = GameEnums.eMinigames.SPOOKY;
			if ( retrievedState != null && retrievedState.IsInitialized )
			{
				forMinigame = retrievedState.Minigame;
			}

			// Built with loadAssets false; InitializePuppet passes true later for the puppet that
			// is actually shown.
			InitializeCharacterPuppet( character, forMinigame, false );
		}
	}

	// Initialize character puppet for the specified minigame and character
	private Puppet InitializeCharacterPuppet( GameEnums.eCharacters character, GameEnums.eMinigames minigame, bool loadAssets = true )
	{
		if ( m_CharacterPuppets.ContainsKey( character ) )
		{
			Puppet puppet = m_CharacterPuppets[ character ];
			// A stored puppet for another minigame is replaced by a fresh instance. One for the
			// same minigame is kept and only Reset when assets are requested.
			if ( puppet.Minigame != minigame )
			{
				Destroy( puppet.gameObject );
				m_CharacterPuppets[ character ] = LoadPuppetForMinigame( minigame );
				m_CharacterPuppets[ character ].Initialize( character, minigame, loadAssets );
			} 
			else if ( loadAssets )
			{
				m_CharacterPuppets[ character ].Reset();
			}
		}
		else
		{
			m_CharacterPuppets.Add( character, LoadPuppetForMinigame( minigame ) );
			m_CharacterPuppets[ character ].Initialize( character, minigame, loadAssets );
		}

		return m_CharacterPuppets[ character ];
	}

	// Load puppet prefab for specified minigame
	private Puppet LoadPuppetForMinigame( GameEnums.eMinigames minigame )
	{
		// Throws if that minigame's prefab is not in m_PuppetPrefabs. Every instance is parented
		// under this manager and gets a PuppetAnimationPlayer added.
		Puppet puppet = Instantiate( m_PuppetPrefabs[ minigame ] );
		puppet.transform.parent = transform;
		puppet.gameObject.AddComponent< PuppetAnimationPlayer >();
		return puppet;
	}

	// Once puppet prefab has loaded
	private void CheckPuppetPrefabReady()
	{
		// Check if the puppet prefab has loaded
		List< ResourceRequest > completedItems = new List< ResourceRequest >();
		// Finished requests are collected first and removed afterwards, because a List cannot be
		// modified while it is being enumerated.
		foreach ( ResourceRequest request in m_PuppetsLoading )
		{
			if ( request.isDone )
			{
				// A finished request with no asset is dropped without adding a prefab, so that
				// minigame gets no entry.
				if ( request.asset != null )
				{
					PuppetPrefabReady( request.asset );				
				}
				completedItems.Add( request );
			}
		}
		
		// Remove completed item from the loading list
		foreach ( ResourceRequest completedItem in completedItems )
		{
			m_PuppetsLoading.Remove( completedItem );
		}
	}

	// Store the puppet prefab in puppets dictionary
	private void PuppetPrefabReady( UnityEngine.Object puppetObj )
	{
		string minigame = puppetObj.name;
		// The prefab name without "Puppet", passed through AssetNameToEnum, must parse as an
		// eMinigames name. Enum.Parse throws otherwise, and Add throws on a second prefab for the
		// same minigame.
		minigame = minigame.Replace( "Puppet", string.Empty );
		m_PuppetPrefabs.Add( ( GameEnums.eMinigames )Enum.Parse( typeof( GameEnums.eMinigames ), minigame.AssetNameToEnum() ), puppetObj as Puppet );
	}

	// Load the Background Prefab
	void LoadDressUpBackground()
	{
		// Created once and recreated only after UnloadDressUpScene has destroyed it. A later
		// minigame change does not reload it here.
		if ( m_Background == null )
		{
			GameObject newObj = Instantiate( Resources.Load( BACKGROUND_PREFAB_PATH ) ) as GameObject;
			if ( newObj != null )
			{
				newObj.transform.parent = transform;
				m_Background = newObj.GetComponent< DressUpBackground >();
				if ( m_Background != null )
				{
					m_Background.SetMiniGameBackground( m_MiniGameType );
				}
			}
		}
	}

	// Load the Props for the current minigame
	void LoadDressUpProps()
	{
		if ( m_PropsManager == null )
		{
			string propsResourcePath = string.Format( PROPS_PREFAB_PATH, m_MiniGameType.ToString().EnumToAssetName() );

			UnityEngine.Object propsPrefab = Resources.Load( propsResourcePath );
			if ( propsPrefab != null )
			{
				GameObject newProps = Instantiate( propsPrefab ) as GameObject;
				newProps.transform.parent = transform;
				// Props sit at the world origin in x and y, at the fixed depth PROPS_DEPTH.
				newProps.transform.position = new Vector3( 0.0f, 0.0f, PROPS_DEPTH );
				m_PropsManager = newProps.GetComponent< DressUpPropsManager >();
			}
		}
	}

	#endregion 
	//////////////////////////////////////////////////////////////////////
}

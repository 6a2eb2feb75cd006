/*
 * Holds the voice-over catalogue as static data. Each VOController.sVOInfo pairs a string key with
 * two boolean arguments whose meaning is defined by VOController, and related entries are grouped
 * into Lists, one array, and a Dictionary keyed by GameEnums.eMinigames. A few format-string
 * constants build further keys at run time through string.Format. Every member is const or static,
 * so callers read them through the type name, and the type initializer builds each entry once, in
 * textual order, before the first access.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Derives from MonoBehaviour yet declares only const and static members, so reading any of them
/// needs no scene instance.
/// </summary>
public class VOData : MonoBehaviour 
{
	/// <summary>
	/// Composite format with one item: formatting it with the text PRINCESS yields PRINCESS_INTRO.
	/// The caller must pass an argument, because a format item with no matching argument makes
	/// string.Format throw FormatException.
	/// </summary>
	public const string MAIN_MENU_INTRO_FORMAT						= "{0}_INTRO";
	/// <summary>
	/// The placeholder sits mid-string, so both prefix and suffix stay fixed: with HERO as the
	/// argument this yields WELCOME_BACK_HERO_DREAM_BUBBLE.
	/// </summary>
	public const string MAIN_MENU_WELCOME_DREAM_BUBBLE_FORMAT		= "WELCOME_BACK_{0}_DREAM_BUBBLE";
	/// <summary>
	/// Prefixes the argument with CHARACTER_, so SURFER becomes CHARACTER_SURFER.
	/// </summary>
	public const string MAIN_MENU_CHARACTER_NAME_FORMAT 			= "CHARACTER_{0}";
	/// <summary>
	/// Appends the argument after DREAM_BUBBLE_TAPPED_, so SPOOKY gives DREAM_BUBBLE_TAPPED_SPOOKY.
	/// </summary>
	public const string DREAM_BUBBLE_TAPPED_CHARACTER_FORMAT		= "DREAM_BUBBLE_TAPPED_{0}";
	/// <summary>
	/// With EXPLORER as the argument this gives THEME_SELECT_CONFIRM_EXPLORER.
	/// </summary>
	public const string THEME_SELECTED_CONFIRM_MINIGAME_FORMAT		= "THEME_SELECT_CONFIRM_{0}";
	/// <summary>
	/// Uses a single item, unlike the body format below, so it takes exactly one argument.
	/// </summary>
	public const string PAYOFF_INTRO_FORMAT							= "REWARD_PAYOFF_INTRO_{0}";
	/// <summary>
	/// The only format here with two items, {0} and {1}, joined by an underscore: arguments A and B
	/// give REWARD_PAYOFF_A_B. Passing only one argument throws FormatException.
	/// </summary>
	public const string PAYOFF_BODY_INTRO_FORMAT					= "REWARD_PAYOFF_{0}_{1}";

	#region NARRATOR_VO
	/// <summary>
	/// The first constructor argument is the key this entry carries, and its text need not match
	/// the field name. Here DRESSUP_CHEER_1 sits under GENERAL_MOTIVATION_01. Renaming the field
	/// leaves the key unchanged, while editing the string changes it.
	/// </summary>
	public static readonly VOController.sVOInfo GENERAL_MOTIVATION_01 =
		new VOController.sVOInfo("DRESSUP_CHEER_1", false, false);
	
	public static readonly VOController.sVOInfo GENERAL_MOTIVATION_02 =
		new VOController.sVOInfo("DRESSUP_CHEER_2", false, false);
	
	public static readonly VOController.sVOInfo GENERAL_MOTIVATION_03 =
		new VOController.sVOInfo("DRESSUP_CHEER_3", false, false);
	
	/// <summary>
	/// Static initializers run in textual order, so this list must stay below the three fields it
	/// reads; if moved above them, it would capture their default values instead. The field is
	/// readonly but the List is not, so an Add or Remove from any caller changes what every later
	/// reader sees.
	/// </summary>
	public static readonly List<VOController.sVOInfo> GENERAL_MOTIVATION = new List<VOController.sVOInfo>() 
	{
		GENERAL_MOTIVATION_01,
		GENERAL_MOTIVATION_02,
		GENERAL_MOTIVATION_03
	};	


	/// <summary>
	/// Unlike the general motivation entries, this one passes true as its first flag. The narrator
	/// region thus mixes both flag pairs.
	/// </summary>
	public static readonly VOController.sVOInfo CHECKMARK =
		new VOController.sVOInfo("MINIGAMES_CHECKMARK", true, false);
	#endregion
	
	#region MENU_VO
	/// <summary>
	/// All three first-time welcome entries pass false then true, the same pair used by the
	/// returning and dressed welcome lines below.
	/// </summary>
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_FTUX_01 =
		new VOController.sVOInfo("WELCOME_WORD_FTUX_1", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_FTUX_02 =
		new VOController.sVOInfo("WELCOME_WORD_FTUX_2", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_FTUX_03 =
		new VOController.sVOInfo("WELCOME_WORD_FTUX_3", false, true);
	
	/// <summary>
	/// Holds three entries at indices 0 to 2. A caller that indexes it must stay below Count.
	/// </summary>
	public static readonly List<VOController.sVOInfo> MAIN_MENU_WELCOME_FTUX_VO = new List<VOController.sVOInfo>() 
	{
		MAIN_MENU_WELCOME_FTUX_01, MAIN_MENU_WELCOME_FTUX_02, MAIN_MENU_WELCOME_FTUX_03
	};
	
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_01 =
		new VOController.sVOInfo("WELCOME_BACK_WORD_1", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_02 =
		new VOController.sVOInfo("WELCOME_BACK_WORD_2", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_WELCOME_03 =
		new VOController.sVOInfo("WELCOME_BACK_WORD_3", false, true);
	
	public static readonly List<VOController.sVOInfo> MAIN_MENU_WELCOME_VO = new List<VOController.sVOInfo>() 
	{
		MAIN_MENU_WELCOME_02, MAIN_MENU_WELCOME_03
	};
	
	public static readonly VOController.sVOInfo MAIN_MENU_DRESSED_WELCOME_01 =
		new VOController.sVOInfo("WELCOME_BACK_DRESSED_1", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_DRESSED_WELCOME_02 =
		new VOController.sVOInfo("WELCOME_BACK_DRESSED_2", false, true);
	
	public static readonly VOController.sVOInfo MAIN_MENU_DRESSED_WELCOME_03 =
		new VOController.sVOInfo("WELCOME_BACK_DRESSED_3", false, true);
	
	/// <summary>
	/// Its keys use the WELCOME_BACK_DRESSED prefix, keeping this set separate from the plain
	/// WELCOME_BACK_WORD keys.
	/// </summary>
	public static readonly List<VOController.sVOInfo> MAIN_MENU_DRESSED_WELCOME_VO = new List<VOController.sVOInfo>() 
	{
		MAIN_MENU_DRESSED_WELCOME_01, MAIN_MENU_DRESSED_WELCOME_02, MAIN_MENU_DRESSED_WELCOME_03
	};
	
	/// <summary>
	/// Both hint entries pass false for both flags, unlike the welcome entries around them.
	/// </summary>
	public static readonly VOController.sVOInfo MAIN_MENU_INACTIVE_HINT_01 =
		new VOController.sVOInfo("SELECT_A_CHARACTER", false, false);
	
	public static readonly VOController.sVOInfo MAIN_MENU_INACTIVE_HINT_02 =
		new VOController.sVOInfo("SELECT_A_CHARACTER_2", false, false);
	
	/// <summary>
	/// Holds two entries, so valid indices are 0 and 1.
	/// </summary>
	public static readonly List<VOController.sVOInfo> MAIN_MENU_INACTIVE_HINT = new List<VOController.sVOInfo>() 
	{
		MAIN_MENU_INACTIVE_HINT_01, MAIN_MENU_INACTIVE_HINT_02
	};
	
	// Plays when the player first completes a minigame
	public static readonly VOController.sVOInfo	FIRST_MINIGAME_COMPLETED_WELCOME_FTUX =
		new VOController.sVOInfo("TAP_COLLECTION_BUTTON_FTUX", false, false);
	
	// Plays when a character is selected to go to theme selection
	public static readonly VOController.sVOInfo	MAIN_MENU_TRANSITION_TO_THEME_SELECTION =
		new VOController.sVOInfo("CHARACTER_SELECTED", false, true);
	
	/// <summary>
	/// Here the key text matches the field name exactly, which is not true of most entries in this
	/// file.
	/// </summary>
	public static readonly VOController.sVOInfo	STORE_INTRO =
		new VOController.sVOInfo("STORE_INTRO", false, true);
	#endregion
	
	#region THEME_SELECT_VO
	/// <summary>
	/// Every entry in this region passes true then false, the same pair as CHECKMARK.
	/// </summary>
	public static readonly VOController.sVOInfo THEME_SELECT_FTUX =
		new VOController.sVOInfo("THEME_SELECT_FTUX", true, false);
	
	public static readonly VOController.sVOInfo THEME_SELECT_ALL_THEMES_FTUX =
		new VOController.sVOInfo("ALL_THEMES_UNLOCKED_FTUX", true, false);
	
	public static readonly VOController.sVOInfo THEME_SELECT_NEW_THEME_FTUX_01 =
		new VOController.sVOInfo("NEW_THEME_UNLOCKED_FTUX_1", true, false);
	
	public static readonly VOController.sVOInfo THEME_SELECT_NEW_THEME_FTUX_02 =
		new VOController.sVOInfo("NEW_THEME_UNLOCKED_FTUX_2", true, false);
	
	/// <summary>
	/// Holds two entries, so indices 0 and 1 are the only valid ones.
	/// </summary>
	public static readonly List<VOController.sVOInfo> THEME_SELECT_NEW_THEME_FTUX = new List<VOController.sVOInfo>() 
	{
		THEME_SELECT_NEW_THEME_FTUX_01,
		THEME_SELECT_NEW_THEME_FTUX_02
	};
	
	/// <summary>
	/// The field names say ALL_SPECIAL_UNLOCKED and ALL_NORMAL_UNLOCKED, while the keys say
	/// NO_SPECIAL_GIFT and NO_NORMAL_GIFT. Searches by key text must use the string, not the field
	/// name.
	/// </summary>
	public static readonly VOController.sVOInfo THEME_SELECT_ALL_SPECIAL_UNLOCKED_FTUX =
		new VOController.sVOInfo("THEME_SELECT_NO_SPECIAL_GIFT_FTUX", true, false);
	
	public static readonly VOController.sVOInfo THEME_SELECT_ALL_NORMAL_UNLOCKED_FTUX =
		new VOController.sVOInfo("THEME_SELECT_NO_NORMAL_GIFT_FTUX", true, false);
	#endregion
	
	#region DRESSUP_SELECT_VO
	/// <summary>
	/// The keys use HEAD, BODY and FEET where the field names say HAIR, DRESS and SHOES. The same
	/// naming split recurs through the dress-up selection and accessory fields below.
	/// </summary>
	public static readonly VOController.sVOInfo DRESSUP_MISSING_HAIR =
		new VOController.sVOInfo("DRESSUP_MISSING_HEAD", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_MISSING_DRESS =
		new VOController.sVOInfo("DRESSUP_MISSING_BODY", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_MISSING_SHOES =
		new VOController.sVOInfo("DRESSUP_MISSING_FEET", false, true);
	#endregion
	
	#region DRESSUP_VO
	public static readonly VOController.sVOInfo DRESSUP_CONFIRM_FTUX_01 =
		new VOController.sVOInfo("CONFIRM_FTUX_1", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_CONFIRM_FTUX_02 =
		new VOController.sVOInfo("CONFIRM_FTUX_2", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_CONFIRM_FTUX_03 =
		new VOController.sVOInfo("CONFIRM_FTUX_3", false, false);
	
	public static readonly List<VOController.sVOInfo> DRESSUP_CONFIRM_FTUX = new List<VOController.sVOInfo>() 
	{
		DRESSUP_CONFIRM_FTUX_01, DRESSUP_CONFIRM_FTUX_02, DRESSUP_CONFIRM_FTUX_03
	};
	
	/// <summary>
	/// The only entry in this file constructed with both boolean arguments true.
	/// </summary>
	public static readonly VOController.sVOInfo DRESSUP_TAP_TEXTURE_ITEM =
		new VOController.sVOInfo("DRESSUP_TAP_TEXTURE", true, true);
	
	public static readonly VOController.sVOInfo DRESSUP_PULL_ROPE_HINT_01 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_IDLE_1", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_PULL_ROPE_HINT_02 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_IDLE_2", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_PULL_ROPE_HINT_03 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_IDLE_3", false, false);
	
	/// <summary>
	/// Its keys carry the IDLE suffix, so these are separate from the DRESSUP_ROPE_PULL set, whose
	/// keys lack it.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_PULL_ROPE_HINT = new List<VOController.sVOInfo>() 
	{
		DRESSUP_PULL_ROPE_HINT_01, DRESSUP_PULL_ROPE_HINT_02, DRESSUP_PULL_ROPE_HINT_03
	};	

	public static readonly VOController.sVOInfo DRESSUP_ROPE_PULL_01 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_1", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_ROPE_PULL_02 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_2", false, false);
	
	public static readonly VOController.sVOInfo DRESSUP_ROPE_PULL_03 =
		new VOController.sVOInfo("DRESSUP_PULL_ROPE_3", false, false);
	
	/// <summary>
	/// Holds three entries read from the fields just above, so it must stay below them in the file.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_ROPE_PULL = new List<VOController.sVOInfo>() 
	{
		DRESSUP_ROPE_PULL_01, DRESSUP_ROPE_PULL_02, DRESSUP_ROPE_PULL_03
	};
	
	/// <summary>
	/// The key ends in _2 although the field carries no number.
	/// </summary>
	public static readonly VOController.sVOInfo DRESSUP_INTRO_FTUX =
		new VOController.sVOInfo("DRESSUP_INTRO_FTUX_2", true, false);
	
	public static readonly VOController.sVOInfo BACK_TO_DRESSUP_01 =
		new VOController.sVOInfo("BACK_TO_DRESSUP_SELECTOR_1", false, true);
	
	public static readonly VOController.sVOInfo BACK_TO_DRESSUP_02 =
		new VOController.sVOInfo("BACK_TO_DRESSUP_SELECTOR_2", false, true);
	
	public static readonly VOController.sVOInfo BACK_TO_DRESSUP_03 =
		new VOController.sVOInfo("BACK_TO_DRESSUP_SELECTOR_3", false, true);
	
	/// <summary>
	/// All three entries pass false then true, like most dress-up selection lines.
	/// </summary>
	public static readonly List<VOController.sVOInfo> BACK_TO_DRESSUP = new List<VOController.sVOInfo>() 
	{
		BACK_TO_DRESSUP_01, BACK_TO_DRESSUP_02, BACK_TO_DRESSUP_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_SELECTION_INTRO_01 =
		new VOController.sVOInfo("DRESSUP_HEAD_SELECTED_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_SELECTION_INTRO_02 =
		new VOController.sVOInfo("DRESSUP_HEAD_SELECTED_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_SELECTION_INTRO_03 =
		new VOController.sVOInfo("DRESSUP_HEAD_SELECTED_3", false, true);

	/// <summary>
	/// Holds three head-selection entries. Like every list here, it keeps the order written, so
	/// index 0 is always the _1 key.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_HAIR_SELECTION_INTRO = new List<VOController.sVOInfo>() 
	{
		DRESSUP_HAIR_SELECTION_INTRO_01, DRESSUP_HAIR_SELECTION_INTRO_02, DRESSUP_HAIR_SELECTION_INTRO_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_SELECTION_INTRO_01 =
		new VOController.sVOInfo("DRESSUP_BODY_SELECTED_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_SELECTION_INTRO_02 =
		new VOController.sVOInfo("DRESSUP_BODY_SELECTED_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_SELECTION_INTRO_03 =
		new VOController.sVOInfo("DRESSUP_BODY_SELECTED_3", false, true);
	
	/// <summary>
	/// Same layout as the head list: three entries whose keys use BODY, matching the DRESS field
	/// names by position.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_DRESS_SELECTION_INTRO = new List<VOController.sVOInfo>() 
	{
		DRESSUP_DRESS_SELECTION_INTRO_01, DRESSUP_DRESS_SELECTION_INTRO_02, DRESSUP_DRESS_SELECTION_INTRO_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_SELECTION_INTRO_01 =
		new VOController.sVOInfo("DRESSUP_SHOES_SELECTED_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_SELECTION_INTRO_02 =
		new VOController.sVOInfo("DRESSUP_SHOES_SELECTED_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_SELECTION_INTRO_03 =
		new VOController.sVOInfo("DRESSUP_SHOES_SELECTED_3", false, true);
	
	/// <summary>
	/// Three entries, indices 0 to 2, with keys ending _1 to _3 in order.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_SHOES_SELECTION_INTRO = new List<VOController.sVOInfo>() 
	{
		DRESSUP_SHOES_SELECTION_INTRO_01, DRESSUP_SHOES_SELECTION_INTRO_02, DRESSUP_SHOES_SELECTION_INTRO_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_ACCESSORY_SELECTION_01 =
		new VOController.sVOInfo("DRESSUP_HEAD_ACCESSORY_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_ACCESSORY_SELECTION_02 =
		new VOController.sVOInfo("DRESSUP_HEAD_ACCESSORY_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_HAIR_ACCESSORY_SELECTION_03 =
		new VOController.sVOInfo("DRESSUP_HEAD_ACCESSORY_3", false, true);
	
	/// <summary>
	/// Holds the head accessory entries. Their keys use HEAD_ACCESSORY, so the key text differs
	/// from the HAIR in the field name.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_HAIR_ACCESSORY_SELECTION = new List<VOController.sVOInfo>() 
	{
		DRESSUP_HAIR_ACCESSORY_SELECTION_01, DRESSUP_HAIR_ACCESSORY_SELECTION_02, DRESSUP_HAIR_ACCESSORY_SELECTION_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_ACCESSORY_SELECTION_01 =
		new VOController.sVOInfo("DRESSUP_BODY_ACCESSORY_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_ACCESSORY_SELECTION_02 =
		new VOController.sVOInfo("DRESSUP_BODY_ACCESSORY_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_DRESS_ACCESSORY_SELECTION_03 =
		new VOController.sVOInfo("DRESSUP_BODY_ACCESSORY_3", false, true);
	
	/// <summary>
	/// Three body accessory entries, kept in numeric order.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_DRESS_ACCESSORY_SELECTION = new List<VOController.sVOInfo>() 
	{
		DRESSUP_DRESS_ACCESSORY_SELECTION_01, DRESSUP_DRESS_ACCESSORY_SELECTION_02, DRESSUP_DRESS_ACCESSORY_SELECTION_03
	};
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_ACCESSORY_SELECTION_01 =
		new VOController.sVOInfo("DRESSUP_SHOES_ACCESSORY_1", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_ACCESSORY_SELECTION_02 =
		new VOController.sVOInfo("DRESSUP_SHOES_ACCESSORY_2", false, true);
	
	public static readonly VOController.sVOInfo DRESSUP_SHOES_ACCESSORY_SELECTION_03 =
		new VOController.sVOInfo("DRESSUP_SHOES_ACCESSORY_3", false, true);
	
	/// <summary>
	/// Three shoes accessory entries. Here the key and field both say SHOES.
	/// </summary>
	public static readonly List<VOController.sVOInfo> DRESSUP_SHOES_ACCESSORY_SELECTION = new List<VOController.sVOInfo>() 
	{
		DRESSUP_SHOES_ACCESSORY_SELECTION_01, DRESSUP_SHOES_ACCESSORY_SELECTION_02, DRESSUP_SHOES_ACCESSORY_SELECTION_03
	};
	#endregion
	
	#region ACCESSORY_INTRO_VO
	/// <summary>
	/// The princess intro keys follow the field numbering, 1 to 3, one for one.
	/// </summary>
	public static readonly VOController.sVOInfo PRINCESS_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("PRINCESS_GAME_INTRO_1", false, true);
	
	public static readonly VOController.sVOInfo PRINCESS_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("PRINCESS_GAME_INTRO_2", false, true);
	
	public static readonly VOController.sVOInfo PRINCESS_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("PRINCESS_GAME_INTRO_3", false, true);
	
	public static readonly List<VOController.sVOInfo> PRINCESS_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		PRINCESS_ACCESSORY_INTRO_1, PRINCESS_ACCESSORY_INTRO_2, PRINCESS_ACCESSORY_INTRO_3
	};
	
	/// <summary>
	/// The key numbering does not follow the field numbering here. Field 1 carries
	/// SURFER_GAME_MOTIVATION_3, and fields 2 and 3 carry INTRO_2 and INTRO_1 in that order.
	/// </summary>
	public static readonly VOController.sVOInfo SURFER_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("SURFER_GAME_MOTIVATION_3", false, true);
	
	public static readonly VOController.sVOInfo SURFER_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("SURFER_GAME_INTRO_2", false, true);
	
	public static readonly VOController.sVOInfo SURFER_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("SURFER_GAME_INTRO_1", false, true);
	
	public static readonly List<VOController.sVOInfo> SURFER_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		SURFER_ACCESSORY_INTRO_1, SURFER_ACCESSORY_INTRO_2, SURFER_ACCESSORY_INTRO_3
	};
	
	public static readonly VOController.sVOInfo HERO_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("HERO_GAME_INTRO_1", false, true);
	
	public static readonly VOController.sVOInfo HERO_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("HERO_GAME_INTRO_2", false, true);
	
	public static readonly VOController.sVOInfo HERO_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("HERO_GAME_INTRO_3", false, true);
	
	
	/// <summary>
	/// The fourth hero entry draws on a MOTIVATION key instead of an INTRO key.
	/// </summary>
	public static readonly VOController.sVOInfo HERO_ACCESSORY_INTRO_4 =
		new VOController.sVOInfo("HERO_GAME_MOTIVATION_3", false, true);
	
	/// <summary>
	/// The hero and popstar lists have four entries, while the explorer, spooky, surfer and
	/// princess lists have three. Code that indexes these lists should use Count rather than a
	/// fixed size.
	/// </summary>
	public static readonly List<VOController.sVOInfo> HERO_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		HERO_ACCESSORY_INTRO_1, HERO_ACCESSORY_INTRO_2, HERO_ACCESSORY_INTRO_3, HERO_ACCESSORY_INTRO_4
	};
	
	/// <summary>
	/// All three spooky entries use MOTIVATION keys, and the third skips to _4.
	/// </summary>
	public static readonly VOController.sVOInfo SPOOKY_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("SPOOKY_GAME_MOTIVATION_1", false, true);
	
	public static readonly VOController.sVOInfo SPOOKY_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("SPOOKY_GAME_MOTIVATION_2", false, true);
	
	public static readonly VOController.sVOInfo SPOOKY_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("SPOOKY_GAME_MOTIVATION_4", false, true);
	
	public static readonly List<VOController.sVOInfo> SPOOKY_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		SPOOKY_ACCESSORY_INTRO_1, SPOOKY_ACCESSORY_INTRO_2, SPOOKY_ACCESSORY_INTRO_3
	};
	
	/// <summary>
	/// Mixes two INTRO keys and two MOTIVATION keys across four entries.
	/// </summary>
	public static readonly VOController.sVOInfo POPSTAR_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("POPSTAR_GAME_INTRO_1", false, true);
	
	public static readonly VOController.sVOInfo POPSTAR_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("POPSTAR_GAME_INTRO_3", false, true);
	
	public static readonly VOController.sVOInfo POPSTAR_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("POPSTAR_GAME_MOTIVATION_1", false, true);
	
	public static readonly VOController.sVOInfo POPSTAR_ACCESSORY_INTRO_4 =
		new VOController.sVOInfo("POPSTAR_GAME_MOTIVATION_3", false, true);
	
	public static readonly List<VOController.sVOInfo> POPSTAR_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		POPSTAR_ACCESSORY_INTRO_1, POPSTAR_ACCESSORY_INTRO_2, POPSTAR_ACCESSORY_INTRO_3, POPSTAR_ACCESSORY_INTRO_4
	};
	
	/// <summary>
	/// Starts from INTRO_2 and then uses two MOTIVATION keys.
	/// </summary>
	public static readonly VOController.sVOInfo EXPLORER_ACCESSORY_INTRO_1 =
		new VOController.sVOInfo("EXPLORER_GAME_INTRO_2", false, true);
	
	public static readonly VOController.sVOInfo EXPLORER_ACCESSORY_INTRO_2 =
		new VOController.sVOInfo("EXPLORER_GAME_MOTIVATION_1", false, true);
	
	public static readonly VOController.sVOInfo EXPLORER_ACCESSORY_INTRO_3 =
		new VOController.sVOInfo("EXPLORER_GAME_MOTIVATION_3", false, true);
	
	public static readonly List<VOController.sVOInfo> EXPLORER_ACCESSORY_INTRO = new List<VOController.sVOInfo>() 
	{
		EXPLORER_ACCESSORY_INTRO_1, EXPLORER_ACCESSORY_INTRO_2, EXPLORER_ACCESSORY_INTRO_3
	};
	
	/// <summary>
	/// Maps six minigame values to their intro lists, storing references to the same List objects
	/// declared above. Indexing with a value not listed here throws KeyNotFoundException, while
	/// TryGetValue returns false. A duplicate key in this initializer would throw during type
	/// initialization, surfacing as a TypeInitializationException on first access to any member.
	/// </summary>
	public static readonly Dictionary<GameEnums.eMinigames, List<VOController.sVOInfo>> MINIGAME_ACCESSORY_INTROS =
		new Dictionary<GameEnums.eMinigames, List<VOController.sVOInfo>>() 
	{
		{ GameEnums.eMinigames.EXPLORER, EXPLORER_ACCESSORY_INTRO },
		{ GameEnums.eMinigames.POP_STAR, POPSTAR_ACCESSORY_INTRO },
		{ GameEnums.eMinigames.SPOOKY, SPOOKY_ACCESSORY_INTRO },
		{ GameEnums.eMinigames.HERO, HERO_ACCESSORY_INTRO },
		{ GameEnums.eMinigames.SURFING, SURFER_ACCESSORY_INTRO },
		{ GameEnums.eMinigames.PRINCESS, PRINCESS_ACCESSORY_INTRO }
	};
	#endregion
	
	#region PHOTO_VO
	/// <summary>
	/// Passes true then false, like the pose entries that follow.
	/// </summary>
	public static readonly VOController.sVOInfo	PHOTOTAKING_INTRO =
		new VOController.sVOInfo("PHOTO_INTRO", true, false);
	
	/// <summary>
	/// A fixed-length array rather than a List, with its three entries built inline and no named
	/// fields. Valid indices are 0 to 2, and the length cannot grow.
	/// </summary>
	public static readonly VOController.sVOInfo[] POSE_SELECTION_VO_LIST = new VOController.sVOInfo[]
	{
		new VOController.sVOInfo("PHOTO_SELECTION_1", true, false),
		new VOController.sVOInfo("PHOTO_SELECTION_2", true, false),
		new VOController.sVOInfo("PHOTO_SELECTION_3", true, false)
	};
	
	/// <summary>
	/// Passes false then true, unlike the other photo entries around it.
	/// </summary>
	public static readonly VOController.sVOInfo PHOTOTAKING_TAKE_PICTURE =
		new VOController.sVOInfo("PHOTO_FEEDBACK", false, true);
	
	/// <summary>
	/// The resize and photo-button entries pass false for both flags.
	/// </summary>
	public static readonly VOController.sVOInfo PHOTOTAKING_RESIZE_PHOTO_FTUX =
		new VOController.sVOInfo("RESIZE_PHOTO_FTUX", false, false);
	
	public static readonly VOController.sVOInfo PHOTOTAKING_PHOTO_BUTTON_HINT =
		new VOController.sVOInfo("PRESS_PHOTO_BUTTON_1", false, false);
	#endregion
	
	#region MINIGAME_VO
	/// <summary>
	/// Its keys come from the GENERAL_GAME_MOTIVATION set. This keeps them separate from the
	/// narrator's GENERAL_MOTIVATION list, whose keys are DRESSUP_CHEER.
	/// </summary>
	public static readonly VOController.sVOInfo MINIGAME_GENERAL_MOTIVATION_01 =
		new VOController.sVOInfo("GENERAL_GAME_MOTIVATION_1", false, false);
	
	public static readonly VOController.sVOInfo MINIGAME_GENERAL_MOTIVATION_02 =
		new VOController.sVOInfo("GENERAL_GAME_MOTIVATION_2", false, false);
	
	public static readonly VOController.sVOInfo MINIGAME_GENERAL_MOTIVATION_03 =
		new VOController.sVOInfo("GENERAL_GAME_MOTIVATION_3", false, false);
	
	/// <summary>
	/// Holds three entries read from the fields just above, in numeric order.
	/// </summary>
	public static readonly List<VOController.sVOInfo> MINIGAME_GENERAL_MOTIVATION = new List<VOController.sVOInfo>() 
	{
		MINIGAME_GENERAL_MOTIVATION_01,
		MINIGAME_GENERAL_MOTIVATION_02,
		MINIGAME_GENERAL_MOTIVATION_03
	};
	
	/// <summary>
	/// Stands alone rather than in a list, and carries the princess idle key.
	/// </summary>
	public static readonly VOController.sVOInfo PRINCESS_HINT =
		new VOController.sVOInfo("PRINCESS_GAME_IDLE", false, false);
	#endregion
	
	#region COLLECTION_VO
	/// <summary>
	/// The first-time and empty-grid intros both pass false then true.
	/// </summary>
	public static readonly VOController.sVOInfo COLLECTION_INTRO_FTUX =
		new VOController.sVOInfo("COLLECTION_GRID_FTUX_1", false, true);
	
	public static readonly VOController.sVOInfo COLLECTION_EMPTY_INTRO =
		new VOController.sVOInfo("COLLECTION_GRID_EMPTY", false, true);
	
	// Plays when the player just finished a minigame and collected an item
	public static readonly VOController.sVOInfo COLLECTION_PAYOFF_INTRO_FTUX =
		new VOController.sVOInfo("COLLECTION_GRID_AFTER_PAYOFF_FTUX_1", false, false);
	
	/// <summary>
	/// Passes false then true, while the motivation entries below pass false for both.
	/// </summary>
	public static readonly VOController.sVOInfo COLLECTION_HINT =
		new VOController.sVOInfo("COLLECTION_GRID_IDLE", false, true);
	
	public static readonly VOController.sVOInfo COLLECTION_MOTIVATION_01 =
		new VOController.sVOInfo("COLLECTION_GRID_MOTIVATION_1", false, false);
	
	public static readonly VOController.sVOInfo COLLECTION_MOTIVATION_02 =
		new VOController.sVOInfo("COLLECTION_GRID_MOTIVATION_2", false, false);
	
	public static readonly VOController.sVOInfo COLLECTION_MOTIVATION_03 =
		new VOController.sVOInfo("COLLECTION_GRID_MOTIVATION_3", false, false);
	
	/// <summary>
	/// Holds three entries at indices 0 to 2. As with every list here, the collection itself stays
	/// mutable despite the readonly field.
	/// </summary>
	public static readonly List<VOController.sVOInfo> COLLECTION_MOTIVATION = new List<VOController.sVOInfo>() 
	{
		COLLECTION_MOTIVATION_01,
		COLLECTION_MOTIVATION_02,
		COLLECTION_MOTIVATION_03
	};
	#endregion
}

/*
 * Holds the game's shared configuration: service and store keys, flow event and parameter names,
 * view names, resource paths (some as format strings), timing values, music track names, message
 * keys, and lookup tables between characters, minigames and voice-over names. Almost everything is
 * a const or static field that other classes read directly. The only logic is the static
 * constructor, which inverts the character-to-minigame table into MINIGAME_TO_CHARACTERS. Reading
 * a const does not run that constructor, because const values are copied into the calling code at
 * compile time. Touching a static field does run it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

public class GameConstants
{
		public const string DATA_SERVER_CLIENT_APP_NAME = "StrawberryDressUpDreams";
		public const string APP_ID = "YOUR_APP_ID";

		public const string FACEBOOK_PUBLISH_ID = "YOUR_FACEBOOK_APP_ID";
		public const string FLURRY_KEY = "YOUR_FLURRY_KEY";
		public const string MAIN_MENU_MORE_APPS_BUTTON_PREFAB_PATH = "Prefabs/MoreApps/MainMenu_MoreAppsAnchor";
		/// <summary>
		/// A compile-time bool, so code that branches on it is fixed when compiled.
		/// </summary>
		public const bool CHARTBOOST_SHOW_INTERSTITIALS = true;

		/// <summary>
		/// Each CBLocation is built once by locationFromName while the type initializes. These are
		/// plain static fields, so they can be reassigned at run time.
		/// </summary>
		public static CBLocation CHARTBOOST_LAUNCH = CBLocation.locationFromName("EMPJ_Launch");
		public static CBLocation CHARTBOOST_MAIN_MENU = CBLocation.locationFromName("EMPJ_MainMenu");

		public const string ALL_PACKS = "UnlockAll";

		public const string PURCHASE_RESTRICTED_KEY = "STORE_IAP_DISABLED";
		public const string AGE_GATE_POPUP_KEY = "GO_TO_MULT_AGE_GATE";
		public const string STORE_PRODUCT_KEY = "STORE_PRODUCT_SELECTED";
		public const string STORE_PACK_MINIGAME_KEY = "STORE_MINIGAME_PACK_NAME";
		public const string RATE_THIS_APP_AGE_GATE = "GO_TO_RATE_THIS_APP_AGE_GATE";

		public const string STORE_KEY = "YOUR_STORE_PUBLIC_KEY";

		public const string APPSTORE_APP_ID = "com.telratia.StrawberryShortcakeDressUpDreams";
		public const string PRIVACY_POLICY_URL = "http://www.dressupstudio.example/?p=privacy&hide_topbar=yes";

		public const string FLOW_GO_TO_MESSAGE_BOX_POPUP = "GO_TO_MESSAGE_BOX_POPUP";
		public const string FLOW_GO_TO_YES_NO_POPUP = "GO_TO_YES_NO_MESSAGE_BOX_POPUP";
		public const string FLOW_GO_TO_PHOTO_TAKEN_MESSAGE_BOX_POPUP = "GO_TO_PHOTO_TAKEN_MESSAGE_BOX_POPUP";
		/// <summary>
		/// Unlike the const flow keys above, these are static fields. Their values are read at run
		/// time and can be reassigned.
		/// </summary>
		public static string FLOW_GO_TO_CUSTOMIZATION = "GO_TO_CUSTOMIZATION";
		
		public static string FLOW_GO_TO_INFO_MENU = "GO_TO_INFO_MENU";
		public static string FLOW_GO_TO_INFO_MENU_POPUP = "GO_TO_INFO_MENU_POPUP";
		public static string FLOW_GO_TO_THEME_SELECTION = "GO_TO_THEME_SELECTION";
		public static string FLOW_THEME_TYPE_PARAM = "THEME_TYPE";
		public static string FLOW_CHARACTER_PARAM = "CHARACTER";

		public const string THEME_SELECTION_VIEW_NAME = "THEME_SELECTION";
		public const string PAYOFF_VIEW_NAME = "PAYOFF_SEQUENCE";
		public const string SELECTION_VIEW_NAME = "SELECTION_SCENE";
		public const string POLAROID_VIEW_NAME = "POLAROID";
		public const string PHOTO_TAKING_VIEW_NAME = "PHOTO_TAKING";
		/// <summary>
		/// A format string with one slot. string.Format with an argument "X" gives
		/// "LAST_CLOTHING_X".
		/// </summary>
		public const string LAST_CLOTHING_SAVE_KEY = "LAST_CLOTHING_{0}";
		
		public const string SCENE_NAME = "MainScene";

		public const string GIFT_PREFAB_PATH = "Prefabs/CollectionSystem/ProgressBar/";
		/// <summary>
		/// Three slots fill three consecutive path segments below CustomizationItems.
		/// </summary>
		public const string CUSTOMIZATION_LOCKED_ICON_PATH = "Prefabs/CollectionSystem/CustomizationItems/{0}/{1}/{2}";
		public const string POLAROID_PREFAB_PATH = "Prefabs/PhotoTaking/Polaroid";
		
		/// <summary>
		/// The separator is stored as a one-character string, not a char.
		/// </summary>
		public const string PATH_SPLITTER_CHAR = "/";
		
		public const string PURCHASE_SUCCESS_SFX_PATH = "Audio/SFX/SDD_Store_PurchaseSuccess";

		public const float MUSIC_BAR_LENGTH = 1.655f;

		/// <summary>
		/// The array is filled from consts declared below it. Consts are compile-time values, so
		/// declaration order does not matter and the array holds the three track names, not nulls.
		/// </summary>
		public static readonly string[] MAIN_MENU_TRACKS = new string[] { MAIN_MENU_MUSIC_TRACK, THEME_SELECT_MUSIC_TRACK, CUSTOMIZATION_MUSIC_TRACK };
		public const string MAIN_MENU_MUSIC_TRACK	         = "SDD_M_MainMenu1";
		public const string THEME_SELECT_MUSIC_TRACK         = "SDD_M_MainMenu2";
		public const string CUSTOMIZATION_MUSIC_TRACK        = "SDD_M_MainMenu3";

		public const string SIMPLE_COLOR_RAMP_SHADER_PATH = "Shaders/TelraTia-ColorRampSimple";
		public const string TINTED_COLOR_RAMP_SHADER_PATH = "Shaders/TelraTia-ColorRampTinted";

		/// <summary>
		/// The slot becomes a prefix of "Trophy": an argument "Gold" gives ".../Medals/GoldTrophy".
		/// MEDAL_PREFAB_NAME below matches that suffix.
		/// </summary>
		public static readonly string MEDAL_PREFAB_PATH = "Prefabs/CollectionSystem/ProgressBar/Medals/{0}Trophy";
		public const string MEDAL_PREFAB_NAME = "Trophy";

		public static readonly string GENERIC_GIFT_PREFAB_PATH = "Prefabs/CollectionSystem/ProgressBar/GenericGift";
		/// <summary>
		/// Works like the medal path: "Gold" gives ".../UberGifts/GoldUberGift", ending in
		/// UBER_GIFT_PREFAB_NAME.
		/// </summary>
		public static readonly string UBER_GIFT_PREFAB_PATH = "Prefabs/CollectionSystem/ProgressBar/UberGifts/{0}UberGift";

		public const string UBER_GIFT_PREFAB_NAME = "UberGift";
		public const string GENERIC_GIFT_PREFAB_NAME = "GenericGift";

		public const float PERCENTAGE_BEFORE_TRANSITION_TIME = 0.2f;
		public const float SMALL_BUTTON_TRANSITION_TIME = 0.2f;
		public const float LARGE_BUTTON_TRANSITION_OPEN = 0.2f;
		public const float HINT_DELAY = 5f;

		public const string PHOTO_PARAM_KEY = "PHOTO";
		
		public const string DEFAULT_PATTERN_TEXTURE_PATH = "Textures/Patterns/Transparent";

        /// <summary>
        /// Maps seven characters to seven different minigames. The values must stay distinct,
        /// because the static constructor adds each value as a key and Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        public readonly static Dictionary<GameEnums.eCharacters, GameEnums.eMinigames> CHARACTERS_TO_MINIGAME = new Dictionary<GameEnums.eCharacters, GameEnums.eMinigames> {
			{GameEnums.eCharacters.BLUE, GameEnums.eMinigames.SPOOKY},
			{GameEnums.eCharacters.ORANGE, GameEnums.eMinigames.EXPLORER},
			{GameEnums.eCharacters.LEMON, GameEnums.eMinigames.PRINCESS},
			{GameEnums.eCharacters.CHERRY, GameEnums.eMinigames.POP_STAR},
			{GameEnums.eCharacters.SSC, GameEnums.eMinigames.HERO},
			{GameEnums.eCharacters.RASPBERRY, GameEnums.eMinigames.SURFING},
			{GameEnums.eCharacters.PLUM, GameEnums.eMinigames.CHEF},
		};

		/// <summary>
		/// Starts null and is assigned once in the static constructor; readonly allows that
		/// assignment there. Static field initializers run in textual order before the constructor
		/// body, so CHARACTERS_TO_MINIGAME is already filled when it is read.
		/// </summary>
		public readonly static Dictionary<GameEnums.eMinigames, GameEnums.eCharacters> MINIGAME_TO_CHARACTERS = null;

		/// <summary>
		/// Looking up a character not listed here with the indexer throws KeyNotFoundException;
		/// TryGetValue avoids that.
		/// </summary>
		public readonly static Dictionary<GameEnums.eCharacters, GameEnums.eVOCharacterNames> CHARACTERS_TO_VOCHARACTERNAME = new Dictionary<GameEnums.eCharacters, GameEnums.eVOCharacterNames> {
			{GameEnums.eCharacters.LEMON, GameEnums.eVOCharacterNames.LEMON},
			{GameEnums.eCharacters.BLUE, GameEnums.eVOCharacterNames.BLUEBERRY},
			{GameEnums.eCharacters.CHERRY, GameEnums.eVOCharacterNames.CHERRY},
			{GameEnums.eCharacters.ORANGE, GameEnums.eVOCharacterNames.ORANGE},
			{GameEnums.eCharacters.RASPBERRY, GameEnums.eVOCharacterNames.RASPBERRY},
			{GameEnums.eCharacters.SSC, GameEnums.eVOCharacterNames.STRAWBERRY},
			{GameEnums.eCharacters.PLUM, GameEnums.eVOCharacterNames.PLUM},
		};

		public readonly static Dictionary<GameEnums.eMinigames, GameEnums.eVOMinigameNames> MINIGAMES_TO_VOMINIGAMENAME = new Dictionary<GameEnums.eMinigames, GameEnums.eVOMinigameNames> {
			{GameEnums.eMinigames.POP_STAR, GameEnums.eVOMinigameNames.POPSTAR},
			{GameEnums.eMinigames.SPOOKY, GameEnums.eVOMinigameNames.SPOOKY},
			{GameEnums.eMinigames.SURFING, GameEnums.eVOMinigameNames.SURFER},
			{GameEnums.eMinigames.PRINCESS, GameEnums.eVOMinigameNames.PRINCESS},
			{GameEnums.eMinigames.EXPLORER, GameEnums.eVOMinigameNames.EXPLORER},
			{GameEnums.eMinigames.HERO, GameEnums.eVOMinigameNames.HERO},
			{GameEnums.eMinigames.CHEF, GameEnums.eVOMinigameNames.CHEF},
		};

		public const string CHIMES_SFX_TAG = "ChimesSFX";
		public const string PAYOFF_JINGLE_PATH = "Audio/Music/SDD_Jingle_Payoff";
		/// <summary>
		/// Points straight down the negative y axis with magnitude 1000.
		/// </summary>
		public static readonly Vector2 DRESS_STRING_APPLY_FORCE = new Vector2(0, -1000);

		static GameConstants()
		{
			if (CHARACTERS_TO_MINIGAME != null)
			{
				// Sized to the forward table, since the inverse has exactly one entry per forward
				// entry.
				MINIGAME_TO_CHARACTERS = new Dictionary<GameEnums.eMinigames, GameEnums.eCharacters>(CHARACTERS_TO_MINIGAME.Count);
				foreach (var kvp in CHARACTERS_TO_MINIGAME)
				{
					// Swaps key and value: the pair (BLUE, SPOOKY) becomes (SPOOKY, BLUE).
					MINIGAME_TO_CHARACTERS.Add(kvp.Value, kvp.Key);
				}
			}

		}
		public const float PROJECTILE_SUCCESS_MOVEMENT_SPEED = 400f;
		public const float THROW_ANIMATION_DETACH_PERCENTAGE = 0.5f;

		/// <summary>
		/// Several constants differ from their values, for example OK_BUTTON holds "YES_BUTTON".
		/// When tracing where text comes from, search by the value.
		/// </summary>
		public const string CONFIRM_BUTTON_MSG = "CONFIRM_BUTTON_MSG";
		public const string YES_BUTTON_MESG = "RESET_YES";
		public const string NO_BUTTON_MESG = "RESET_NO";
		public const string NO_INTERNET_POPUP_MSG = "NO_INTERNET_POPUP_MSG";
		public const string NO_INTERNET_POPUP_TITLE = "NO_INTERNET_POPUP_TITLE";
		public const string OK_BUTTON = "YES_BUTTON";
		public const string PLAY_BUTTON = "PLAY_BUTTON";
		public const string NO_BUTTON = "NO_BUTTON";
		public const string MESSAGE_BOX_TEXT_KEY = "MESSAGE";
		public const string TITLE_MESSAGE_BOX = "TITLE";
		public const string RESET_GAME_BUTTON = "RESET_GAME";
		public const string RESET_GAME_MESSAGE = "RESET_ALL_CONFIRM_MSG";
}

/*
 * Holds the animation state names that puppet code uses as plain strings, grouped by scene:
 * general dress-up reactions, the popstar dance, the hero and surfing runs, and the popstar board.
 * Single names are compile-time constants, and sets of variants to choose among are static
 * read-only lists shared by every user. Each value is only a string, so a mismatch with the
 * animation it names is not caught at compile time and must match exactly, spelling and case
 * included.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuppetAnimationConstants
{
	public const string 		IDLE_ANIMATION_NAME						= "NeutralIdle";
	public const string			MAIN_MENU_SELECT_ANIMATION_NAME			= "MainMenuSelect";
	public const string			JOY_DRESS_REACTION_ANIMATION_NAME 		= "JoyReactionDressUp";
	/// <summary>
	/// Several dress-up reactions that callers can choose among; readonly fixes only the list
	/// reference, so items can still be added or removed at run time.
	/// </summary>
	public static readonly List<string> DRESS_UP_REACTION_ANIMATION_NAMES = new List<string>() { "LookingReactionDressUp", "DressUpJoyreaction2", "DressUpJoyreaction4" };

    // Popstar
    public const string			PRINCESS_SPECIAL_MOVE_ANIMATION_NAME  	= "PrimcessSpecialMove";
    public const string			PRINCESS_PAYOFF_ANIMATION_NAME 			= "PrincessPayoff";
	public const string			PRINCESS_DANCE_IDLE_ANIMATION_NAME 		= "PrincessDanceIdle";
	public const string			PRINCESS_STAR_DANCE_ANIMATION_NAME 		= "PrincessStartDancing";
	public const string			PRINCESS_STOP_DANCE_ANIMATION_NAME 		= "PrincessStopDancing";

    public static readonly List<string> PRINCESS_NOTE__ANIMATION_NAMES        = new List<string>() { "PrimcessMove1", "PrimcessMove2" };

    // Hero with Surfing
	public const string			HERO_IDLE_ANIMATION_NAME 				= "HeroRunCycle";
    public const string			HERO_FLY_UP_ANIMATION_NAME 				= "HeroFlyUp";
	public const string			HERO_FLY_DOWN_ANIMATION_NAME 			= "HeroFlyDown";
	public const string			HERO_LANDING_ANIMATION_NAME 			= "HeroLanding";
	public const string			HERO_PAYOFF_ANIMATION_NAME 				= "HeroPayoff";

    public const string			SURFING_IDLE_ANIMATION_NAME 			= "SurfIdle";
    public const string			SURFING_TAKE_OFF_ANIMATION_NAME 		= "SurfStartJump";
	public const string			SURFING_JUMP_IDLE_ANIMATION_NAME 		= "SurfJumpIdle";
	public const string			SURFING_LANDING_ANIMATION_NAME 			= "SurfEndJump";
	public const string			SURFING_PAYOFF_ANIMATION_NAME 			= "SurfPayOffOutro";

    public static readonly List<string> SURFING_TRICK_ANIMATION_NAMES     = new List<string>() { "SurfTrick1", "SurfTrick2", "SurfTrick3" };

    // Popstar Board
    public const string			POPSTAR_START_ANIMATION_NAME 			= "PopStarStartToPlay";
    public const string			POPSTAR_STOP_ANIMATION_NAME 			= "PopStarStop";
    public const string			POPSTAR_LOOP_ANIMATION_NAME 			= "PopStarLoop";
    public const string			POPSTAR_PAYOFF_ANIMATION_NAME 			= "PopStarPayoff";
}

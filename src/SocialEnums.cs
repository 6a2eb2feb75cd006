/*
 * Declares a parameterless delegate and a device-type enum covering Android, Apple models with
 * unknown fallbacks per family, and Other. Values follow declaration order from zero, so inserting
 * an entry shifts every later value.
 */
using UnityEngine;

public delegate void BasicFacebookHelperDelegate();

/// <summary>
/// Device type.
/// </summary>
public enum DeviceType
{
    Android,
    iPhone,
    iPhone3G,
    iPodTouch1Gen,
    iPodTouch2Gen,
    iPhone3GS,
    iPodTouch3Gen,
    iPodTouch4Gen,
    iPad1Gen,
    iPodTouch5Gen,
    iPodTouchUnknown,
    iPhone4,
    iPhone4S,
    iPad2Gen,
    iPadMini1Gen,
    iPadMini2Gen,
    iPad3Gen,
	iPad4Gen,
    iPad5Gen,
	iPadUnknown,
	iPhone5,
	iPhone5s,
	iPhone5c,
	iPhone6,
	iPhone6Plus,
    iPhoneUnknown,
    AppleTV,
    iOSUnknown,
    Other
}

// Stand-in for the game's analytics facade (Telemetry): one method per game event; each hands the event
// and its parameters to LandanoTelemetryWrapper, which logs it.
using System.Collections.Generic;

public static class Telemetry
{
    //-----------------------------------------------------
    private static void Log(string eventName, params string[] keysAndValues)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
        {
            parameters[keysAndValues[i]] = keysAndValues[i + 1];
        }
        LandanoTelemetryWrapper.LogEvent(eventName, parameters);
    }

    // Main menu and theme selection
    public static void Character_Select(string character) => Log("Character_Select", "character", character);
    public static void Character_Select_Paid(string character) => Log("Character_Select_Paid", "character", character);
    public static void Character_Select_Trial(string character) => Log("Character_Select_Trial", "character", character);
    public static void Minigame_Select(string minigame) => Log("Minigame_Select", "minigame", minigame);
    public static void Minigame_Select_Paid(string minigame) => Log("Minigame_Select_Paid", "minigame", minigame);
    public static void Minigame_Select_Trial(string minigame) => Log("Minigame_Select_Trial", "minigame", minigame);
    public static void Timer_IAPFirstServed_Start_Timer() => Log("Timer.IAPFirstServed");

    // Collection and payoff
    public static void Minigame_Set_Complete(string minigame) => Log("Minigame_Set_Complete", "minigame", minigame);
    public static void Minigame_Set_Complete_Paid(string minigame) => Log("Minigame_Set_Complete_Paid", "minigame", minigame);
    public static void Minigame_Set_Complete_Trial(string minigame) => Log("Minigame_Set_Complete_Trial", "minigame", minigame);
    public static void Gift_Received(string gift) => Log("Gift_Received", "gift", gift);
    public static void Gift_Received_Paid(string gift) => Log("Gift_Received_Paid", "gift", gift);
    public static void Gift_Received_Trial(string gift) => Log("Gift_Received_Trial", "gift", gift);
    public static void Gift_Opened(string gift) => Log("Gift_Opened", "gift", gift);
    public static void Gift_Opened_Paid(string gift) => Log("Gift_Opened_Paid", "gift", gift);
    public static void Gift_Opened_Trial(string gift) => Log("Gift_Opened_Trial", "gift", gift);

    // Dress up
    public static void Customize_Start(string bodyPart) => Log("Customize_Start", "bodyPart", bodyPart);
    public static void Customize_Start_Paid(string bodyPart) => Log("Customize_Start_Paid", "bodyPart", bodyPart);
    public static void Customize_Start_Trial(string bodyPart) => Log("Customize_Start_Trial", "bodyPart", bodyPart);
    public static void Customize_Complete(string bodyPart) => Log("Customize_Complete", "bodyPart", bodyPart);
    public static void Customize_Complete_Paid(string bodyPart) => Log("Customize_Complete_Paid", "bodyPart", bodyPart);
    public static void Customize_Complete_Trial(string bodyPart) => Log("Customize_Complete_Trial", "bodyPart", bodyPart);
    public static void Customize_Top_Select(string item, string colorRamp, string pattern) => Log("Customize_Top_Select", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Top_Select_Paid(string item, string colorRamp, string pattern) => Log("Customize_Top_Select_Paid", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Top_Select_Trial(string item, string colorRamp, string pattern) => Log("Customize_Top_Select_Trial", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Shoes_Select(string item, string colorRamp, string pattern) => Log("Customize_Shoes_Select", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Shoes_Select_Paid(string item, string colorRamp, string pattern) => Log("Customize_Shoes_Select_Paid", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Shoes_Select_Trial(string item, string colorRamp, string pattern) => Log("Customize_Shoes_Select_Trial", "item", item, "colorRamp", colorRamp, "pattern", pattern);
    public static void Customize_Hair_Select(string item, string colorRamp) => Log("Customize_Hair_Select", "item", item, "colorRamp", colorRamp);
    public static void Customize_Hair_Select_Paid(string item, string colorRamp) => Log("Customize_Hair_Select_Paid", "item", item, "colorRamp", colorRamp);
    public static void Customize_Hair_Select_Trial(string item, string colorRamp) => Log("Customize_Hair_Select_Trial", "item", item, "colorRamp", colorRamp);
    public static void Customize_Top_Select_Accessory(string[] items, string colorRamp) => Log("Customize_Top_Select_Accessory", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Top_Select_Accessory_Paid(string[] items, string colorRamp) => Log("Customize_Top_Select_Accessory_Paid", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Top_Select_Accessory_Trial(string[] items, string colorRamp) => Log("Customize_Top_Select_Accessory_Trial", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Shoes_Select_Accessory(string[] items, string colorRamp) => Log("Customize_Shoes_Select_Accessory", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Shoes_Select_Accessory_Paid(string[] items, string colorRamp) => Log("Customize_Shoes_Select_Accessory_Paid", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Shoes_Select_Accessory_Trial(string[] items, string colorRamp) => Log("Customize_Shoes_Select_Accessory_Trial", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Hair_Select_Accessory(string[] items, string colorRamp) => Log("Customize_Hair_Select_Accessory", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Hair_Select_Accessory_Paid(string[] items, string colorRamp) => Log("Customize_Hair_Select_Accessory_Paid", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Hair_Select_Accessory_Trial(string[] items, string colorRamp) => Log("Customize_Hair_Select_Accessory_Trial", "items", string.Join(",", items), "colorRamp", colorRamp);
    public static void Customize_Accessory_Start(string bodyPart) => Log("Customize_Accessory_Start", "bodyPart", bodyPart);
    public static void Customize_Accessory_Start_Paid(string bodyPart) => Log("Customize_Accessory_Start_Paid", "bodyPart", bodyPart);
    public static void Customize_Accessory_Start_Trial(string bodyPart) => Log("Customize_Accessory_Start_Trial", "bodyPart", bodyPart);
    public static void Customize_Accessory_Complete(string bodyPart) => Log("Customize_Accessory_Complete", "bodyPart", bodyPart);
    public static void Customize_Accessory_Complete_Paid(string bodyPart) => Log("Customize_Accessory_Complete_Paid", "bodyPart", bodyPart);
    public static void Customize_Accessory_Complete_Trial(string bodyPart) => Log("Customize_Accessory_Complete_Trial", "bodyPart", bodyPart);
    public static void Rope_Pulled(string minigame) => Log("Rope_Pulled", "minigame", minigame);
    public static void Rope_Pulled_Paid(string minigame) => Log("Rope_Pulled_Paid", "minigame", minigame);
    public static void Rope_Pulled_Trial(string minigame) => Log("Rope_Pulled_Trial", "minigame", minigame);

    // Photo shoot
    public static void Photo_Session(string pose, string resized) => Log("Photo_Session", "pose", pose, "resized", resized);
    public static void Photo_Session_Paid(string pose, string resized) => Log("Photo_Session_Paid", "pose", pose, "resized", resized);
    public static void Photo_Session_Trial(string pose, string resized) => Log("Photo_Session_Trial", "pose", pose, "resized", resized);
    public static void Picture_Shown() => Log("Picture_Shown");
    public static void Picture_Shown_Paid() => Log("Picture_Shown_Paid");
    public static void Picture_Shown_Trial() => Log("Picture_Shown_Trial");
    public static void Picture_SavedToDevice(string result) => Log("Picture_SavedToDevice", "result", result);
    public static void Picture_SavedToDevice_Paid(string result) => Log("Picture_SavedToDevice_Paid", "result", result);
    public static void Picture_SavedToDevice_Trial(string result) => Log("Picture_SavedToDevice_Trial", "result", result);
    public static void Picture_LandanoPermissions(string timesShown) => Log("Picture_LandanoPermissions", "timesShown", timesShown);
    public static void Picture_LandanoPermissions_Paid(string timesShown) => Log("Picture_LandanoPermissions_Paid", "timesShown", timesShown);
    public static void Picture_LandanoPermissions_Trial(string timesShown) => Log("Picture_LandanoPermissions_Trial", "timesShown", timesShown);
}

using System;
using System.Collections.Generic;
using System.Linq;
using TelraTia.Extensions;
using TelraTia.Utilities;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the launch scene's object (a GameObject with AppLauncher) boots every service and launches the
/// flow at SPLASH. The views are plain View prefabs registered at the paths of Flow.xml; SPLASH's and INTRO's
/// also hold PlayMovieOnOpen.
/// </summary>
public class StartTests : GameTest
{
    /// <summary>A View prefab; with an action, it also holds PlayMovieOnOpen, whose movie takes that action when it ends.</summary>
    static GameObject RegisterView(string path, string movieAction = null)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        return Prefab(path, () =>
        {
            GameObject view = Make(name, null, typeof(View));
            if (movieAction != null)
            {
                Set(view.AddComponent<PlayMovieOnOpen>(), "m_Movie", Movie(name, movieAction));
            }
            return view;
        });
    }

    /// <summary>The launch scene: a main camera, the SPLASH view's prefab and the AppLauncher object.</summary>
    static void Boot(string splashMovieAction = null)
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        RegisterView("Prefabs/Views/Splash", splashMovieAction);
        Make("AppLauncher", null, typeof(AppLauncher));
        EngineHost.RunFrames(2);
    }

    [Fact]
    public void BootInitialisesEveryServiceLoadsTheSettingsAndPlaysTheIntroMoviesToTheMainMenu()
    {
        PlayerPrefs.SetString("IsMusicOn", "False");
        PlayerPrefs.SetString("Language", "fr");
        PlayerPrefs.SetString("IsFirstMinigameCompleted", "True");
        PlayerPrefs.Save();

        RegisterView("Prefabs/Views/Intro", "GO_TO_MAIN_MENU");
        RegisterView("Prefabs/Views/MainMenu");
        Prefab("Prefabs/Views/NativeMoviePlayer", () => Make("NativeMoviePlayer", null, typeof(NativeMoviePlayerView)));
        AndroidJavaObject.MovieLength = 1f;

        List<string> log = Logged(() => Boot("GO_TO_INTRO"));

        foreach (string service in new[] { "OBBDownloader: Init", "DataServerClient: Initialize", "Telemetry: Initialize",
            "AppsFlyer: Initialize", "Flurry: Initialize", "PackDefinition: 7 packs", "InAppStore: 6 products",
            "Swrve: Initialize", "LandanoInternetReachability: Initialize",
            "ActiveItemManager: initialised", "ConfigurationManager: Initialize", "NativeAudio: Init", "Facebook: Initialize",
            "CBWrapper: Initialize", "AdvertisementHelper: Initialize" })
        {
            Assert.Contains(log, line => line.StartsWith(service));
        }
        Assert.False(InAppStoreController.IsInstanceNull || MoreAppsManager.IsInstanceNull || DressUpFlowManager.IsInstanceNull);
        Assert.IsType<CustomGamePlayController>(GameplayController.Instance);
        Assert.True(AudioManager.Instance.IsMusicMuted);
        Assert.Equal("fr", LocalizationManager.Instance.Language);
        Assert.True(CBWrapper.IsFreeLoopCompleted());
        Assert.Same(Camera.main, CameraManager.Instance.MainCamera);
        Assert.Equal("SPLASH", FlowManager.Instance.FromViewKey);
        Assert.True(NativeMoviePlayer.IsPlaying);

        // SPLASH's movie, then INTRO's, play through the native movie player; their ends take the flow to the main menu.
        EngineHost.RunSeconds(3f);
        Assert.Equal("MainMenu(Clone)", FlowManager.Instance.CurrentView.name);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void DeniedPermissionsShowTheNativePopupAndCancelQuits()
    {
        Permissions.SetDeviceStatus(Permissions.eMediaType.STORAGE, Permissions.eStatusType.DENIED);

        Boot();

        Assert.True(Utils.IsNativePopupShown);
        Assert.Equal("Not All Required Permissions Are Enabled", Utils.NativePopupTitle);
        Assert.True(FlowManager.IsInstanceNull);

        Utils.PressNativePopupCancel();

        Assert.True(Application.IsQuitRequested);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void AFailedDownloadShowsTheNativePopupAndOkQuits()
    {
        OBBDownloader.Instance.FailureReason = "no network";

        Boot();

        Assert.True(Utils.IsNativePopupShown);
        Assert.Equal("Download Failed", Utils.NativePopupTitle);
        Assert.True(FlowManager.IsInstanceNull);

        Utils.PressNativePopupCancel();

        Assert.True(Application.IsQuitRequested);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void APurchaseRecordsTheCharacterBought()
    {
        Boot();

        InAppStore.Instance.SetProductPaidForTesting("Blueberry");
        Assert.Equal("BLUEBERRY", SaveManager.Instance.LastCharacterBought);

        InAppStore.Instance.SetProductPaidForTesting("UnlockAll");
        Assert.Equal("UNLOCK_ALL", SaveManager.Instance.LastCharacterBought);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TheRateThisAppTriggerOpensRateThisApp()
    {
        GameObject rateThisApp = RegisterView("Prefabs/Views/RateThisApp");
        Boot();

        RateThisAppManager.Instance.Trigger();
        EngineHost.RunFrames(2);

        Assert.Equal("GO_TO_RATE_THIS_APP", FlowManager.Instance.PreviousActionKey);
        Assert.Equal("RateThisApp(Clone)", FlowManager.Instance.CurrentView.name);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void EveryCharacterAndMinigameHasAPackAndOnlyFreeOrBoughtPacksUnlockTheirItems()
    {
        Boot();

        foreach (string item in Enum.GetNames(typeof(GameEnums.eCharacters)).Concat(Enum.GetNames(typeof(GameEnums.eMinigames))))
        {
            Assert.NotNull(PackDefinition.Instance.GetPackForItem(item.EnumToAssetName()));
        }
        Assert.True(LockableItem.IsItemUnlocked("Ssc") && LockableItem.IsItemUnlocked("Hero"));
        Assert.False(LockableItem.IsItemUnlocked("Lemon") || GenericFunctions.IsPaidUser());

        InAppStore.Instance.SetProductPaidForTesting("Lemon");
        Assert.True(LockableItem.IsItemUnlocked("Princess") && GenericFunctions.IsPaidUser());
        Assert.False(LockableItem.IsItemUnlocked("Cherry") || InAppStoreController.Instance.AreAllPacksUnlocked());

        InAppStore.Instance.SetProductPaidForTesting("UnlockAll");
        Assert.True(LockableItem.IsItemUnlocked("Plum") && LockableItem.IsItemUnlocked("Chef"));
        Assert.True(InAppStoreController.Instance.AreAllPacksUnlocked());
    }
}

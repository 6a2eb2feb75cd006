using System.Collections.Generic;
using System.IO;
using System.Security;
using Mono.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// Timers and pause, voice-overs, saved data and localisation as the game's code uses them.
/// </summary>
public class ServicesTests : GameTest
{
    /// <summary>A prop with one child animation whose clip lasts the given time, as a DressUpProp prefab holds it.</summary>
    static DressUpProp MakeProp(float clipLength)
    {
        GameObject prop = Make("Prop", null, typeof(DressUpProp));
        Animated(Make("Curtain", prop.transform), Clip("Show", clipLength));
        return prop.GetComponent<DressUpProp>();
    }

    /// <summary>The VOs of a minigame's XML VoiceOvers element, read by VoiceOverData.</summary>
    static VoiceOverData ReadVoiceOvers(string xml)
    {
        SecurityParser parser = new SecurityParser();
        parser.LoadXml(xml);
        return new VoiceOverData(parser.ToXml());
    }

    /// <summary>A VO clip of the given length under the VO path rule (UseLocalizedVO off).</summary>
    static void SetVOLength(string voPath, float length)
    {
        Set(Resources.Load<AudioClip>("Audio/VO/" + voPath), "m_Length", length);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void PropTimerCallsBackWhenTheAnimationIsOverAndStopsWhilePaused()
    {
        DressUpProp prop = MakeProp(1f);
        EngineHost.RunFrames(1);

        bool shown = false;
        prop.Show(() => shown = true);

        PauseManager.Instance.Pause();
        EngineHost.RunSeconds(2f);
        Assert.False(shown);

        PauseManager.Instance.Resume();
        EngineHost.RunSeconds(0.9f);
        Assert.False(shown);
        EngineHost.RunSeconds(0.2f);
        Assert.True(shown);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void OutroVOCallsBackWhenItEnds()
    {
        VoiceOverData data = ReadVoiceOvers(
            "<VoiceOvers><OutroVoiceOver><VoiceOver path=\"SURFING_OUTRO\" queued=\"true\"/></OutroVoiceOver></VoiceOvers>");
        SetVOLength("SURFING_OUTRO", 2f);
        OutroController outro = Make("Minigame", null, typeof(OutroController)).GetComponent<OutroController>();
        outro.OutroVOs.AddRange(data.OutroVOs);

        bool done = false;
        outro.StartOutroSequence(() => done = true);

        EngineHost.RunSeconds(1.9f);
        Assert.False(done);
        EngineHost.RunSeconds(0.2f);
        Assert.True(done);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void PromptVOTimeIsReadWithItsDotOnADeviceWithACommaDecimalSeparator()
    {
        VoiceOverData data = null;
        InGerman(() => data = ReadVoiceOvers(
            "<VoiceOvers><PromptVoiceOver key=\"IDLE\" promptTime=\"7.5\"><VoiceOver path=\"SURFING_HINT\"/></PromptVoiceOver></VoiceOvers>"));
        Assert.Equal(7.5f, data.PromptVOs["IDLE"][0].m_PromptTime);
    }

    [Fact]
    public void MusicSettingSurvivesANewSaveManagerReadingThePlayerPrefsFile()
    {
        SaveManager.Instance.IsMusicOn = false;

        PlayerPrefs.ReloadFromDisk();
        SaveManager.Instance.Clear();
        SaveManager.Instance.Load();
        SaveManager.Instance.LoadSettings();
        AudioManager.Instance.Initialize();

        Assert.True(AudioManager.Instance.IsMusicMuted);
        Assert.False(AudioManager.Instance.IsSFXMuted);
    }

    [Fact]
    public void LocalisedStringComesBackInTheSavedLanguage()
    {
        LocalizationManager.Instance.Language = "fr";

        PlayerPrefs.ReloadFromDisk();
        SaveManager.Instance.Clear();
        LocalizationManager.Instance.Clear();
        LocalizationManager.Instance.UseCustomLocale = true;
        LocalizationManager.Instance.InitWithSavedLanguage();

        Assert.Equal("fr", LocalizationManager.Instance.Language);
        Assert.Equal("Ta photo a été enregistrée !", LocalizationManager.Instance.GetLocalizedString("PHOTO_CONFIRMATION_TITLE"));
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void QueuedVOWaitsForTheCurrentOneAndAForcedVOInterruptsIt()
    {
        SetVOLength("FIRST", 1f);
        SetVOLength("QUEUED", 1f);
        List<string> ended = new List<string>();

        VOController.Instance.PlayVO(new VOController.sVOInfo("FIRST", false, false), () => ended.Add("FIRST"));
        VOController.Instance.PlayVO(new VOController.sVOInfo("QUEUED", false, false), () => ended.Add("QUEUED"), queue: true);
        VOController.Instance.PlayVO(new VOController.sVOInfo("SKIPPED", false, false), () => ended.Add("SKIPPED"));
        Assert.Equal(new[] { "SKIPPED" }, ended);

        EngineHost.RunSeconds(1.1f);
        Assert.Equal(new[] { "SKIPPED", "FIRST" }, ended);

        VOController.Instance.PlayVO(new VOController.sVOInfo("FORCED", false, true), () => ended.Add("FORCED"));
        Assert.Equal(new[] { "SKIPPED", "FIRST", "QUEUED" }, ended);

        EngineHost.RunSeconds(1.1f);
        Assert.Equal(new[] { "SKIPPED", "FIRST", "QUEUED", "FORCED" }, ended);
        AssertNoEngineExceptions();
    }

    [Fact]
    public void EncryptedKeyIsNotStoredInClearAndReadsBack()
    {
        SaveManager.Instance.AddEncryptedKey("GameLoopsCompleted");
        SaveManager.Instance.Save("GameLoopsCompleted", 2);

        string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
        Assert.DoesNotContain("GameLoopsCompleted", file);
        Assert.DoesNotContain("\"2\"", file);

        PlayerPrefs.ReloadFromDisk();
        SaveManager.Instance.Clear();
        Assert.Equal(0, SaveManager.Instance.Load("GameLoopsCompleted", 0));
        SaveManager.Instance.AddEncryptedKey("GameLoopsCompleted");
        Assert.Equal(2, SaveManager.Instance.Load("GameLoopsCompleted", 0));
    }

    [Fact]
    public void MinigameFirstLaunchIsSavedPerMinigame()
    {
        SaveManager.Instance.MinigameFirstLaunch[GameEnums.eMinigames.SURFING] = false;

        PlayerPrefs.ReloadFromDisk();
        SaveManager.Instance.Clear();
        SaveManager.Instance.LoadFTUXSaveData();

        Assert.False(SaveManager.Instance.MinigameFirstLaunch[GameEnums.eMinigames.SURFING]);
        Assert.True(SaveManager.Instance.MinigameFirstLaunch[GameEnums.eMinigames.HERO]);
    }
}

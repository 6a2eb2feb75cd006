using System;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// View where the player picks the theme to play before going to the dress up.
/// </summary>
public class ThemeSelectionView : View 
{
    #region Data Members

    private const string LAST_CHARACTER_BOUGHT_KEY = "LastCharacterBought";
    /// <summary>
    /// The same orthographic size is used for zooming out on open and for both closing transitions.
    /// </summary>
    private const float ZOOM_ORTHOGRAPHIC_SIZE = 575f;
    private const float TRANSITION_TIME = 1f;

    [SerializeField] protected List<LockableTheme> m_LockableThemes = new List<LockableTheme>();

    [SerializeField] protected GameObject m_TransitionParticleSystem;
    [SerializeField] protected ParticleSystem m_IdleParticleSystem;

    [SerializeField] protected SpringUIPanel m_HomeButtonUIPanel;

    [SerializeField] protected AudioClip m_ActivitySelectedSFX;

    private List<AlriLix> m_ThemeButtonsToFade = new List<AlriLix>();
    private List<Material> m_ParticleMaterialsToFade = new List<Material>();
    private bool m_GoingToDressUp = false;
    #endregion Data Members

    #region Abstract and Virtual Methods


    /// <summary>
    /// Called when this View is Awake. Use to initialize variables.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Initialize Lock Themes to proper order (free themes first) and set the visuals
        List<GameEnums.eMinigames> orderedMinigames = new List<GameEnums.eMinigames>();
        // Insert(0) puts free entries in reverse enum order ahead of the paid ones. For enum A,
        // B(free), C, D(free), the order is D, B, A, C.
        foreach (GameEnums.eMinigames key in Enum.GetValues(typeof(GameEnums.eMinigames)))
        {
            // if the item is free, put it first
            PackDefinitionData packData = PackDefinition.Instance.GetPackForItem(key.ToString().EnumToAssetName());
            if (PackDefinition.Instance.IsPackFree(packData.ToString()))
            {
                orderedMinigames.Insert(0, key);
            }
            else
            {
                orderedMinigames.Add(key);
            }
        }

        // There must be no more lockable themes than enum values, or orderedMinigames[i] throws.
        for (int i = 0; i < m_LockableThemes.Count; i++)
        {
            m_LockableThemes[i].MinigameType = orderedMinigames[i];
            m_LockableThemes[i].RefreshVisuals();
        }
    }

    /// <summary>
    /// Received notification messages from observed subjects.
    /// </summary>
    /// <param name="subject"></param>
    /// <param name="args"></param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // The && short-circuit means args is unboxed only for ThemeSelectionButton subjects. A
        // non-int args value throws there.
        if (subject is ThemeSelectionButton && (int)args == (int)ButtonComponent.ButtonState.ButtonFire)
        {
            AudioManager.Instance.PlaySFX(m_ActivitySelectedSFX);
            GameEnums.eMinigames minigame = (subject as ThemeSelectionButton).MinigameType;

            // Play VO before preparation to go to chosen mini game Dress Up
            PlayThemeSelectedVO(minigame);
            AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu3", true);

            DressUpFlowManager dressUpManager = SingletonComponent<DressUpFlowManager>.Instance;
            dressUpManager.MiniGameType = minigame;
            // StartClosingSequence reads this flag to choose the move-to-centre path, so it is set
            // before the flow action.
            m_GoingToDressUp = true;
            dressUpManager.InitializePuppet();
            // The puppet is initialised now but kept hidden during the transition.
            dressUpManager.SetCurrentPuppetActive(false);
            FlowManager.Instance.TriggerAction(GameConstants.FLOW_GO_TO_CUSTOMIZATION);
            Telemetry.Minigame_Select(minigame.ToString().EnumToAssetName());
            if (GenericFunctions.IsPaidUser())
            {
                Telemetry.Minigame_Select_Paid(minigame.ToString().EnumToAssetName());
            }
            else
            {
                Telemetry.Minigame_Select_Trial(minigame.ToString().EnumToAssetName());
            }
        }
    }

    /// <summary>
    /// Method that handles the opening sequence of the view. 
    /// </summary>
    protected override void StartOpeningSequence()
    {
        // A duration of 0 makes the zoom immediate, before the opening transition starts.
        SingletonComponent<ZoomManager>.Instance.ZoomOut(ZoomManager.DEFAULT_CAMERA_POSITION, ZOOM_ORTHOGRAPHIC_SIZE, 0f);
        SingletonComponent<TransitionManager>.Instance.StartOpeningTransition(GameConstants.PERCENTAGE_BEFORE_TRANSITION_TIME, TRANSITION_TIME, OpeningSequenceComplete);
    }

    /// <summary>
    /// Called when the Transition in is complete.
    /// </summary>
    protected virtual void OpeningSequenceComplete()
    {
        m_IdleParticleSystem.Play();
        m_HomeButtonUIPanel.Show(true, true);
        // Base opening runs only after the transition has finished.
        base.StartOpeningSequence();
    }

    /// <summary>
    /// Called when we have to close the View.
    /// </summary>
    protected override void StartClosingSequence()
    {
        m_HomeButtonUIPanel.Hide(true);
        m_IdleParticleSystem.Stop();
        
        // Only a theme pick animates the chosen theme. Other closes go straight to the transition.
        if (m_GoingToDressUp)
        {
            // The selected theme is removed from m_LockableThemes here, so the fades below skip
            // its sprites and trail particles.
            MoveSelectedThemeToCenter();
            FadeTrailParticles();
            FadeThemeButtons();
        }
        else
        {
            SingletonComponent<TransitionManager>.Instance.StartClosingTransition(GameConstants.SMALL_BUTTON_TRANSITION_TIME, TRANSITION_TIME, ZOOM_ORTHOGRAPHIC_SIZE, ZoomManager.DEFAULT_CAMERA_POSITION, base.StartClosingSequence);
        }
    }

    /// <summary>
    /// Called when this Scene is loaded.
    /// </summary>
    /// <param name="parameters">Generic Parameters passed to the Scene as it's being loaded.</param>
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);
        AudioManager.Instance.PlayMainMenuMusic("SDD_M_MainMenu2", true);
    }

    /// <summary>
    /// Called when this View is loaded and finished the Opening Sequence. Meaning the View is fully open.
    /// </summary>
    protected override void OnViewOpened()
    {
        base.OnViewOpened();
        PlayVOs();
    }

    /// <summary>
    /// Called when the change to our View changed from being unfocused to focused.
    /// </summary>
    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        foreach (LockableTheme theme in m_LockableThemes)
        {
            if (theme != null)
            {
                theme.RefreshVisuals();
            }
        }
    }
    #endregion Abstract and Virtual Methods

    #region Private Methods

    /// <summary>
    /// Plays the proper VO depending on if the player has new themes, or if this is the default first time going to this View
    /// </summary>
    private void PlayVOs()
    {
        // A non-empty value is cleared after its VO, so the unlock announcement plays once.
        if (SaveManager.Instance.LastCharacterBought != string.Empty)
        {
            // If we know that we bought all the themes, override and tell the player that. Otherwise, announce the theme they just unlocked.
            PlayNewThemeUnlockedIntroFTUXVO(SaveManager.Instance.LastCharacterBought);
            SaveManager.Instance.LastCharacterBought = string.Empty;
        }
        else if (SaveManager.Instance.AllUbersUnlockedFTUX || SaveManager.Instance.AllGenericUnlockedFTUX)
        {
            // The special-unlock flag wins when both are set. Each flag is cleared after its VO,
            // so the other one plays on a later visit.
            PlayThemeSelectionGiftsUnlockedFTUXVO(SaveManager.Instance.AllUbersUnlockedFTUX);
        }
        else
        {
            PlayThemeSelectionIntroVO();
        }
    }

    /// <summary>
    /// Plays VO confirming the theme the player selected
    /// </summary>
    private void PlayThemeSelectedVO(GameEnums.eMinigames minigame)
    {
        // The lookup throws when the minigame has no entry in MINIGAMES_TO_VOMINIGAMENAME.
        string minigameName = GameConstants.MINIGAMES_TO_VOMINIGAMENAME[minigame].ToString();
        string voType = string.Format("THEME_SELECT_CONFIRM_{0}", minigameName);
        VOController.sVOInfo voInfo = new VOController.sVOInfo(voType, false, true);
        VOController.Instance.PlayVO(voInfo);
    }

    private void PlayThemeSelectionIntroVO()
    {
        VOController.Instance.PlayVO(VOData.THEME_SELECT_FTUX);
    }

    private void PlayNewThemeUnlockedIntroFTUXVO(string characterBought)
    {
        if (characterBought == GameEnums.eVOCharacterNames.UNLOCK_ALL.ToString())
        {
            VOController.Instance.PlayVO(VOData.THEME_SELECT_ALL_THEMES_FTUX);
        }
        else
        {
            VOController.Instance.PlayRandomVO(VOData.THEME_SELECT_NEW_THEME_FTUX);
        }
    }

    private void PlayThemeSelectionGiftsUnlockedFTUXVO(bool allSpecialUnlocked)
    {
        if (allSpecialUnlocked)
        {
            VOController.Instance.PlayVO(VOData.THEME_SELECT_ALL_SPECIAL_UNLOCKED_FTUX);
            SaveManager.Instance.AllUbersUnlockedFTUX = false;
        }
        else
        {
            VOController.Instance.PlayVO(VOData.THEME_SELECT_ALL_NORMAL_UNLOCKED_FTUX);
            SaveManager.Instance.AllGenericUnlockedFTUX = false;
        }
    }

    private void FadeThemeButtons()
    {
        for(int i=0; i<m_LockableThemes.Count; i++)
        {   
            // Sprites come from the theme's parent, so sibling objects fade too. The list is
            // appended to and never cleared.
            AlriLix[] spritesToFade = m_LockableThemes[i].transform.parent.gameObject.GetComponentsInChildren<AlriLix>();
            m_ThemeButtonsToFade.AddRange(spritesToFade);
        }

        // iTween calls OnFadeItweenUpdate by name with alpha going 1 to 0. Renaming that method
        // silently stops the fade.
        Hashtable args = iTween.Hash("from", 1, "to", 0, "time", TRANSITION_TIME, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeItweenUpdate", "onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, args);
    }

    private void FadeTrailParticles()
    {
        ParticleSystem aParticleSystem = null;
        for (int i = 0; i < m_LockableThemes.Count; i++)
        {
            aParticleSystem = m_LockableThemes[i].GetComponentInChildren<ParticleSystem>();
            if (aParticleSystem != null)
            {
                aParticleSystem.Stop();

                // Renderer.material gives a per-renderer instance, so the fade does not touch the
                // shared material asset.
                m_ParticleMaterialsToFade.Add(aParticleSystem.GetComponent<Renderer>().material);
            }
        }

        // Both fades and the move share TRANSITION_TIME, so they finish together.
        Hashtable args = iTween.Hash("from", 1, "to", 0, "time", TRANSITION_TIME, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeParticleUpdate", "onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, args);
    }

    private void MoveSelectedThemeToCenter()
    {
        // Move selected object to the center
        LockableTheme themeToMove = m_LockableThemes.Find(x => x.MinigameType == SingletonComponent<DressUpFlowManager>.Instance.MiniGameType);
        m_LockableThemes.Remove(themeToMove);
        Vector3 to = Vector3.zero;
        // Only x and y move to the origin. The theme keeps its depth.
        to.z = themeToMove.transform.position.z;
        
        // The oncomplete string must match OnMoveToCenterCompelte exactly, spelling included.
        Hashtable args = iTween.Hash("position", to, "time", TRANSITION_TIME, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnMoveToCenterCompelte", "oncompletetarget", gameObject);
        iTween.MoveTo(themeToMove.transform.parent.gameObject, args);
    }

    private void OnFadeItweenUpdate(float alpha)
    {
        foreach (AlriLix sprite in m_ThemeButtonsToFade)
        {
            sprite.Alpha = alpha;
        }
    }

    private void OnFadeParticleUpdate(float alpha)
    {
        Color curentColor;
        for (int i = 0; i < m_ParticleMaterialsToFade.Count; i++)
        {
            curentColor = m_ParticleMaterialsToFade[i].color;
            curentColor.a = alpha;
            m_ParticleMaterialsToFade[i].color = curentColor;
        }
    }

    private void OnMoveToCenterCompelte()
    {
        m_TransitionParticleSystem.SetActive(true);
        // The closing transition starts only after the move ends, and it finishes by calling
        // base.StartClosingSequence.
        SingletonComponent<TransitionManager>.Instance.StartClosingTransition(GameConstants.LARGE_BUTTON_TRANSITION_OPEN, TRANSITION_TIME, ZOOM_ORTHOGRAPHIC_SIZE, ZoomManager.DEFAULT_CAMERA_POSITION, base.StartClosingSequence);
    }
    #endregion Private Methods
}

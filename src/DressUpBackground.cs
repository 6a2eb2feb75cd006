/*
 * Drives a dress-up backdrop: it loads a minigame-specific background prefab as a child and can
 * hide a spotlight layer. It opens curtains by playing every curtain animation while a timer runs.
 * Start sizes that timer to the longest curtain clip, and its completion is reported through a
 * one-shot callback. OpenCurtains depends on that timer, so it must be called after Start.
 */
using UnityEngine;
using TelraTia.Extensions;

public class DressUpBackground : MonoBehaviour 
{
    #region Constants

    private const string MINIGAME_BG_LOCATION = "Prefabs/GameScene/DressUp/Backgrounds/{0}";

    #endregion Constants

    #region Delegates

    public System.Action m_CurtainAnimationDone;

    #endregion Delegates

    #region Inspector variables

    [SerializeField]
    protected Animation[] m_CurtainsAnimations;

    [SerializeField]
    protected GameObject m_SpolightBG;

    [SerializeField]
    protected AudioClip m_CurtainsSFX;

    #endregion Inspector variables

    #region Member variables

    private Timer m_CurtainTimer;

    #endregion Member variables

    #region Initializers
    // Use this for initialization
    void Start () 
    {
        // Starting at float.MinValue lets the first clip's length win; if every entry is null, the
        // timer keeps that value.
        float curtainTime = float.MinValue;
        foreach (var curtainAnimation in m_CurtainsAnimations)
        {
            if(curtainAnimation != null)
            {
                // Each Animation's default clip name selects the state whose length is compared.
                string state = curtainAnimation.clip.name;
                if(curtainTime < curtainAnimation[state].length)
                {
                    curtainTime = (curtainAnimation[state].length);
                }                
            }
        }

        m_CurtainTimer = new Timer(curtainTime);
        m_CurtainTimer.IsHandlingPauseManager = true;
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added does nothing, so this works whether or not the
        // curtains were opened.
        m_CurtainTimer.m_OnDone -= CurtainTimerDone;
    }

    private void Update()
    {
        if(m_CurtainTimer != null)
        {
            m_CurtainTimer.Update();
        }
    }
    #endregion Initializers

    #region Public members

    public void SetMiniGameBackground(GameEnums.eMinigames miniGameType)
    {
        // The path is the constant with the minigame's asset name filled in. The as cast yields
        // null when the object is not a GameObject, which the check below handles.
        GameObject instance = Instantiate(Resources.Load(string.Format(MINIGAME_BG_LOCATION, miniGameType.ToString().EnumToAssetName()))) as GameObject;
    
        if (instance != null)
        {
            instance.transform.parent = transform;
            instance.transform.localPosition = Vector3.zero;
        }    
    }

    public void HideSpotlightBG()
    {
        m_SpolightBG.SetActive(false);
    }

    public void OpenCurtains(System.Action callback)
    {
        m_CurtainAnimationDone = callback;
        // CurtainTimerDone removes this subscription, so each call adds exactly one handler for
        // its own run.
        m_CurtainTimer.m_OnDone += CurtainTimerDone;
        m_CurtainTimer.Start();
        foreach(var curtainAnimation in m_CurtainsAnimations)
        {
            if(curtainAnimation != null)
            {
                curtainAnimation.Play();
            }
        }
        AudioManager.Instance.PlaySFX(m_CurtainsSFX);
    }

    #endregion Public members

    #region Private members

    private void CurtainTimerDone()
    {
        m_CurtainTimer.m_OnDone -= CurtainTimerDone;
        // The stored callback runs once and is then cleared, so a later timer completion without a
        // new OpenCurtains call invokes nothing.
        if(m_CurtainAnimationDone != null)
        {
            m_CurtainAnimationDone();
            m_CurtainAnimationDone = null;
        }
    }

    #endregion Private members
}

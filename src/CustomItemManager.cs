/*
 * Drives a wheel that switches between a colour list and a pattern list on one circular scroll
 * controller, and reports the chosen colour ramp or pattern texture through delegates. Awake
 * collects both sets of items and registers their buttons. Snaps, scroll selections and item taps
 * then become ChangeColor or ChangePattern calls. A click on the pattern or colour button runs a
 * fixed chain: the wheel panel hides, SetProperScrollData swaps the list and scrolls to an item,
 * and the panel shows again. m_IsChangingScrollData blocks selection callbacks for that whole
 * chain.
 */
using System;
using UnityEngine;
using TelraTia.Extensions;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages items.
/// </summary>
public class CustomItemManager : ItemManager
{
    #region Data Members

    // Constants
    private const float                 PULSE_TIMER = 5f;

    /// <summary>
    /// Hosts subscribe to these to receive the chosen colour ramp, the chosen pattern and the end
    /// of the pattern-button hint.
    /// </summary>
    public      OnColorChanged          m_OnColorChanged;
    public      OnPatternChanged        m_OnPatternChanged;
    public      OnPatternButtonHintDone m_OnPatternButtonHintDone;

    [SerializeField] protected CircularScrollItemController m_CircularScrollItemController;

    [SerializeField] protected bool         m_AutoScrollOnTrayOpened; 

    [SerializeField] protected ScrollData   m_PatternScrollData;
    [SerializeField] protected ScrollData   m_ColorScrollData;
    
    [SerializeField] protected UIButton     m_PatternButton;
    [SerializeField] protected UIButton     m_ColorButton;

    [SerializeField] protected UIPanel      m_WheelUIPanel;

    /// <summary>
    /// Played in turn on every colour or pattern change, with m_ColorWheelTickCount as the cursor.
    /// </summary>
    [SerializeField] protected AudioClip[]  m_ColorWheelTickSFX;

    [SerializeField] protected StarAnimationParticleSystem m_HintParticleSystem;

    private int m_ColorWheelTickCount;
    /// <summary>
    /// Starts true, so the first click on the colour button is the first real mode change.
    /// </summary>
    private bool m_IsPatternToggled = true;
    /// <summary>
    /// Random colour id picked by SetDefaultColorRamp and reused by SpinTray as its scroll target.
    /// </summary>
    private string m_DefaultId;

    // Need reference to coroutine in case the view is closed before we stop it
    private TelraTia.Extensions.StoppableCoroutine m_TrayItemTapCoroutine;

    // When changing states or tray, there is a window to accidentaly enable 2 pattern or color buttons which could trigger the scroll data to change twice.
    private bool m_IsChangingScrollData;

    // Check if pattern button is shown so we don't recall the hint during opening sequence.
    private bool m_IsPatternButtonShown;
    
    private ColorScrollDataItem m_CurrentColorItemSelected;
    private PatternScrollDataItem m_CurrentPatternItemSelected;

    /// <summary>
    /// Filled once in Awake from the children of each ScrollData object.
    /// </summary>
    private PatternScrollDataItem[] m_PatternScrollDataItems;
    private ColorScrollDataItem[] m_ColorScrollDataItems;
    /// <summary>
    /// Holds every pattern except the one with id "None", so a random auto-scroll never lands on
    /// the empty pattern.
    /// </summary>
    private List<PatternScrollDataItem> m_AvailablePatternsToAutoScroll = new List<PatternScrollDataItem>();

    private Timer m_PatternPulsingTimer;
    #endregion Data Members

    #region Unity Methods

    protected override void Awake()
    {
        // base.Awake runs first, before any of this class's lists are filled.
        base.Awake();

        m_ColorScrollDataItems = m_ColorScrollData.GetComponentsInChildren<ColorScrollDataItem>();
        RegisterScrollDataItemButtons(m_ColorScrollDataItems);

        m_PatternScrollDataItems = m_PatternScrollData.GetComponentsInChildren<PatternScrollDataItem>();
        // The list is copied and then filtered, so m_PatternScrollDataItems itself keeps the
        // "None" item.
        m_AvailablePatternsToAutoScroll.AddRange(m_PatternScrollDataItems);
        m_AvailablePatternsToAutoScroll.RemoveAll(x => x.ItemId == "None");
        RegisterScrollDataItemButtons(m_PatternScrollDataItems);

        // The timer only advances through the manual Update call below. After PULSE_TIMER (5)
        // seconds it stops the hint on its own.
        m_PatternPulsingTimer = new Timer(PULSE_TIMER);
        m_PatternPulsingTimer.m_OnDone += StopPatternButtonHint;

        // The buttons need to listen to clicks
        if (m_PatternButton != null)
            m_PatternButton.ButtonFiredResponse += OnPatternButtonClicked;

        if (m_ColorButton != null)
            m_ColorButton.ButtonFiredResponse += OnColorButtonClicked;
    }

    private void Update()
    {
        if (m_PatternPulsingTimer != null)
        {
            m_PatternPulsingTimer.Update();
        }
    }
    
     /// <summary>
    /// Destroy the Item Manager component.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Buttons are unregistered only while the controller and its initial scroll data still
        // exist.
        if (m_CircularScrollItemController != null && m_CircularScrollItemController.m_InitialScrollData != null)
        {
            if (m_ColorScrollDataItems != null)
                UnregisterScrollDataItemButtons(m_ColorScrollDataItems);
            if (m_PatternScrollDataItems != null)
                UnregisterScrollDataItemButtons(m_PatternScrollDataItems);
        }

        if (m_PatternButton != null)
                m_PatternButton.ButtonFiredResponse -= OnPatternButtonClicked;

        if (m_ColorButton != null)
            m_ColorButton.ButtonFiredResponse -= OnColorButtonClicked;

        // Stop any coroutines running - this keeps error from appearing.
        if (m_TrayItemTapCoroutine != null)
        {
            // A pending ScrollTo coroutine would otherwise drive the controller after this object
            // is gone.
            m_TrayItemTapCoroutine.Stop();
            m_TrayItemTapCoroutine = null;
        }

        if (m_PatternPulsingTimer != null)
        {
            // Removes the handler added in Awake, so the timer no longer calls back into a
            // destroyed manager.
            m_PatternPulsingTimer.m_OnDone -= StopPatternButtonHint;
        }
    }
    #endregion Unity Methods

    #region Virtual Methods

    public virtual void SpinTray()
    {
        m_CircularScrollItemController.ScrollTo(m_CircularScrollItemController.ScrollVelocity, m_DefaultId, false);
    }

    #endregion Virtual Methods

    #region Public Methods

    public void SetDefaultColorRamp()
    {
        // Works on a copy of the component list, so the removal below leaves the controller's own
        // list untouched. Example: items A, B, C with last default B leaves A and C. A choice of C
        // is then stored as the new last default, so with two or more items no two calls in a row
        // pick the same colour.
        List<ScrollDataItem> remainingChoices = new List<ScrollDataItem>(m_CircularScrollItemController.m_InitialScrollData.ComponentList);
        remainingChoices.RemoveAll(x => x.ItemId == SingletonComponent<DressUpFlowManager>.Instance.m_LastDefaultColorWheelColor);

        // Random.Range with int arguments excludes the upper bound, so the index stays within
        // remainingChoices.
        int randomIndex =  UnityEngine.Random.Range(0, remainingChoices.Count);
        m_DefaultId = remainingChoices[randomIndex].ItemId;
        SingletonComponent<DressUpFlowManager>.Instance.m_LastDefaultColorWheelColor = m_DefaultId;

        // Snaps the wheel to the new item and applies its ramp at once, without waiting for a snap
        // callback.
        m_CircularScrollItemController.SnapToItem(m_CircularScrollItemController.m_InitialScrollData.GetIndex(m_DefaultId));
        m_OnColorChanged((m_CircularScrollItemController.m_InitialScrollData.GetScrollDataItemItemByItemId(m_DefaultId) as ColorScrollDataItem).ColorRamp);
    }

    /// <summary>
    /// Hints the pattern button in the color wheel and starts the pulsing timer.
    /// </summary>
    public void PlayPatternButtonHint()
    {
        // Shows the pattern button if we haven't done so.
        if (!m_IsPatternButtonShown)
        {
            // The flag is set first, so the hint, voice line, timer and particles play only once
            // for the life of this component.
            m_IsPatternButtonShown = true;
            PlayPatternButtonVO();
            // The "PatternId" key pairs with the StopHint call in StopPatternButtonHint.
            // PlayPatternButtonParticleSystem is also handed to the hint manager as a callback.
            SingletonComponent<HintManager>.Instance.StartPulseHint(m_PatternButton.gameObject, 0f, "PatternId", null, PlayPatternButtonParticleSystem);
            m_PatternPulsingTimer.Start();
            PlayPatternButtonParticleSystem();
        }        
    }
    #endregion Public Methods

    #region Private Methods
    protected override void OnItemSnap(ScrollDataItem dataItem)
    {
        base.OnItemSnap(dataItem);

        // PatternScrollDataItem derives from ColorScrollDataItem, so it has to be tested first.
        // Otherwise every pattern would be handled as a colour.
        if(dataItem is PatternScrollDataItem && !m_IsChangingScrollData)
        {   
            ChangePattern(dataItem);
        }
        else if(dataItem is ColorScrollDataItem && !m_IsChangingScrollData)
        {   
            ChangeColor(dataItem);
        }
    }

    protected override void OnScrollSelectItem(ScrollDataItem dataItem)
    {
        base.OnScrollSelectItem(dataItem);
        // Same dispatch as OnItemSnap. Pattern is tested before colour for the same inheritance
        // reason.
        if (dataItem is PatternScrollDataItem && !m_IsChangingScrollData)
        {
            ChangePattern(dataItem);
        }
        else if (dataItem is ColorScrollDataItem && !m_IsChangingScrollData)
        {
            ChangeColor(dataItem);
        }
    }
    protected override void OnButtonFire(UIButton button)
    {
        if (button is ColorScrollDataButton)
        {
            // Pattern items carry ColorScrollDataButton too, so this branch handles taps on both
            // wheels. The coroutine is kept so OnDestroy can stop it.
            m_TrayItemTapCoroutine = this.StartStoppableCoroutine(ScrollTo((button as ColorScrollDataButton).m_ItemId), true);
        }
    }

    /// <summary>
    /// Registers the scroll data item buttons with the Item Manager object.
    /// </summary>
    private void RegisterScrollDataItemButtons(ScrollDataItem[] scrollDataItem)
    {
        foreach (ScrollDataItem item in scrollDataItem)
        {
            // Each displayed item must carry a ColorScrollDataButton. It gets the item's id so
            // that a later tap can scroll to that item.
            ColorScrollDataButton button = item.m_ToBeDisplayed.GetComponent<ColorScrollDataButton>();
            button.m_ItemId = item.ItemId;
            button.RegisterObserver(this);
        }
    }

    /// <summary>
    /// Unregister all the scroll data item's  buttons with the Item Manager object.
    /// </summary>
    private void UnregisterScrollDataItemButtons(ScrollDataItem[] scrollDataItem)
    {
        foreach (ScrollDataItem item in scrollDataItem)
        {
            UIButton button = item.m_ToBeDisplayed.GetComponent<UIButton>();
            button.UnregisterObserver(this);
        }
    }

    private void PlayColorWheelTickSFX()
    {
        // Cycles through the clips. With three clips the count runs 0, 1, 2, then wraps to 0.
        AudioManager.Instance.PlaySFX(m_ColorWheelTickSFX[m_ColorWheelTickCount]);
        m_ColorWheelTickCount++;

        if (m_ColorWheelTickCount >= m_ColorWheelTickSFX.Length)
            m_ColorWheelTickCount = 0; // Reset 
    }

    private void ChangeColor(ScrollDataItem dataItem)
    {
        // The tick plays on every change. The selection is recorded only when a listener is
        // attached.
        PlayColorWheelTickSFX();

        ColorScrollDataItem colorItem = dataItem as ColorScrollDataItem;
        if (m_OnColorChanged != null)
        {
            // SetProperScrollData later reads this to tint the patterns and to restore the colour
            // wheel position.
            m_CurrentColorItemSelected = colorItem;
            m_OnColorChanged(colorItem.ColorRamp);
        }
    }

    private void ChangePattern(ScrollDataItem dataItem)
    {
        PlayColorWheelTickSFX();

        PatternScrollDataItem patternItem = dataItem as PatternScrollDataItem;
        if (m_OnPatternChanged != null)
        {
            m_CurrentPatternItemSelected = patternItem;
            m_OnPatternChanged(patternItem.Pattern);
        }
    }

    private IEnumerator ScrollTo(string itemId)
    {
        // Waits one frame before scrolling the controller.
        yield return null;
        m_CircularScrollItemController.ScrollTo(m_CircularScrollItemController.ScrollVelocity, itemId, true, false);
    }

    private void OnPatternButtonClicked()
    {
        // Clicking the pattern button ends any running hint and raises m_OnPatternButtonHintDone.
        StopPatternButtonHint();
        m_IsPatternToggled = true;
        ChangeButtonState();
    }

    private void OnColorButtonClicked()
    {
        m_IsPatternToggled = false;
        ChangeButtonState();
    }

    private void ChangeButtonState()
    {
        // Raised before the hide starts. It is cleared only in OnShowUIPanelDone, so selections
        // made during the swap are ignored.
        m_IsChangingScrollData = true;

        if (m_WheelUIPanel != null)
        {
            m_WheelUIPanel.PanelAnimationComplete = OnUIPanelHideComplete;
            m_WheelUIPanel.Hide(true, true);
        }

        // The button for the mode just entered is hidden and the other one is shown. The shown
        // button keeps m_IsEnabled false until OnShowUIPanelDone, so it can't start a second swap
        // mid-transition.
        m_PatternButton.gameObject.SetActive(!m_IsPatternToggled);
        m_PatternButton.m_IsEnabled = m_IsPatternToggled;

        m_ColorButton.gameObject.SetActive(m_IsPatternToggled);
        m_ColorButton.m_IsEnabled = !m_IsPatternToggled;
    }

    private void SetProperScrollData()
    {
        if (m_IsPatternToggled)
        {
            // Every pattern item takes the current colour's ramp, so patterns preview in the
            // chosen colour.
            for (int i = 0; i < m_PatternScrollDataItems.Length; i++)
            {
                m_PatternScrollDataItems[i].ColorRamp = m_CurrentColorItemSelected.ColorRamp;
                m_PatternScrollDataItems[i].SetScrollDataItemShaderValues();
            }

            string itemId = string.Empty;
            // Returns to the pattern picked last time. With none picked yet it falls back to a
            // random pattern other than "None".
            if (m_CurrentPatternItemSelected != null)
            {
                itemId = m_CurrentPatternItemSelected.m_ItemId;
            }
            else
            {
                // PlayerSave does not save the pattern wheel selected object.
                // What we want to do is for the tray to autoscroll to another random object and apply the changes.
                int randomIndex = UnityEngine.Random.Range(0, m_AvailablePatternsToAutoScroll.Count);
                itemId = m_AvailablePatternsToAutoScroll[randomIndex].ItemId;
            }

            // The scroll data is swapped before ScrollTo, so the id is looked up in the pattern
            // list.
            m_CircularScrollItemController.ScrollData = m_PatternScrollData;
            m_CircularScrollItemController.ScrollTo(m_CircularScrollItemController.ScrollVelocity, itemId, true);
        }
        else
        {
            // With no colour chosen yet, the scroll target is an empty id.
            string itemId = string.Empty;
            if (m_CurrentColorItemSelected != null)
                itemId = m_CurrentColorItemSelected.m_ItemId;

            m_CircularScrollItemController.ScrollData = m_ColorScrollData;
            m_CircularScrollItemController.ScrollTo(m_CircularScrollItemController.ScrollVelocity, itemId, true);
        }
    }

    private void OnUIPanelHideComplete(bool isHidden)
    {
        // Only the hide step goes on. The callback is then reassigned, so the show step ends in
        // OnShowUIPanelDone and not here.
        if (isHidden)
        {
            SetProperScrollData();
            m_WheelUIPanel.PanelAnimationComplete = OnShowUIPanelDone;
            m_WheelUIPanel.Show(true, true);
        }
    }

    private void OnShowUIPanelDone(bool isHidden)
    {
        // These match the active state set in ChangeButtonState, so only the visible button
        // becomes clickable.
        m_PatternButton.m_IsEnabled = !m_IsPatternToggled;
        m_ColorButton.m_IsEnabled = m_IsPatternToggled;
        m_IsChangingScrollData = false;
    }

    private void PlayPatternButtonParticleSystem()
    {
        if (m_HintParticleSystem != null)
        {
            // Puts the particles on the pattern button, offset by -1 on z.
            m_HintParticleSystem.transform.position = m_PatternButton.transform.position + new Vector3(0f, 0f, -1f);
            m_HintParticleSystem.PlayParticleSystem();
        }
    }

    /// <summary>
    /// Stops the pattern button hint, notifies that the timer is done if it timed out and stop the pulsing timer.
    /// </summary>
    private void StopPatternButtonHint()
    {
        // Runs on timer expiry and on a pattern button click. It raises the hint-done delegate on
        // every call, even when no hint was started.
        m_PatternPulsingTimer.Stop();

        if(m_OnPatternButtonHintDone != null)
            m_OnPatternButtonHintDone();

        SingletonComponent<HintManager>.Instance.StopHint("PatternId");
        if (m_HintParticleSystem != null)
        {
            m_HintParticleSystem.StopParticleSystem();
        }
    }

    private void PlayPatternButtonVO()
    {
        VOController.Instance.PlayVO(VOData.DRESSUP_TAP_TEXTURE_ITEM);
    }
    #endregion Private Methods

    #region Callbacks

    public delegate void OnColorChanged(Texture2D colorRamp);
    public delegate void OnPatternChanged(Texture2D pattern);

    public delegate void OnPatternButtonHintDone();
    #endregion Callbacks
}

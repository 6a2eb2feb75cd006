using UnityEngine;

/// <summary>
/// A button pressed by touch. A touch that begins on its collider presses it (OnButtonDown); lifting the finger
/// releases it (OnButtonUp), then fires it (OnButtonFire) if the finger is still on the button, or cancels it
/// (OnButtonCancel) if it moved off; a cancelled touch cancels it. A disabled button is not pressed.
/// Each event is sent to the observers as a boxed ButtonComponent.ButtonState.
/// </summary>
public class UIButton : Subject, IButton, ITouchable
{
    /// <summary>Called when the button fires.</summary>
    public event UIButtonResponse ButtonFiredResponse;
    /// <summary>Called when the button is pressed.</summary>
    public event UIButtonResponse ButtonDownResponse;

    public bool m_IsEnabled = true;
    public string m_UIButtonID;

    [SerializeField] protected AlriLix m_Sprite;
    [SerializeField] protected string m_ButtonUpSpriteName;
    [SerializeField] protected string m_ButtonDownSpriteName;
    [SerializeField] protected AudioClip m_ButtonDownSFX;
    /// <summary>An icon that moves by m_IconObjectDownOffset while the button is down.</summary>
    [SerializeField] protected Transform m_IconObject;
    [SerializeField] protected Vector3 m_IconObjectDownOffset;

    protected Vector3 m_IconObjectInitialPosition;
    protected TouchableComponent m_TouchableComponent;

    //----------------------------------------------------------------------------------

    protected virtual void Awake()
    {
        if (m_IconObject != null)
        {
            m_IconObjectInitialPosition = m_IconObject.localPosition;
        }

        m_TouchableComponent = new TouchableComponent(this, true);
        m_TouchableComponent.RegisterTouchComponent(TouchHandler.Priority.Interface6);
        m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
    }

    protected virtual void Start()
    {
    }

    protected override void OnDestroy()
    {
        if (m_TouchableComponent != null)
        {
            m_TouchableComponent.UnregisterTouchComponent();
            m_TouchableComponent = null;
        }

        base.OnDestroy();
    }

    //----------------------------------------------------------------------------------

    /// <summary>Enables or disables the button; a disabled button shows its down sprite.</summary>
    public virtual void SetEnabled(bool isEnabled)
    {
        m_IsEnabled = isEnabled;
        SwitchSprite(isEnabled ? m_ButtonUpSpriteName : m_ButtonDownSpriteName);
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SwitchSprite(string spriteName)
    {
        if (m_Sprite != null && !string.IsNullOrEmpty(spriteName))
        {
            m_Sprite.SwitchSprite(spriteName);
        }
    }

    public bool IsDown(ISubject subject, object args)
    {
        return IsState(subject, args, ButtonComponent.ButtonState.ButtonDown);
    }

    public bool IsUp(ISubject subject, object args)
    {
        return IsState(subject, args, ButtonComponent.ButtonState.ButtonUp);
    }

    public bool IsFired(ISubject subject, object args)
    {
        return IsState(subject, args, ButtonComponent.ButtonState.ButtonFire);
    }

    public bool IsCanceled(ISubject subject, object args)
    {
        return IsState(subject, args, ButtonComponent.ButtonState.ButtonCancel);
    }

    //----------------------------------------------------------------------------------

    /// <summary>Presses the button: down sprite, icon offset, SFX, observers and ButtonDownResponse. False if it is disabled.</summary>
    public virtual bool OnButtonDown()
    {
        if (!m_IsEnabled)
        {
            return false;
        }

        ShowDown(true);

        if (m_ButtonDownSFX != null)
        {
            AudioManager.Instance.PlaySFX(m_ButtonDownSFX);
        }

        NotifyObservers(ButtonComponent.ButtonState.ButtonDown);

        if (ButtonDownResponse != null)
        {
            ButtonDownResponse();
        }

        return true;
    }

    public virtual void OnButtonUp()
    {
        ShowDown(false);
        NotifyObservers(ButtonComponent.ButtonState.ButtonUp);
    }

    public virtual void OnButtonFire()
    {
        NotifyObservers(ButtonComponent.ButtonState.ButtonFire);

        if (ButtonFiredResponse != null)
        {
            ButtonFiredResponse();
        }
    }

    public virtual void OnButtonCancel()
    {
        ShowDown(false);
        NotifyObservers(ButtonComponent.ButtonState.ButtonCancel);
    }

    //----------------------------------------------------------------------------------

    bool ITouchable.OnTouchBegan(TouchEvent evt)
    {
        return OnButtonDown();
    }

    void ITouchable.OnTouchMoved(TouchEvent evt)
    {
    }

    /// <summary>Release of a press the button took: up, then fire on the button or cancel off it (even if the press disabled it, as the jump button does). A press the system cancelled only cancels.</summary>
    void ITouchable.OnTouchEnded(TouchEvent evt)
    {
        if (m_TouchableComponent == null)
        {
            return;
        }
        if (m_TouchableComponent.m_TouchComponentState == TouchableComponent.TouchableComponentState.TouchCancel)
        {
            OnButtonCancel();
            return;
        }
        OnButtonUp();

        if (m_TouchableComponent.getTouchHandler().Hits(evt.position))
        {
            OnButtonFire();
        }
        else
        {
            OnButtonCancel();
        }
    }

    private void ShowDown(bool isDown)
    {
        SwitchSprite(isDown ? m_ButtonDownSpriteName : m_ButtonUpSpriteName);

        if (m_IconObject != null)
        {
            m_IconObject.localPosition = isDown ? m_IconObjectInitialPosition + m_IconObjectDownOffset : m_IconObjectInitialPosition;
        }
    }

    private bool IsState(ISubject subject, object args, ButtonComponent.ButtonState state)
    {
        return subject == (ISubject)this && args is ButtonComponent.ButtonState && (ButtonComponent.ButtonState)args == state;
    }
}

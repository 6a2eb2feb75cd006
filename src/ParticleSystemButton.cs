/*
 * Adds a star particle effect to an action button. The stars play while the button is held down
 * and stop when it fires or is cancelled. The flow manager's back-button event also fires the
 * button.
 */
using UnityEngine;

public class ParticleSystemButton : ActionUIButton
{
    [SerializeField]
    protected StarAnimationParticleSystem m_StarAnimation;

    protected void Start()
    {
        base.Start();

        // The handler is removed in OnDestroy, so a destroyed button is not fired by a later back
        // press.
        FlowManager.Instance.OnBackButtonPressed += this.OnButtonFire;
    }

    protected void OnDestroy()
    {
        FlowManager.Instance.OnBackButtonPressed -= this.OnButtonFire;

        base.OnDestroy();
    }

    public override bool OnButtonDown()
    {
        m_StarAnimation.PlayParticleSystem(null);
        return base.OnButtonDown();
    }

    public override void OnButtonFire()
    {
        m_StarAnimation.StopParticleSystem(null);
        base.OnButtonFire();
    }

    public override void OnButtonCancel()
    {
        m_StarAnimation.StopParticleSystem(null);
        base.OnButtonCancel();
    }

}

/*
 * A particle button that also unloads the puppet through DressUpFlowManager after the base fire
 * behaviour runs.
 */
using UnityEngine;

public class HomeButton : ParticleSystemButton
{
    protected void Start()
    {
        base.Start();

    }

    protected void OnDestroy()
    {
        FlowManager.Instance.OnBackButtonPressed -= this.OnButtonFire;

        base.OnDestroy();
    }

    public override void OnButtonFire()
    {
        base.OnButtonFire();
        SingletonComponent<DressUpFlowManager>.Instance.UnloadPuppet();
    }
}

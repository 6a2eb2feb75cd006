/*
 * Search-count manager that, after the base setup, tints a dark overlay black with a configured
 * alpha, defaulting to 0.75.
 */
using UnityEngine;

public class SpookySearchCountManager : SearchCountManager {
    [SerializeField]
    protected Renderer m_DarkOverlay;
    public override void Init()
    {
        base.Init();

        Vector4 darkAmount = new Vector4(0f, 0f, 0f, ConfigurationManager.Instance.GetFloatValue("Spooky_OverlayAlpha", 0.75f));
        m_DarkOverlay.material.SetColor("_Color", darkAmount);
    }



}

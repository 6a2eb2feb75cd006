/*
 * Magnifying glass whose hint pulses a separate object and passes PunchCameraSize, which sets the
 * camera scale factor to 1.
 */
using UnityEngine;

public class SpookyMagnifyingGlass : MagnifyingGlass {
    [SerializeField]
    protected GameObject m_PulseHintObject;

    public override void PlayHint()
    {
        HintManager.Instance.StartPulseHint(m_PulseHintObject, -1f, HINT_ID, PunchCameraSize);
    }

    protected void PunchCameraSize()
    {
        SetCameraScaleFactor(1f);
    }
}

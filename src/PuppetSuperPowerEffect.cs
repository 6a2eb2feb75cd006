/*
 * Plays a particle effect only when AchievementManager reports a super power for the current
 * DressUpFlowManager minigame type, and stops it whenever asked.
 */
using UnityEngine;

public class PuppetSuperPowerEffect : MonoBehaviour
{
    //---------------------------------------------
    // Serialize Fields
    //---------------------------------------------
    [SerializeField]
    protected ParticleSystem m_ParticleSystem;

    public void StartEffect()
    {
        if (AchievementManager.Instance.HasSuperPower(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType))
        {
            m_ParticleSystem.Play();
        }
    }

    public void StopEffect()
    {
        m_ParticleSystem.Stop();
    }
}

/*
 * Base progress-bar panel. Init places the gift for the next incomplete achievement under the
 * reward anchor, once. Show and Hide drive the UIPanel on the same object. The reward particles
 * play with a sound only when a particle system is assigned.
 */
using UnityEngine;

public class ProgressionBar : MonoBehaviour 
{
	#region Variables

	[SerializeField] protected Transform m_RewardAnchor;
	[SerializeField] protected StarAnimationParticleSystem m_RewardParticleSystem = null;
    [SerializeField] protected AudioClip m_ParticleSFX;
	protected UIPanel m_Panel;
	
	/// <summary>
	/// The UIPanel is looked up on first access and then cached.
	/// </summary>
	protected UIPanel Panel	
	{ 
		get 
		{ 
			if ( m_Panel == null )
			{
				m_Panel = GetComponent<UIPanel>();
			}
			return m_Panel; 
		} 
	}

    protected bool m_IsInitialized;
	#endregion
	
	#region UIPanel Implementation
	
	public virtual void Init()
    {
        // The guard stops repeated Init calls from attaching another reward.
        if (!m_IsInitialized)
        {
            SetReward();

            m_IsInitialized = true;
        }
    }

	public void SetReward()
	{
		CustomAchievement lastAchievement = AchievementManager.Instance.FindNextIncompleteAchievement(SingletonComponent<DressUpFlowManager>.Instance.MiniGameType, SingletonComponent<DressUpFlowManager>.Instance.CharacterType);
		Transform reward = GenericFunctions.FetchProperGiftForMinigame(lastAchievement, SingletonComponent<DressUpFlowManager>.Instance.MiniGameType, true);
		// The reward is reparented and its local position zeroed so it sits exactly on the anchor.
		reward.parent = m_RewardAnchor;
		reward.localPosition = Vector3.zero;
	}
	
	public virtual void Show()
	{
		Panel.Show(true, true);
	}

	public virtual void Hide()
	{
		Panel.Hide(false, true);
	}

	public void PlayRewardParticleSystem()
	{
		if ( m_RewardParticleSystem != null )
		{
			m_RewardParticleSystem.PlayParticleSystem(null);
            AudioManager.Instance.PlaySFX(m_ParticleSFX);
		}
	}
	
	#endregion
}

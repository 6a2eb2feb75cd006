/*
 * Plays or stops a group of particle systems together and, once none of them is alive, calls a
 * one-shot callback with this object. Stopping and then destroying the game object is built on
 * that same path.
 */
using UnityEngine;

public class StarAnimationParticleSystem : MonoBehaviour
{
	
	[SerializeField]
	protected ParticleSystem[] m_ParticleSystems;
	
	public delegate void OnParticleSystemDone(StarAnimationParticleSystem item);

	private OnParticleSystemDone m_CallBack;
	
	private bool m_IsParticleSystemStarted = false;

	#region MonoBehaviour Methods
	void Update()
	{
		if ( m_IsParticleSystemStarted )
		{
			bool anySystemAlive = false;
			
			foreach ( ParticleSystem system in m_ParticleSystems)
			{
				// The flag ends true as soon as one system is alive, so the callback waits for the
				// last one; an empty array counts as none alive and fires the callback at once.
				anySystemAlive = system.IsAlive();
				
				if (system.IsAlive() )
				{
					break;
				}

			}
			
			if ( !anySystemAlive && m_CallBack != null )
			{
				m_CallBack(this);
				m_CallBack = null;
			}
		}
	}
		
	#endregion
		
	public void PlayParticleSystem( OnParticleSystemDone callback = null)
	{
		m_CallBack = callback;
		m_IsParticleSystemStarted = true;
		
		foreach ( ParticleSystem system in m_ParticleSystems )
		{
			system.Play();
		}
	}

	public void StopParticleSystem(OnParticleSystemDone callback = null)
	{
		m_CallBack = callback;
		m_IsParticleSystemStarted = true;
		
		foreach ( ParticleSystem system in m_ParticleSystems )
		{
			system.Stop();
		}
	}
	
	public void StopAndDestroyParticleSystem()
	{
		StopParticleSystem( new OnParticleSystemDone( DestroySystem ) );
	}
	
	
	private void DestroySystem(StarAnimationParticleSystem system)
	{
		GameObject.Destroy( system.gameObject );
	}
}

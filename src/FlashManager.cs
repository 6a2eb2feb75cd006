/*
 * Gives global access to a single Flash. The Flash is loaded from a Resources prefab the first
 * time a fade is requested and kept as a child of this manager. The depth methods use that
 * instance directly, so FadeIn or FadeOut must be called first.
 */
using UnityEngine;

public class FlashManager : SingletonComponent<FlashManager>
{        
	private const string FLASH_PREFAB_PATH = "Prefabs/Flash";

	private static readonly Vector3 FLASH_POSITION = new Vector3(0.0f, 0.0f, -400.0f);
	
	public const float FADE_TIME = 0.6f;
	
	private Flash m_Flash;
	
	public void FadeIn(float fadeTime = FlashManager.FADE_TIME, Flash.OnStateCompleted callback = null)
	{
		InstantiateFlashObject();
		m_Flash.gameObject.SetActive(true);
		m_Flash.FadeIn(fadeTime, callback);
	}
	
	public void FadeOut(float fadeTime = FlashManager.FADE_TIME, Flash.OnStateCompleted callback = null)
	{
		InstantiateFlashObject();
		m_Flash.gameObject.SetActive(true);
		m_Flash.FadeOut(fadeTime, callback);
	}
	
	public void ChangeFlashDepth(float depth)
	{
		// Sets the world z, whereas ResetFlashDepth sets the local position under the manager.
		Vector3 pos = m_Flash.transform.position;
		pos.z = depth;
		m_Flash.transform.position = pos;
	}
	
	public void ResetFlashDepth()
	{
		m_Flash.transform.localPosition = FLASH_POSITION;
	}
	
	private void InstantiateFlashObject()
	{
		if (m_Flash == null)
		{
			GameObject FlashObj = Instantiate(Resources.Load(FlashManager.FLASH_PREFAB_PATH)) as GameObject;
			
			FlashObj.transform.parent = transform;
			FlashObj.transform.localPosition = FLASH_POSITION;
			m_Flash = FlashObj.GetComponent<Flash>();
		}
	}
}

/*
 * A flash that, when played, turns on a sprite and scales it up to three times its size over the
 * fade-in time. When the fade-in completes, it hides the sprite and then hands control back to the
 * base flash.
 */
using UnityEngine;
using System.Collections;

public class PhotoTakingFlash: Flash
{
	public const float FLASH_SCALE = 3f;
	
	[SerializeField] protected GameObject m_FlashSprite;


	// -------------------------------------
	// metodos
	// -------------------------------------
	public override void Play( OnStateCompleted onFadeInComplete, OnStateCompleted onFadeOutComplete )
	{
		base.Play(onFadeInComplete, onFadeOutComplete);

		m_FlashSprite.SetActive(true);
		SetScale(TimeFadeIn);
	}

	protected override void OnFadeInCompleted()
	{
		m_FlashSprite.gameObject.SetActive(false);

		base.OnFadeInCompleted();
	}

	protected virtual void SetScale(float time)
	{
		Hashtable args = new Hashtable();
		args["x"] = FLASH_SCALE;
		args["y"] = FLASH_SCALE;
		args["time"] = time;

		iTween.ScaleTo(m_FlashSprite, args);
	}
}

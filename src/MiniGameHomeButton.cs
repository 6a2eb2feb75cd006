/*
 * Home button that ends gameplay when fired and, on destroy, detaches its handler from the
 * back-button event.
 */
using UnityEngine;

public class MinigameHomeButton : ParticleSystemButton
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
		
		//call the quit game mini game function
		GameplayController.Instance.QuitGamePlay();
	}
}

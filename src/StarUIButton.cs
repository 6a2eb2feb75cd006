/*
 * Star button that shows whether a press hit a note. Static note events track whether a note is
 * inside the star. A press shows the push sprite on a hit and the red sprite on a miss. A 0.3 s
 * pause-aware timer returns a missed star to idle, and a note entering cancels that timer and
 * shows idle at once.
 */
using UnityEngine;

public class StarUIButton : UIButton 
{
	//Constants
	private const string FAILED_SPRITE_PUSHED			= "StarButtonFrontRed";
	private const string GOOD_SPRITE_PUSHED				= "StarButtonPush";
	private const string IDLE_SPRITE					= "StarButtonFront";
	
	private const float RED_STAR_TIMER					= 0.3f;
	
	//Privates
	private bool m_NoteInsideStar						= false;
	private Timer m_RedStarTimer						= new Timer(RED_STAR_TIMER);
	
	#region MonoBehaviour Implementation
	protected override void Start()
	{
		base.Start();
		
		NoteContext.m_OnNoteLeaving						+= OnNoteLeavingStar;
		NoteContext.m_OnNoteWaitingState				+= OnNoteEnteringStar;

		// The red timer pauses together with the game.
		m_RedStarTimer.IsHandlingPauseManager			= true;
		m_RedStarTimer.m_OnDone							+= OnRedTimerExpired;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		NoteContext.m_OnNoteLeaving						-= OnNoteLeavingStar;
		NoteContext.m_OnNoteWaitingState				-= OnNoteEnteringStar;

		m_RedStarTimer.m_OnDone							-= OnRedTimerExpired;
	}

	protected void Update()
	{
		m_RedStarTimer.Update();
	}
	#endregion
	
	#region UIButton Overides
	public override bool OnButtonDown()
	{
		bool success = base.OnButtonDown();
		
		if ( success )
		{
			// Stops any pending red-to-idle reset so it doesn't change the sprite during this
			// press.
			m_RedStarTimer.Stop();
			
			if ( m_NoteInsideStar )
			{
				m_Sprite.SwitchSprite(GOOD_SPRITE_PUSHED);
				
			}
			else
			{
				m_Sprite.SwitchSprite(FAILED_SPRITE_PUSHED);
			}
		}
		
		return success;
	}
	
	public override void OnButtonFire()
	{
		base.OnButtonFire();
		
		// On a missed release, the red sprite stays for 0.3 s before returning to idle.
		if ( !m_NoteInsideStar )
		{
			m_RedStarTimer.Start();
			
			m_Sprite.SwitchSprite(FAILED_SPRITE_PUSHED);
		}
		
	}
	#endregion
	
	#region Notes Response
	private void OnNoteEnteringStar()
	{
		m_NoteInsideStar = true;
		m_RedStarTimer.Stop();
		// Called directly so the idle sprite shows immediately when a note arrives.
		OnRedTimerExpired();
	}

	private void OnNoteLeavingStar()
	{
		m_NoteInsideStar = false;
	}
	#endregion
	
	#region Timer Response
	private void OnRedTimerExpired()
	{
		m_Sprite.SwitchSprite(IDLE_SPRITE);
	}
	#endregion
}

/*
 * Shows a photo passed in the view parameters under "PHOTO" through PolaroidManager and finishes
 * the minigame once the card has slid away.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// View that shows the Polaroid Pop-up.
/// </summary>
public class PolaroidView : MinigameView
{
    private const float TRANSITION_TIME = 1.0f;

    #region Editor Data
    [SerializeField]
    private PolaroidManager m_PolaroidManager;
    #endregion

    private bool m_CloseOnUpdate = false;
  
    protected override void Update()
    {
        base.Update();

    	if (m_CloseOnUpdate)
		{
			m_CloseOnUpdate = false;
			OnPolaroidComplete();
		}        
    }

    #region MinigameView
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);
        // The current puppet is hidden while the photo is up.
        SingletonComponent<DressUpFlowManager>.Instance.SetCurrentPuppetActive(false);
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();
        if (m_Parameters.ContainsKey("PHOTO") && m_PolaroidManager != null)
        {
            m_PolaroidManager.Init((Texture2D)m_Parameters["PHOTO"], OnPolaroidComplete);
        }
        else
        {
            // Without a photo or manager, completion is deferred to the next Update rather than
            // called from inside the open callback.
            m_CloseOnUpdate = true;
        }    
    }        
    #endregion

    private void OnPolaroidComplete()
    {
        OnMinigameComplete();
    }

    protected override void StartOpeningSequence()
    {
        // Runs the opening transition first and only then the base opening sequence, passed as its
        // completion callback.
        SingletonComponent<TransitionManager>.Instance.StartOpeningTransition(GameConstants.PERCENTAGE_BEFORE_TRANSITION_TIME, TRANSITION_TIME, base.StartOpeningSequence);
    }
}

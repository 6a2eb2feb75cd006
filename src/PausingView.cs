/*
 * Pauses gameplay while this view is loaded and resumes it when the view closes, whichever way it
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PausingView : View
{
	[SerializeField]
    protected UIButton m_MainMenuButton;

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        PauseManager.Instance.Pause();

        m_MainMenuButton.ButtonFiredResponse += OnMainMenuButtonClicked;
    }

    public override void CloseView(Dictionary<string, object> parameters)
    {
        base.CloseView(parameters);
        PauseManager.Instance.Resume();
    }

    private void OnMainMenuButtonClicked()
    {
        // Quitting runs before Resume, so the pause stays in effect until gameplay has been shut
        // down.
        GameplayController.Instance.QuitGamePlay();
        PauseManager.Instance.Resume();
    }
}

/*
 * Surfing view that, after a completed minigame, plays the surfing outro before running the base
 * closing sequence, and plays no payoff sound.
 */
using UnityEngine;

public class SurfingView : JumpCollectionView {
    
    protected override void OnClosingSequence(System.Action onDone)
    {
        // Without a SurfingManager or a completed minigame, the base closing sequence runs at
        // once.
        if (m_JumpCollectionManager is SurfingManager && m_MinigameCompleted)
        {
            ((SurfingManager)m_JumpCollectionManager).OutroSequence(() => base.OnClosingSequence(onDone));
        }
        else
        {
            base.OnClosingSequence(onDone);
        }
    }

    protected override void PlayPayoffSFX()
    {
        //Do nothing
    }
}

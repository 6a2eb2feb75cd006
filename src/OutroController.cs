/*
 * Plays a minigame's outro VOs: MinigameView fills OutroVOs, StartOutroSequence stores the
 * callback and plays one random VO from each non-empty group with EndOutroSequence as callback, or
 * calls EndOutroSequence directly when no group has a VO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutroController : Observer {

    protected List<List<VOController.sVOInfo>> m_OutroVOs = new List<List<VOController.sVOInfo>>();

    protected Action m_OnOutroSequenceDone;

	public List<List<VOController.sVOInfo>> OutroVOs
    {
        get{ return m_OutroVOs; }
    }

    public void StartOutroSequence(Action onOutroSequenceDone = null)
    {
        // Kept in a field so EndOutroSequence can reach it; a later start replaces it.
        m_OnOutroSequenceDone = onOutroSequenceDone;

        MainOutroSequence();
    }

    protected virtual void MainOutroSequence()
    {
        PlayOutroVOs(EndOutroSequence);
    }

    protected virtual void EndOutroSequence()
    {
        if (m_OnOutroSequenceDone != null)
        {
            m_OnOutroSequenceDone();
        }
    }

    protected virtual void PlayOutroVOs(VOController.OnQueuedVOEnded onDone = null)
    {
        bool initiatedVO = false;
        foreach (List<VOController.sVOInfo> outroVO in OutroVOs)
        {
            if (outroVO.Count > 0)
            {
                initiatedVO = true;
                // Integer Random.Range excludes Count, so index is 0..Count-1.
                int index = UnityEngine.Random.Range(0, outroVO.Count);
                VOController.Instance.PlayVO(outroVO[index], onDone);
            }
        }

        if (!initiatedVO && onDone != null)
        {
            onDone();
        }
    }
}

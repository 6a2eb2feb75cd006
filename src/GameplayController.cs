using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a minigame sequence of the scenes XML (read through GameplayManager). The minigames of the sequence's
/// first index are opened through the flow (action GO_TO_{minigameType}) with the loading parameters plus
/// GAMEPLAY_CONTROLLER (this controller, which each MinigameView observes) and MAIN_VIEW (false for all but the
/// last minigame of an index, whose view starts paused until the popup over it closes). Once every view of an
/// index has notified MinigameView.eEvent.Closed, the next index opens, on the next frame (a popup closes itself
/// with CLOSE right after it notifies); after the last index the game play ends with a success. QuitGamePlay
/// ends it with a failure. The subclass says where the game play goes when it ends.
/// </summary>
public abstract class GameplayController : IObserver
{
    public const string GAMEPLAY_CONTROLLER_PARAMETER = "GAMEPLAY_CONTROLLER";
    public const string MAIN_VIEW_PARAMETER = "MAIN_VIEW";

    private const string FLOW_ACTION_PREFIX = "GO_TO_";

    private static GameplayController m_Instance;

    private SequenceData m_Sequence;
    private string m_SceneName;
    private int m_MinigameIndex;
    private bool m_IsMainView;
    private Dictionary<string, object> m_Parameters;
    private MinigameData m_CurrentMinigameData;

    // The minigames of the current index still to open, and the views of the index that are open.
    private readonly Queue<MinigameData> m_MinigamesToOpen = new Queue<MinigameData>();
    private readonly List<KeyValuePair<MinigameView, MinigameData>> m_OpenMinigames = new List<KeyValuePair<MinigameView, MinigameData>>();

    //----------------------------------------------------------------------------------

    /// <summary>Makes a T the gameplay controller.</summary>
    public static void Initialize<T>() where T : GameplayController, new()
    {
        m_Instance = new T();
    }

    public static GameplayController Instance
    {
        get { return m_Instance; }
    }

    /// <summary>The data of the minigame opened last, or, once it has closed, of the one still open beneath it.</summary>
    public MinigameData CurrentMinigameData
    {
        get { return m_CurrentMinigameData; }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Starts the sequence sequenceID of the scene sceneName; isMainView is the MAIN_VIEW of each index's last
    /// minigame, and parameters go to every minigame view. An unknown sequence is logged and nothing starts.
    /// </summary>
    public void LoadMinigame(string sceneName, string sequenceID, bool isMainView, Dictionary<string, object> parameters)
    {
        SequenceData sequence = GameplayManager.Instance.GetSequenceData(sceneName, sequenceID);
        if (sequence == null)
        {
            return;
        }

        m_Sequence = sequence;
        m_SceneName = sceneName;
        m_MinigameIndex = 0;
        m_IsMainView = isMainView;
        m_Parameters = parameters != null ? parameters : new Dictionary<string, object>();
        m_MinigamesToOpen.Clear();
        m_OpenMinigames.Clear();

        OpenMinigames();
    }

    /// <summary>Ends the running sequence with a failure (the user left it).</summary>
    public void QuitGamePlay()
    {
        if (m_Sequence != null)
        {
            EndGamePlay(false);
        }
    }

    public void OnNotify(ISubject aSubject, object aArgs)
    {
        MinigameView view = aSubject as MinigameView;
        if (view == null || !(aArgs is MinigameView.eEvent) || m_Sequence == null)
        {
            return;
        }

        switch ((MinigameView.eEvent)aArgs)
        {
            case MinigameView.eEvent.Loaded:
                m_OpenMinigames.Add(new KeyValuePair<MinigameView, MinigameData>(view, m_CurrentMinigameData));
                if (m_MinigamesToOpen.Count > 0)
                {
                    OpenNextMinigame();
                }
                break;

            case MinigameView.eEvent.Closed:
                int index = m_OpenMinigames.FindIndex(pair => pair.Key == view);
                if (index < 0)
                {
                    return;
                }

                // A view that is not a popup has played its closing already: the flow's replace only removes it.
                if (!m_OpenMinigames[index].Value.IsPopup)
                {
                    view.SkipOutroSequence = true;
                }
                m_OpenMinigames.RemoveAt(index);

                if (m_OpenMinigames.Count > 0)
                {
                    m_CurrentMinigameData = m_OpenMinigames[m_OpenMinigames.Count - 1].Value;
                }
                else
                {
                    FlowManager.Instance.StartCoroutine(OpenNextIndex(m_Sequence));
                }
                break;
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>Where the game play goes once the sequence has ended (success) or was quit.</summary>
    protected abstract void OnGamePlayEnded(bool success);

    //----------------------------------------------------------------------------------

    private void OpenMinigames()
    {
        foreach (MinigameData data in GameplayManager.Instance.GetMinigameData(m_SceneName, m_Sequence.ID, m_MinigameIndex))
        {
            m_MinigamesToOpen.Enqueue(data);
        }

        if (m_MinigamesToOpen.Count == 0)
        {
            EndGamePlay(true);
            return;
        }

        OpenNextMinigame();
    }

    private void OpenNextMinigame()
    {
        m_CurrentMinigameData = m_MinigamesToOpen.Dequeue();

        Dictionary<string, object> parameters = new Dictionary<string, object>(m_Parameters);
        parameters[GAMEPLAY_CONTROLLER_PARAMETER] = this;
        parameters[MAIN_VIEW_PARAMETER] = m_IsMainView && m_MinigamesToOpen.Count == 0;

        FlowManager.Instance.TriggerAction(FLOW_ACTION_PREFIX + m_CurrentMinigameData.MinigameType, parameters);
    }

    private IEnumerator OpenNextIndex(SequenceData sequence)
    {
        yield return null;

        if (m_Sequence == sequence)
        {
            m_MinigameIndex++;
            OpenMinigames();
        }
    }

    private void EndGamePlay(bool success)
    {
        m_Sequence = null;
        m_MinigamesToOpen.Clear();
        m_OpenMinigames.Clear();

        OnGamePlayEnded(success);
    }
}

/// <summary>
/// Holds whether the game is paused. The game's updates, timers that handle the PauseManager and the
/// coroutines that can be stopped read IsPaused and wait while it is set.
/// </summary>
public class PauseManager : Singleton<PauseManager>
{
    private bool m_IsPaused;

    //----------------------------------------------------------------------------------

    public bool IsPaused
    {
        get { return m_IsPaused; }
    }

    public void Pause()
    {
        m_IsPaused = true;
    }

    public void Resume()
    {
        m_IsPaused = false;
    }
}

using UnityEngine;

/// <summary>
/// Custom info menu view.
/// </summary>
public class CustomInfoMenuView : InfoView
{
    // ///////////////////////////////////////////////////////
    // Member Variables
    // ///////////////////////////////////////////////////////

    // Serialized
    [SerializeField] protected SpringUIPanel m_HomeButtonUIPanel;
    
    [SerializeField] protected ParticleSystem m_BackgroundParticles;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Starts the opening sequence.
    /// </summary>
    protected override void StartOpeningSequence()
    {
        base.StartOpeningSequence();

        // The home button panel shows with the opening sequence and hides again in
        // StartClosingSequence.
        m_HomeButtonUIPanel.Show(true, true);
    }

    /// <summary>
    /// Raises the view opened event.
    /// </summary>
    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        // Background particles start only once the view is fully open, not when opening begins.
        m_BackgroundParticles.Play();
    }

    /// <summary>
    /// Starts the closing sequence.
    /// </summary>
    protected override void StartClosingSequence()
    {
        base.StartClosingSequence();

        m_HomeButtonUIPanel.Hide(true, true);
    }
}

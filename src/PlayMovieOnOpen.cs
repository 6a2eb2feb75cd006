using System.Collections.Generic;
using TelraTia.VideoResources;
using UnityEngine;

/// <summary>
/// What the SPLASH and INTRO views' prefabs hold besides their View: when the view opens, its movie plays
/// through the native movie player, whose resource then takes the flow on.
/// </summary>
public class PlayMovieOnOpen : ViewComponent
{
    [SerializeField]
    private VideoResource m_Movie;

    public override void OpenView(Dictionary<string, object> parameters)
    {
        base.OpenView(parameters);
        NativeMoviePlayer.Play(m_Movie);
    }
}

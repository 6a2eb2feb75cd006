using System.Collections.Generic;

/// <summary>
/// The game's gameplay controller: a minigame sequence ends at the main menu, which reads its GameResult.
/// </summary>
public class CustomGamePlayController : GameplayController
{
    public const string GAME_RESULT_PARAMETER = "GameResult";
    public const string GAME_SUCCESS = "GameSuccess";
    public const string GAME_FAILED = "GameFailed";

    private const string FLOW_GO_TO_MAIN_MENU = "GO_TO_MAIN_MENU";

    //----------------------------------------------------------------------------------

    protected override void OnGamePlayEnded(bool success)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add(GAME_RESULT_PARAMETER, success ? GAME_SUCCESS : GAME_FAILED);

        FlowManager.Instance.TriggerAction(FLOW_GO_TO_MAIN_MENU, parameters);
    }
}

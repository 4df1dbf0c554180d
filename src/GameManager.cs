/// <summary>
/// Session state that the scenes hand on to each other. It lives for the whole run, outside any
/// scene. GameStatus is "Loose" once the level is lost and null while it is not.
/// </summary>
public class GameManager
{
    public static readonly GameManager Instance = new GameManager();

    public int CurrentLevel = 1;
    public int CurrentPlayer;
    public int SessionStatus;
    public string GameStatus;
    public string leaderBoardID = "leaderboard_score";
}

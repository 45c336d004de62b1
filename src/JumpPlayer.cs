/// <summary>
/// 플레이어. Only its game-over state is declared here (the play code is not in this project).
/// </summary>
public class JumpPlayer
{
	public enum GameOverState
	{
		None,
		Fall,
		TimeOver,
	}
}

/// <summary>
/// 플레이어. Only its game-over state type is declared here; the play code that names its states is not in
/// this project.
/// </summary>
public class JumpPlayer
{
	public enum GameOverState
	{
	}
}

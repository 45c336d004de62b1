/// <summary>
/// Small enums for game mode, the phase a game starts in, and touch or charge input.
/// </summary>
public enum GameMode
{
	TimeAttack = 0,
	NoLimit,
}

public enum GamePhase
{
    None,
    NewGame,
    RetryGame,
    StageTest,
}

public enum GameInputType
{
	Touch = 0,
	Charge,
}

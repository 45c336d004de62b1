/// <summary>
/// Marks the build as Develop (0, the default value) or Live.
/// </summary>
public enum GameVersion
{
	Develop = 0,
	Live,
}

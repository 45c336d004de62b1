/// <summary>
/// 지원 언어. Each has a column of its name in Localizing.csv.
/// </summary>
public enum LocalizingLanguage
{
	English = 0,
	Korean,
}

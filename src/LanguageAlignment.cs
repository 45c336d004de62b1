/// <summary>
/// Text alignment per language: Left is 0 and the default, Right is 1.
/// </summary>
public enum LanguageAlignment : int
{
    Left = 0,
    Right,
}

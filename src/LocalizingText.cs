/// <summary>
/// Localized text component. Keeps the same fonts as LocalizingLabel, whose SetLocalizingFont it shares.
/// </summary>
public class LocalizingText : LocalizingLabel
{
}

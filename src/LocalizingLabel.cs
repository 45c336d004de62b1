using UnityEngine;

/// <summary>
/// Localized text component. Keeps the fonts GameManager gives it.
/// </summary>
public class LocalizingLabel : MonoBehaviour
{
	public static Font sDefaultFont;

	public static Font sRecommendedFont;

	public static Font sThaiFont;

	public static void SetLocalizingFont(Font pDefaultFont, Font pRecommendedFont, Font pThaiFont)
	{
		sDefaultFont = pDefaultFont;
		sRecommendedFont = pRecommendedFont;
		sThaiFont = pThaiFont;
	}
}

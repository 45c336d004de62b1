using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows whether the player agreed to the data use (GDPR), as kept in the device prefs.
/// </summary>
public class GDPRAgreePopup : MonoBehaviour
{
    private const string cGDPRAgreePrefKey = "GDPRAgree";

    public Text vConsentText;

    public void Init()
    {
        bool lIsAgreed = PlayerPrefs.GetInt(cGDPRAgreePrefKey, 0) == 1;
        vConsentText.text = LocalizingTable.get.GetLocalizingText(lIsAgreed ? "GDPR_Agreed" : "GDPR_NotAgreed");
    }
}

/*
 * Keeps this object active only while the localization language is Korean, and rechecks this each
 * time the object is enabled. The click handler opens the cooling-off details through
 * lobbyControl.
 */
using UnityEngine;

public class CheckCoolingOff : MonoBehaviour
{
    void OnEnable()
    {
        UpdateCoolingOffState();
    }

    public void OnClickCoolingOffButton()
    {
        LobbyClassBridge.lobbyControl.OnClickCoolingOffDetail();
    }

    public void UpdateCoolingOffState()
    {
        gameObject.SetActive(LocalizingTable.get.aLanguage == LocalizingLanguage.Korean);
    }
}

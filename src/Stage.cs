using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The play scene's object that takes a bought continue: the server checks the receipt, then the
/// purchase is confirmed with the store; a failure is shown in vInformText.
/// </summary>
public class Stage : MonoBehaviour
{
    // ====================================================================================================
    #region instance vars

    public UnityEngine.UI.Text vInformText;

    #endregion



    // ====================================================================================================
    #region public

    public IEnumerator _RequestContinue(string pProductId, string pReceipt)
    {
        bool lIsWaiting = true;

        // The run's height belongs to the play code, which is not part of this project.
        GameManager.main.aNetworkProtocol.Request_Continue(0, pReceipt, pProductId, "purchase", DateTime.Now, (string pError, object pUserInfo) =>
        {
            if (string.IsNullOrEmpty(pError) == true)
                GameManager.main.vGameUnityIAP.ConfirmPurchase(pProductId);
            else
                OnFailedContinue("ContinueFail_Content");

            lIsWaiting = false;
        });

        yield return new WaitUntil(() => lIsWaiting == false);
    }

    public void OnFailedContinue(string pInformKey)
    {
        vInformText.text = LocalizingTable.get.GetLocalizingText(pInformKey);
    }

    #endregion
}

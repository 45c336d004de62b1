using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

/// <summary>
/// Store purchases through the billing service. A paid purchase stays pending until the game
/// confirms it (ConfirmPurchase) after the server accepted its receipt; purchases handed over at
/// start or by a restore go to GameManager.SetUnfinishedPurchases.
/// </summary>
public class GameUnityIAP : MonoBehaviour, IStoreListener
{
    // ====================================================================================================
    #region instance vars

    private IStoreController mStoreController;

    private IExtensionProvider mExtensions;

    private string mPurchasingProductId;

    private bool mIsRestoring;

    /// <summary>
    /// Pending products by store id, kept until confirmed.
    /// </summary>
    private Dictionary<string, Product> mPendingProducts = new Dictionary<string, Product>();

    /// <summary>
    /// Store id to receipt of the products handed over but not bought now.
    /// </summary>
    private Dictionary<string, string> mUnfinishedItems = new Dictionary<string, string>();

    #endregion



    // ====================================================================================================
    #region 유니티 인터페이스

    void Start()
    {
        ConfigurationBuilder lBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (JumpCharacterSpec lSpec in JumpCharacterSpecTable.get.aSpecList)
        {
            if (string.IsNullOrEmpty(lSpec.aAOSProductKey) == false)
                lBuilder.AddProduct(lSpec.aAOSProductKey, ProductType.Consumable);
        }
        lBuilder.AddProduct(GameConfig.get.aContinueProductName, ProductType.Consumable);

        UnityPurchasing.Initialize(this, lBuilder);
    }

    void Update()
    {
        // Pending products come right after the store starts; they go on together.
        if (mIsRestoring == false && mUnfinishedItems.Count > 0)
            _SendUnfinishedPurchases(false);
    }

    #endregion



    // ====================================================================================================
    #region public

    public void Purchase(string pProductId)
    {
        mPurchasingProductId = pProductId;
        mStoreController.InitiatePurchase(pProductId);
    }

    public void Restore()
    {
        mIsRestoring = true;
        mExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions((bool pResult) =>
        {
            mIsRestoring = false;
            _SendUnfinishedPurchases(true);
        });
    }

    public void ConfirmPurchase(string pProductId)
    {
        Product lProduct;
        if (mPendingProducts.TryGetValue(pProductId, out lProduct) == false)
            return;

        mPendingProducts.Remove(pProductId);
        mStoreController.ConfirmPendingPurchase(lProduct);
    }

    #endregion



    // ====================================================================================================
    #region IStoreListener

    public void OnInitialized(IStoreController pController, IExtensionProvider pExtensions)
    {
        mStoreController = pController;
        mExtensions = pExtensions;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs pArgs)
    {
        Product lProduct = pArgs.purchasedProduct;
        string lProductId = lProduct.definition.id;
        mPendingProducts[lProductId] = lProduct;

        if (lProductId == mPurchasingProductId)
        {
            mPurchasingProductId = null;
            GameManager.main.OnIABPurchaseSuccess(lProductId, lProduct.receipt);
        }
        else
        {
            mUnfinishedItems[lProductId] = lProduct.receipt;
        }

        // Confirmed by ConfirmPurchase once the server took the receipt.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product pProduct, PurchaseFailureReason pReason)
    {
        mPurchasingProductId = null;
        GameManager.main.OnIABPurchaseFailed(pReason);
    }

    #endregion



    // ====================================================================================================
    #region private

    private void _SendUnfinishedPurchases(bool pIsRestore)
    {
        Dictionary<string, string> lItems = mUnfinishedItems;
        mUnfinishedItems = new Dictionary<string, string>();
        GameManager.main.SetUnfinishedPurchases(lItems, pIsRestore);
    }

    #endregion
}

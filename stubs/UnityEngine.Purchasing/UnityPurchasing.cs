// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: not rebuilt. Only what GameUnityIAP
// calls. The store answers every purchase unpaid (PaymentDeclined) and holds no owned or pending products;
// only a test's own call (FakeStore.sAnswer, FakeStore.Pay) makes it pay or have pending products.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly HashSet<string> mProductIds = new HashSet<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            mProductIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Starts at once, then hands over the purchases paid but not yet confirmed, as the store does.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FakeStore lStore = new FakeStore(listener, builder.mProductIds);
            listener.OnInitialized(lStore, lStore);
            foreach (Product lProduct in FakeStore.sPending.ToArray())
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = lProduct });
        }
    }

    public class FakeStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        /// <summary>How purchases are answered; null pays. Tests set it.</summary>
        public static PurchaseFailureReason? sAnswer = PurchaseFailureReason.PaymentDeclined;

        /// <summary>Purchases paid but not yet confirmed.</summary>
        public static readonly List<Product> sPending = new List<Product>();

        private static int sTransactionNo;

        private readonly IStoreListener mListener;
        private readonly HashSet<string> mProductIds;

        internal FakeStore(IStoreListener pListener, HashSet<string> pProductIds)
        {
            mListener = pListener;
            mProductIds = pProductIds;
        }

        /// <summary>A paid purchase, left pending until confirmed. Tests call it for pending products.</summary>
        public static Product Pay(string pProductId)
        {
            sTransactionNo++;
            Product lProduct = new Product
            {
                definition = new ProductDefinition { id = pProductId },
                receipt = "{\"Store\":\"FakeStore\",\"TransactionID\":\"" + sTransactionNo + "\",\"Payload\":\"" + pProductId + "\"}"
            };
            sPending.Add(lProduct);
            return lProduct;
        }

        public void InitiatePurchase(string productId)
        {
            PurchaseFailureReason? lAnswer = mProductIds.Contains(productId) ? sAnswer : PurchaseFailureReason.ProductUnavailable;
            Debug.Log("Store purchase: " + productId + " - " + (lAnswer == null ? "paid" : lAnswer.ToString()));
            if (lAnswer != null)
                mListener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId } }, lAnswer.Value);
            else
                mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = Pay(productId) });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("Store confirmed: " + product.definition.id);
            sPending.Remove(product);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product lProduct in sPending.ToArray())
                mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = lProduct });
            callback(true);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }
    }
}

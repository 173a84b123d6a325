// Stand-in for Unity IAP (UnityEngine.Purchasing) and the phone's store: billing answers unpaid; only a test's PurchasingStandIn.PayNextPurchase() makes one purchase succeed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseFailureReason { ExistingPurchasePending, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
        public string localizedTitle;
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string transactionID;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(StoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>The game's product catalog: id, type and the catalog price (USD) the store lists it at.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public ConfigurationBuilder AddProduct(string id, ProductType type, decimal price)
        {
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, type = type },
                availableToPurchase = true,
                metadata = new ProductMetadata
                {
                    localizedPrice = price,
                    localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture),
                    localizedTitle = id,
                    isoCurrencyCode = "USD"
                }
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers on the next engine frame, as a real store answers later.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.products);
            // Initialization always succeeds here, and the listener has no failure callback, while
            // Unity IAP can report an initialization failure.
            StoreController.Later(() =>
            {
                StoreController.Print("initialized " + builder.products.Count + " products");
                listener.OnInitialized(controller);
            });
        }
    }

    public class StoreController
    {
        readonly IStoreListener listener;
        readonly List<Product> pending = new List<Product>();
        bool busy;
        public readonly List<Product> products;

        static readonly Queue<Action> later = new Queue<Action>();
        static bool subscribed;
        static int transactions;
        // Non-consumables paid in this process: the store account's entitlements that a restore re-delivers.
        static readonly HashSet<string> owned = new HashSet<string>();

        internal StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }

        public void InitiatePurchase(Product product)
        {
            if (busy)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            busy = true;
            Print("purchase " + product.definition.id + " " + product.metadata.localizedPriceString);
            Later(() =>
            {
                busy = false;
                if (!PurchasingStandIn.paid)
                {
                    Print("purchase " + product.definition.id + " failed: " + PurchaseFailureReason.PaymentDeclined + " (billing answers unpaid)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                PurchasingStandIn.paid = false;
                // A per-process counter rather than a store receipt id, so ids restart at T1 in
                // each process.
                product.transactionID = "T" + (++transactions);
                if (product.definition.type == ProductType.NonConsumable)
                    owned.Add(product.definition.id);
                Print("purchase " + product.definition.id + " paid, transaction " + product.transactionID);
                Deliver(product);
            });
        }

        /// <summary>A purchase the game answered Pending for stays with the store until confirmed.</summary>
        public void ConfirmPendingProduct(Product product)
        {
            // Only removes the product from the pending list; nothing here delivers a pending
            // purchase again, while Unity IAP re-delivers it on later initializations until it is
            // confirmed.
            pending.Remove(product);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Later(() =>
            {
                Print("restore: " + string.Join(",", owned));
                foreach (var id in owned)
                    if (WithID(id) != null)
                        Deliver(WithID(id));
                callback(true);
            });
        }

        void Deliver(Product product)
        {
            if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Pending && !pending.Contains(product))
                pending.Add(product);
        }

        internal static void Print(string line)
        {
            Console.WriteLine("[iap] " + line);
        }

        internal static void Later(Action action)
        {
            later.Enqueue(action);
            if (subscribed)
                return;
            subscribed = true;
            Engine.Frame += () =>
            {
                for (int n = later.Count; n > 0; n--)
                    later.Dequeue()();
            };
        }
    }

    /// <summary>Test-only switch: the next purchase is paid. No setting or host flag sets it.</summary>
    public static class PurchasingStandIn
    {
        internal static bool paid;

        public static void PayNextPurchase()
        {
            paid = true;
        }
    }
}

/*
 * Start registers each REAL shop template as a product, NonConsumable when it is no-ads or egg-map
 * and Consumable otherwise, and Initialize hands the result to OnInitialized. Until that callback
 * the controller is null, so every lookup gives null, GetProductIsInit is false, and Buy only
 * reports an error. _place tags those errors with where the purchase began; it is static, so it
 * outlives the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Real-money store: registers the REAL shop templates (price from their cost) with the store at
/// start and raises EventBuyItem{name} when the store reports a purchase paid. A purchase whose
/// grant failed stays pending and is granted again by UpdateIssuePurchase.
/// </summary>
public class MyIAP : MonoBehaviour, IStoreListener
{
    public static MyIAP instance;

    static string _place = string.Empty;

    StoreController _controller;
    /// <summary>
    /// Filled only by ProcessPurchase and emptied by UpdateIssuePurchase; it lives in memory, so it
    /// starts empty on each run.
    /// </summary>
    readonly List<Product> _issues = new List<Product>();

    public static void SetPlace(string place)
    {
        _place = place;
    }

    public static string GetPlace()
    {
        return _place;
    }

    void Awake()
    {
        // The last MyIAP to wake replaces the static reference.
        instance = this;
    }

    void Start()
    {
        var builder = new ConfigurationBuilder();
        foreach (var template in ParseObjects.instance.shop.GetTemplatesFrom(Currency.REAL))
            builder.AddProduct(template.name, template.isNoAds || template.isEggMap ? ProductType.NonConsumable : ProductType.Consumable, (decimal)template.cost);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(StoreController controller)
    {
        _controller = controller;
    }

    Product GetProduct(string name)
    {
        return _controller == null ? null : _controller.WithID(name);
    }

    public bool GetProductIsInit(string name)
    {
        var product = GetProduct(name);
        return product != null && product.availableToPurchase;
    }

    public string GetLocalizedPriceString(string name)
    {
        return GetProductIsInit(name) ? GetProduct(name).metadata.localizedPriceString : string.Empty;
    }

    public ProductMetadata GetInfo(string name)
    {
        var product = GetProduct(name);
        return product == null ? null : product.metadata;
    }

    public void Buy(string name)
    {
        if (!GetProductIsInit(name))
        {
            MyAnalytics.PurchaseError(_place, name);
            return;
        }
        _controller.InitiatePurchase(GetProduct(name));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Analytics goes out before the grant, so a purchase is reported even when its grant fails
        // and is retried later.
        MyAnalytics.DtDPurchase(e.purchasedProduct);
        if (Grant(e.purchasedProduct))
            return PurchaseProcessingResult.Complete;
        _issues.Add(e.purchasedProduct);
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        MyAnalytics.PurchaseError(_place, product.definition.id + " " + reason);
    }

    bool Grant(Product product)
    {
        try
        {
            // Raise runs the listeners synchronously, so any exception they throw surfaces here
            // and makes the result false.
            Events.instance.Raise(new EventBuyItem { name = product.definition.id });
            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
    }

    /// <summary>Grants again the paid purchases whose grant failed, and confirms them to the store.</summary>
    public void UpdateIssuePurchase()
    {
        // ToArray copies the list so granted products can be removed during the loop; a product
        // whose grant throws again stays for the next call.
        foreach (var product in _issues.ToArray())
            if (Grant(product))
            {
                _issues.Remove(product);
                // Only after a successful grant is the store told that the Pending purchase is
                // done.
                _controller.ConfirmPendingProduct(product);
            }
    }

    public void RestorePurchase()
    {
        if (_controller != null)
            _controller.RestoreTransactions(ok => MyAnalytics.Purchase("Restore", ok.ToString()));
    }
}

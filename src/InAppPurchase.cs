/*
 * Wraps Unity IAP for a single non-consumable product. Start builds the catalogue and initializes;
 * OnInitialized keeps the controller and extension provider in static fields. Because those fields
 * are static, they are shared by every instance, so a later instance skips initialization once
 * they are set. IsInit gates buying and restoring, BuyProductID starts the store purchase, and
 * RestorePurchase works only through the Apple extension on iPhone and macOS players.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPurchase : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;
    public const string productID1 = "donate_1";

    private void Start()
    {
        InitPurchasing();
    }

    private bool IsInit()
    {
        return storeController != null && extensionProvider != null;
    }

    public void InitPurchasing()
    {
        if (IsInit())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // The IDs table maps the Google Play store to the same product id string.
        builder.AddProduct(productID1, ProductType.NonConsumable, new IDs()
        {
            {productID1, "GooglePlay"}
        });
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string id)
    {
        try
        {
            if (IsInit())
            {
                // The purchase starts only for a product that the store knows and currently
                // offers; otherwise it only logs.
                Product product = storeController.products.WithID(id);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log("purchasing product asynchronously:" + product.definition.id);
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("purchase fail. not fount or not available");
                }
            }
            else
            {
                Debug.Log("not initialized");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void RestorePurchase()
    {
        if (!IsInit())
        {
            Debug.Log("restore purchase fail. not initialized");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => { Debug.Log("restore purchase" + result); });
        }
        else
        {
            Debug.Log("restore fail. not supported platform");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized");
        storeController = controller;
        extensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Initialized fail:" + error);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("Purchase fail:" + i + "/" + p);


    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        switch (e.purchasedProduct.definition.id)
        {
            case productID1:
        
                break;
        }

        // Returning Complete tells the store the purchase needs no further processing.
        return PurchaseProcessingResult.Complete;
    }
}

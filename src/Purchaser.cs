/*
 * Connects the game to Unity IAP. On startup it registers the products, then buys or restores
 * them. For each purchase it checks the receipt locally, sends it to PlayFab for server
 * validation, and confirms the pending transaction only in that validation's callback. The store
 * controller and extension provider are static and set only in OnInitialized, and every buy or
 * restore call first checks that both are present. After validation the player's info is reloaded
 * and the silver and gold counters refresh.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;


public class Purchaser : Singleton<Purchaser>, IStoreListener
{
    /// <summary>
    /// Store product ids for the consumable currency packs, each registered as Consumable in
    /// InitializePurchasing.
    /// </summary>
    public static string kProductID0Consumable = "com.unity3d.makao2017.600silver";
    public static string kProductID1Consumable = "com.unity3d.makao2017.3gold";
    public static string kProductID2Consumable = "com.unity3d.makao2017.10gold";
    public static string kProductID3Consumable = "com.unity3d.makao2017.20gold";
    public static string kProductID4Consumable = "com.unity3d.makao2017.40gold";

    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Static and filled only by OnInitialized. Start skips initialization when the controller is
    /// already set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;


    protected Purchaser()
    {
    }

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Initialization is asynchronous: the result arrives in OnInitialized or OnInitializeFailed.
    /// Buying before then logs "Not initialized" and hides the indicator.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductID0Consumable, ProductType.Consumable);
        builder.AddProduct(kProductID1Consumable, ProductType.Consumable);
        builder.AddProduct(kProductID2Consumable, ProductType.Consumable);
        builder.AddProduct(kProductID3Consumable, ProductType.Consumable);
        builder.AddProduct(kProductID4Consumable, ProductType.Consumable);
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // The IDs map sends the generic subscription id to a separate product id on the Apple and
        // Google Play stores.
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs
        {
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable(string productID)
    {
        // The indicator shown here is hidden by OnPurchaseFailed, a validation callback, or
        // BuyProductID when it refuses the purchase.
        Loader.ShowLoadingIndicator();
        BuyProductID(productID);
    }


    /// <summary>
    /// No loading indicator is shown here, though BuyProductID still hides it on failure.
    /// </summary>
    public void BuyNonConsumable(string productID)
    {
        BuyProductID(productID);
    }


    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }


    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product the store did not return, or one not currently sold, gets a log line and the
            // loading indicator is hidden; the caller gets no other signal.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                Loader.HideLoadingIndicator();
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            Loader.HideLoadingIndicator();
        }
    }


    /// <summary>
    /// Restoring is supported only on iPhone and macOS players. Restored items arrive through
    /// ProcessPurchase like new purchases.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }

        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    // --- IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// On failure the controller stays null, so IsInitialized stays false and every later buy fails
    /// with a log line.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Checks the receipt locally, forwards it to PlayFab for server validation and logs a player
    /// event. Pending keeps the transaction open until PlayFab confirms the receipt.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Stays true unless local validation throws IAPSecurityException.
        bool validPurchase = true;

        var json = args.purchasedProduct.receipt;
        // Unity IAP's unified receipt JSON carries Store, Payload and TransactionID. If decoding
        // gives null, store and payload stay empty and the method takes the error branch below.
        var deserialized = (Dictionary<string, object>)MiniJson.JsonDecode(json);

        string store = string.Empty;
        string payload = string.Empty;
        if (deserialized != null)
        {
            store = (string)deserialized["Store"];
            payload = (string)deserialized["Payload"];
        }

        // Checks the receipt signature against the tangle data and the app's bundle identifier.
        // Validate throws IAPSecurityException when the receipt fails.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
            Application.identifier);

        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                // Only receipts of type AppleInAppPurchaseReceipt start PlayFab iOS validation.
                // The purchase is confirmed inside that validation callback, not here.
                var googleReceipt = productReceipt as AppleInAppPurchaseReceipt;
                if (googleReceipt != null)
                {
                    Debug.Log(googleReceipt.originalTransactionIdentifier);
                    Debug.Log(googleReceipt.subscriptionExpirationDate);
                    Debug.Log(googleReceipt.cancellationDate);
                    Debug.Log(googleReceipt.quantity);

                    PlayFabManager.Instance.ValidateIOSPurchase(payload, args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice, validation =>
                    {
                        m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                        OnValidateIOSReceiptSuccess(validation);
                    });
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }


        if (validPurchase && deserialized != null)
        {
            // On Android the payload is itself JSON, and its "json" and "signature" fields are
            // what PlayFab verifies. The indicator stays up until the validation callback hides
            // it.
            if (Application.platform == RuntimePlatform.Android)
            {
                string transactionID = (string)deserialized["TransactionID"];
                Dictionary<string, object> deserializedPayload = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                string transactionData = (string)deserializedPayload["json"];
                string transactionSignature = (string)deserializedPayload["signature"];
                Loader.ShowLoadingIndicator();
                PlayFabManager.Instance.ValidateGooglePlayPurchase(transactionData, transactionSignature, validation =>
                {
                    m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                    OnValidateGooglePlayPurchaseSuccess(validation);
                });
            }

            // The player_coins_bought event is written for every receipt that passed local
            // validation, before PlayFab answers.
            Dictionary<string, object> additions = new Dictionary<string, object>
            {
                { "Product", args.purchasedProduct.definition.id}
            };
            PlayFabManager.Instance.WritePlayerEvent("player_coins_bought",additions);
            // The store finishes the transaction only once PlayFab has validated the receipt; until
            // then it delivers the purchase again.
            return PurchaseProcessingResult.Pending;
        }
        else
        {
            // An invalid or undecodable receipt shows an error popup, and the exception means no
            // processing result is returned to the store.
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.ERROR, UIStrings.CONTACT_US);
            throw new InvalidReceiptDataException();
        }

    }

    /// <summary>
    /// Requires an initialized controller and a known item id. Returns the store's localized,
    /// formatted price.
    /// </summary>
    public string GetItemPrice(string itemID)
    {
        return m_StoreController.products.WithID(itemID).metadata.localizedPriceString;
    }

    /// <summary>
    /// Hides the indicator that BuyConsumable showed. Nothing else is shown to the player.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Loader.HideLoadingIndicator();
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// After PlayFab accepts the receipt, player info is reloaded so OnGetInfoSuccess can refresh
    /// the currency counters.
    /// </summary>
    public void OnValidateGooglePlayPurchaseSuccess(ValidateGooglePlayPurchaseResult result)
    {
        Loader.HideLoadingIndicator();
        Debug.Log("@OnValidateGooglePlayPurchaseSuccess");
        PlayFabManager.Instance.GetPlayerInfo(OnGetInfoSuccess);
    }

    public void OnValidateIOSReceiptSuccess(ValidateIOSReceiptResult result)
    {
        Loader.HideLoadingIndicator();
        Debug.Log("@OnValidateGooglePlayPurchaseSuccess");
        PlayFabManager.Instance.GetPlayerInfo(OnGetInfoSuccess);
    }

    private void OnConsumeItem()
    {
    }

    /// <summary>
    /// Refreshes silver and gold separately, since one purchase may change either.
    /// </summary>
    private void OnGetInfoSuccess()
    {
        Debug.Log("@OnGetInfoSuccess");
        Loader.HideLoadingIndicator();
        Singleton<TopPanel>.Instance.RefreshCoinsText(CurrencyType.Silver);
        Singleton<TopPanel>.Instance.RefreshCoinsText(CurrencyType.Gold);
    }
}

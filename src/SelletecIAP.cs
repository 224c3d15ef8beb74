/*
 * Wraps Unity IAP for three non-consumable products: premium, remove ads and rare items. The
 * constructor registers the products and starts initialization. When the store calls
 * OnInitialized, the controller and extension provider go into static fields, which makes
 * IsInitialized true for every instance, and localized prices and descriptions are read. Buy
 * methods start a purchase, and the store then calls ProcessPurchase or OnPurchaseFailed, which
 * update GameData and report through OnPurchaseComplete. RestorePurchases works only on Apple
 * platforms and reports through OnRestoreComplete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class SelletecIAP : IStoreListener
{
    /// <summary>
    /// Receives a result and a text: the store-specific id on success, or a reason on failure. It
    /// can run synchronously inside a Buy call when the purchase cannot start.
    /// </summary>
    public Action<PurchaseResult, string> OnPurchaseComplete;
    /// <summary>
    /// Receives None with the restore outcome text when an Apple restore request finishes, or
    /// Failed with a reason when it cannot start.
    /// </summary>
    public Action<PurchaseResult, string> OnRestoreComplete;

    /// <summary>
    /// Static, so an initialization done by one instance is shared by all of them; null until
    /// OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// These stay null until OnInitialized finds the matching product, so UI that reads them
    /// earlier gets null.
    /// </summary>
    public string LocalizedPricePremium { get; private set; }
    public string LocalizedDescriptionPremium { get; private set; }
    public string LocalizedPriceRemoveAds { get; private set; }
    public string LocalizedDescriptionRemoveAds { get; private set; }
    public string LocalizedPriceRareItems { get; private set; }
    public string LocalizedDescriptionRareItems { get; private set; }

    private GameData _gameData;

    /// <summary>
    /// These ids are both registered with the store and matched in ProcessPurchase, so the two uses
    /// must stay in step.
    /// </summary>
    private string _premiumProductIdentifier = "premium";
    private string _removeAdsProductIdentifier = "remove_ads";
    private string _rareItemsProductIdentifier = "rare_items";

    public SelletecIAP(GameData pData)
    {
        _gameData = pData;
        // Initialization is asynchronous: buying or restoring before OnInitialized runs fails with
        // "IAP not initialized".
        InitializePurchasing();
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyPremium()
    {
        BuyProductID(_premiumProductIdentifier);
    }

    public void BuyRemoveAds()
    {
        BuyProductID(_removeAdsProductIdentifier);
    }

    public void BuyOpenBoxes()
    {
        BuyProductID(_rareItemsProductIdentifier);
    }

    private void InitializePurchasing()
    {
        // If another instance already set up the static store, this one skips initializing; it
        // then never receives OnInitialized, so its price properties stay null.
        if (IsInitialized()) return;

        // All three products are NonConsumable, so the store keeps their ownership and they can be
        // restored.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(_premiumProductIdentifier, ProductType.NonConsumable);
        builder.AddProduct(_rareItemsProductIdentifier, ProductType.NonConsumable);
        builder.AddProduct(_removeAdsProductIdentifier, ProductType.NonConsumable);
        // Passing this makes the store call OnInitialized or OnInitializeFailed, and later the
        // purchase callbacks, on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // An id unknown to the store or a product not available to buy is reported as Failed
            // at once, before this method returns.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                if (OnPurchaseComplete != null) OnPurchaseComplete(PurchaseResult.Failed, "Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            if (OnPurchaseComplete != null) OnPurchaseComplete(PurchaseResult.Failed, "IAP not initialized");
        }
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            if (OnRestoreComplete != null) OnRestoreComplete(PurchaseResult.Failed, "IAP not initialized");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's bool says whether the restore request itself succeeded and is passed
            // on as "True" or "False" with result None; any restored products reach
            // ProcessPurchase separately.
            apple.RestoreTransactions((result) => {
                if (OnRestoreComplete != null) OnRestoreComplete(PurchaseResult.None, result.ToString());
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            if (OnRestoreComplete != null) OnRestoreComplete(PurchaseResult.Failed, "Restore purhcases not supported on this platform");
        }
    }

    /// <summary>
    /// Called by Unity IAP after a successful Initialize; from then on, IsInitialized is true for
    /// every instance.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        //Get localized prices for premium, remove ads and open boxes product
        var premiumProduct = m_StoreController.products.WithID(_premiumProductIdentifier);
        var removeAdsProduct = m_StoreController.products.WithID(_removeAdsProductIdentifier);
        var rareItemsProduct = m_StoreController.products.WithID(_rareItemsProductIdentifier);

        // A product missing from the store's list leaves its price and description properties
        // null.
        if (premiumProduct != null)
        {
            LocalizedPricePremium = premiumProduct.metadata.localizedPriceString;
            LocalizedDescriptionPremium = premiumProduct.metadata.localizedDescription;
            Debug.Log("---Initalized Premium Purchase---");
            Debug.Log("Price: " + LocalizedPricePremium);
            Debug.Log("Description: " + LocalizedDescriptionPremium);
            Debug.Log("---------------------------------");
        }

        if (removeAdsProduct != null)
        {
            LocalizedPriceRemoveAds = removeAdsProduct.metadata.localizedPriceString;
            LocalizedDescriptionRemoveAds = removeAdsProduct.metadata.localizedDescription;
            Debug.Log("---Initalized Ads Purchase---");
            Debug.Log("Price: " + LocalizedPriceRemoveAds);
            Debug.Log("Description: " + LocalizedDescriptionRemoveAds);
            Debug.Log("-----------------------------");
        }

        if (rareItemsProduct != null)
        {
            LocalizedPriceRareItems = rareItemsProduct.metadata.localizedPriceString;
            LocalizedDescriptionRareItems = rareItemsProduct.metadata.localizedDescription;
            Debug.Log("---Initalized Rare Items Purchase---");
            Debug.Log("Price: " + LocalizedPriceRareItems);
            Debug.Log("Description: " + LocalizedDescriptionRareItems);
            Debug.Log("------------------------------------");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Runs for new and for restored purchases. The three id checks are independent and each sets
    /// purchaseFinished, so only an id matching none of them reaches the Failed branch. Complete is
    /// returned in every case, so the store treats even an unknown product's transaction as
    /// finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool purchaseFinished = false;

        //Premium purchase
        if (String.Equals(args.purchasedProduct.definition.id, _premiumProductIdentifier, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            purchaseFinished = true;
            // GameData is updated before listeners are told, so OnPurchaseComplete handlers
            // already see the new package state.
            SetPremium();
            if (OnPurchaseComplete != null)
                OnPurchaseComplete(PurchaseResult.Purchased, args.purchasedProduct.definition.storeSpecificId);
        }

        //Remove Ads purchase
        if (String.Equals(args.purchasedProduct.definition.id, _removeAdsProductIdentifier, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            purchaseFinished = true;
            SetDisableAds();
            if (OnPurchaseComplete != null)
                OnPurchaseComplete(PurchaseResult.Purchased, args.purchasedProduct.definition.storeSpecificId);
        }

        //Unlock Save (Rare Items) purchase
        if (String.Equals(args.purchasedProduct.definition.id, _rareItemsProductIdentifier, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            purchaseFinished = true;
            SetUnlockSave();
            if (OnPurchaseComplete != null)
                OnPurchaseComplete(PurchaseResult.Purchased, args.purchasedProduct.definition.storeSpecificId);
        }

        // Or ... an unknown product has been purchased by this user.
        if (!purchaseFinished)
        {
            // An unknown id is reported as Failed with its product id, yet it is still returned as
            // Complete below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            if (OnPurchaseComplete != null)
                OnPurchaseComplete(PurchaseResult.Failed, "Id: " + args.purchasedProduct.definition.id);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Premium sets both the payment model and the package and unlocks helmet 67 and mouth 47; the
    /// rare items purchase unlocks the same helmet.
    /// </summary>
    private void SetPremium()
    {
        _gameData.ApplicationData.SetPaymentModel(PaymentModel.Premium);
        _gameData.ApplicationData.SetPurchasedPackage(Packages.Premium);
        _gameData.AssetsData.UnlockHelmet(67);
        _gameData.AssetsData.UnlockMouth(47);
    }

    private void SetDisableAds()
    {
        _gameData.ApplicationData.SetPurchasedPackage(Packages.DisableAds);
    }

    /// <summary>
    /// Records the UnlockSave package and unlocks helmet 67 but leaves the payment model unchanged.
    /// </summary>
    private void SetUnlockSave()
    {
        _gameData.AssetsData.UnlockHelmet(67);
        _gameData.ApplicationData.SetPurchasedPackage(Packages.UnlockSave);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // A failed or cancelled purchase uses the same callback as a success, with Failed and the
        // reason text.
        if (OnPurchaseComplete != null)
            OnPurchaseComplete(PurchaseResult.Failed, "Reason: " + failureReason.ToString());
    }
}

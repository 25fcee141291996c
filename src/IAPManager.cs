using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Unity IAP listener for two non-consumable products; buying or restoring either one sets the same
/// removeAdsIsPurchased flag.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so a store initialized once is kept when this object is replaced; Start skips
    /// initializing again while it is set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string PRODUCT_REMOVE_ADS = "com.lorveza.thanksforslayin.removeads";
    public static string PRODUCT_REMOVE_ADS_HALF_PRICE = "com.lorveza.thanksforslayin.removeadshalfprice";

    /// <summary>
    /// Not saved here; it becomes true through ProcessPurchase or the Restore methods and nothing
    /// in this class sets it back to false.
    /// </summary>
    public bool removeAdsIsPurchased;

    /// <summary>
    /// Both stay null until OnInitialized has run, so UI reading them earlier gets null.
    /// </summary>
    public string getRemoveAdsPrice, getRemoveAdsHalfPricePrice;

    public static IAPManager Instance { get; set; }

    private void Awake()
    {
        // A second instance is not destroyed; it stays alive, but Instance keeps pointing at the
        // first.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(transform.gameObject);
        }
    }

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Add our non-consumable
        builder.AddProduct(PRODUCT_REMOVE_ADS, ProductType.NonConsumable);
        //Add our half price non-consumable
        builder.AddProduct(PRODUCT_REMOVE_ADS_HALF_PRICE, ProductType.NonConsumable);

        // Asynchronous; the result arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        BuyProductID(PRODUCT_REMOVE_ADS);
    }

    public void BuyRemoveAdsHalfPrice()
    {
        BuyProductID(PRODUCT_REMOVE_ADS_HALF_PRICE);
    }

    public void RestoreRemoveAds()
    {
        // Must only be called after OnInitialized, because m_StoreController is null before that
        // and this line would throw.
        Product product = m_StoreController.products.WithID(PRODUCT_REMOVE_ADS);

        // If the look up found a product for this device's store and that product has a receipt ... 
        if (product != null && product.hasReceipt)
        {
            // A receipt only ever sets the flag; a missing receipt leaves any earlier value as it
            // is.
            removeAdsIsPurchased = true;
        }
    }

    public void RestoreRemoveAdsHalfPrice()
    {
        Product product = m_StoreController.products.WithID(PRODUCT_REMOVE_ADS_HALF_PRICE);

        // If the look up found a product for this device's store and that product has a receipt ... 
        if (product != null && product.hasReceipt)
        {
            removeAdsIsPurchased = true;
        }
    }

    #region Base Purchasing

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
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
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    #endregion

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Assumes both products are in the store's collection; WithID returns null for an unknown
        // id and this line would throw.
        getRemoveAdsPrice = m_StoreController.products.WithID(PRODUCT_REMOVE_ADS).metadata.localizedPriceString;
        getRemoveAdsHalfPricePrice = m_StoreController.products.WithID(PRODUCT_REMOVE_ADS_HALF_PRICE).metadata.localizedPriceString;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison, so ids must match exactly, case included.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_REMOVE_ADS, StringComparison.Ordinal))
        {
            removeAdsIsPurchased = true;

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_REMOVE_ADS_HALF_PRICE, StringComparison.Ordinal))
        {
            removeAdsIsPurchased = true;

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            // Still returns Complete below, so an unrecognized purchase is finished and not
            // delivered again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Logs the store-specific id, which can differ from the id passed to BuyProductID.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
    #endregion
}

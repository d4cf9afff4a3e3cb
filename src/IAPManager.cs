/*
 * Connects the game to Unity IAP. It sells one non-consumable no-ads product and three consumable
 * coin packs. Start begins initialization only when the static store controller is still unset.
 * OnInitialized then stores the controller and extension provider, and BuyProductID and
 * RestorePurchases need both before they do anything. ProcessPurchase writes the purchase into
 * PlayerPrefs, either the "boughtAds" flag or the "currency" total. It then updates the UI of the
 * active scene through the MainMenuManager, ButtonManager and UI_Manager singletons.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These ids are registered with the store in InitializePurchasing, and ProcessPurchase matches
    /// incoming purchases against them with an exact ordinal comparison.
    /// </summary>
    public static string PRODUCT_NO_ADS = "noads";
    public static string PRODUCT_1000_YUCOIN = "1000yucoins";
    public static string PRODUCT_2500_YUCOIN = "2500yucoins";

    public static string PRODUCT_6000_YUCOIN = "6000yucoins";
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
    /// <summary>
    /// These fields are static, so they outlive any one IAPManager object. A later instance sees a
    /// non-null controller and skips initialization again.
    /// </summary>
    private static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider;
    public GameObject removeAdButton;
    static System.Action<bool> ad;

    /// <summary>
    /// Awake assigns this on every instance, so the most recently awakened IAPManager wins.
    /// </summary>
    public static IAPManager Instance { set; get; }

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (m_StoreController == null)
        {
            this.InitializePurchasing();
        }

        // The flag is set in ProcessPurchase. The button is hidden only when the active scene is
        // MainMenu.
        if (PlayerPrefs.GetInt("boughtAds") == 1)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                removeAdButton.SetActive(false);
            }
        }
    }

    public void InitializePurchasing()
    {
        // Once the controller and extensions are stored, repeat calls return early instead of
        // registering the products again.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_1000_YUCOIN, ProductType.Consumable);
        builder.AddProduct(PRODUCT_2500_YUCOIN, ProductType.Consumable);

        builder.AddProduct(PRODUCT_6000_YUCOIN, ProductType.Consumable);
        // Initialization is asynchronous and reports back through OnInitialized or
        // OnInitializeFailed. Until OnInitialized runs, IsInitialized stays false and BuyProductID
        // only logs a failure.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoAds()
    {
        BuyProductID(PRODUCT_NO_ADS);
    }

    public void Buy1000YuCoin()
    {
        BuyProductID(PRODUCT_1000_YUCOIN);
    }

    public void Buy2500YuCoin()
    {
        BuyProductID(PRODUCT_2500_YUCOIN);
    }

    public void Buy6000YuCoin()
    {
        BuyProductID(PRODUCT_6000_YUCOIN);
    }

    /// <summary>
    /// Used by the four Buy methods. It only logs and returns when the store is not ready or the id
    /// is unknown or unavailable. Otherwise the result arrives later through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is tried only on iPhone and macOS players. The callback only logs the result
        // flag.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    void Update()
    {
        // While the reference is null, including when its object was destroyed by a scene change,
        // this searches by name each frame for an object called "RemoveAds".
        if (removeAdButton == null)
        {
            removeAdButton = GameObject.Find("RemoveAds"); 
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    //
    // --- IStoreListener
    // 
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The ordinal comparison is case-sensitive, so an id must match character for character.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("boughtAds", 1);
            print("You just bought NO ADS!");

            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                MainMenuManager.Instance.ThankYou(); 
                removeAdButton.SetActive(false);
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_1000_YUCOIN, StringComparison.Ordinal))
        {
            // For example, a stored balance of 250 becomes 1250. In the Main scene the coin card
            // is swapped for the thank-you card after ClickedYes runs.
            PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") + 1000);
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                MainMenuManager.Instance.UpdateCurrency();
                MainMenuManager.Instance.ThankYou();


            }
            else if (SceneManager.GetActiveScene().name == "Main")
            {
                ButtonManager.Instance.ClickedYes();
                UI_Manager.Instance.BuyYuCoinCard.SetActive(false);
                UI_Manager.Instance.ThankYouCard.SetActive(true);
            }

            print("You just acquired 1000 YuCoin!");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_2500_YUCOIN, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") + 2500);
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                MainMenuManager.Instance.UpdateCurrency(); 
                MainMenuManager.Instance.ThankYou();

            }
            else if (SceneManager.GetActiveScene().name == "Main")
            {
                ButtonManager.Instance.ClickedYes();
                UI_Manager.Instance.BuyYuCoinCard.SetActive(false);
                UI_Manager.Instance.ThankYouCard.SetActive(true);
            }

            print("You just acquired 2500 YuCoin!");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_6000_YUCOIN, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") + 6000);
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                MainMenuManager.Instance.UpdateCurrency();
                MainMenuManager.Instance.ThankYou();

            }
            else if (SceneManager.GetActiveScene().name == "Main")
            {
                ButtonManager.Instance.ClickedYes();
                UI_Manager.Instance.BuyYuCoinCard.SetActive(false);
                UI_Manager.Instance.ThankYouCard.SetActive(true);
            }

            print("You just acquired 6000 YuCoin!");
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Every branch returns Complete, including an unrecognized id, which tells Unity IAP the
        // transaction is finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The log uses the store-specific id, which can differ from the ids compared in
        // ProcessPurchase.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

/*
 * Wraps the iOS in-app purchase manager for four gold packs and an ad-removal product. init
 * registers the product ids and event handlers once, then loads the store on every call. A
 * finished transaction reaches OnTransactionComplete. Purchases go to BuyProducts, which credits
 * gold, sets the no-ads flag and reports revenue. Restores go to Restored, which credits gold or
 * sets the flag without reporting.
 */
using UnityEngine;
public class IOSPaymentManager{
    /// <summary>
    /// Guards against registering products and adding handlers twice, because a handler added twice
    /// would run twice per event.
    /// </summary>
    private static bool IsInitialized = false;

    public const string GOLDS_600 = "com.zenlalor.whatjump.600";
    public const string GOLDS_1400 = "com.zenlalor.whatjump.1400";
    public const string GOLDS_3600 = "com.zenlalor.whatjump.3600";
    public const string GOLDS_5600 = "com.zenlalor.whatjump.5600";
	public const string NO_ADS = "com.zenlalor.whatjump.noads";

    public static void init()
    {
        if (!IOSPaymentManager.IsInitialized)
        {
            IOSInAppPurchaseManager.Instance.addProductId(GOLDS_600);
            IOSInAppPurchaseManager.Instance.addProductId(GOLDS_1400);
            IOSInAppPurchaseManager.Instance.addProductId(GOLDS_3600);
            IOSInAppPurchaseManager.Instance.addProductId(GOLDS_5600);
			IOSInAppPurchaseManager.Instance.addProductId(NO_ADS);

            IOSInAppPurchaseManager.OnVerificationComplete += IOSPaymentManager.HandleOnVerificationComplete;
            IOSInAppPurchaseManager.OnTransactionComplete += new System.Action<IOSStoreKitResult>(IOSPaymentManager.OnTransactionComplete);
			IOSInAppPurchaseManager.OnRestoreComplete += new System.Action<IOSStoreKitRestoreResult>(IOSPaymentManager.OnRestoreComplete);
            IOSPaymentManager.IsInitialized = true;
        }
        IOSInAppPurchaseManager.Instance.loadStore();
    }

    /// <summary>
    /// Only starts a purchase; crediting happens later through OnTransactionComplete.
    /// </summary>
    public static void buyItem(string productId)
    {
        IOSInAppPurchaseManager.Instance.buyProduct(productId);
    }
    /// <summary>
    /// Maps a store product id to a report name, a price in cents and a gold amount; for the 1400
    /// pack, 199 cents is reported as 1.99 and 1400 gold is added.
    /// </summary>
    public static void BuyProducts(string productIdentifier, Umeng.GA.PaySource payType = Umeng.GA.PaySource.AppStore)
    {

        // An unknown id keeps these defaults, so zero gold is added and a zero-value payment named
        // "null" is reported.
        string productId = "null";
        int consumeValue = 0;
        int rewardGolds = 0;


        switch (productIdentifier)
        {
            case GOLDS_600:
                productId = "600_Golds";
                consumeValue = 99;
                rewardGolds = 600;
                break;
            case GOLDS_1400:
                productId = "1400_Golds";
                consumeValue = 199;
                rewardGolds = 1400;
                break;
            case GOLDS_3600:
                productId = "3600_Golds";
                consumeValue = 499;
                rewardGolds = 3600;
                break;
            case GOLDS_5600:
                productId = "5600_Golds";
                consumeValue = 699;
                rewardGolds = 5600;
                break;
			// No gold is given here: rewardGolds stays 0, and the ad flag is set on Main.
			case NO_ADS:
                productId = "NO_ADS";
                consumeValue = 199;
                Umeng.GA.Pay(1.99d, payType, productId, 1, 1);
                Main.instance.isNoAds = true;
                break;
        }

        Main.instance.mainUIMediator.PlushGold(rewardGolds);
        // The price is converted from cents to currency units before it is reported.
        Umeng.GA.Pay((double)consumeValue * 0.01d, payType, productId, 1, (double)rewardGolds);

        string type = "gold";

        if (productIdentifier == NO_ADS)
        {
            type = productId;
        }
    }

    /// <summary>
    /// Restores credit gold by the same amounts as purchases but send no payment report.
    /// </summary>
    private static void Restored(string productIdentifier)
    {
        switch (productIdentifier)
        {
            case GOLDS_600:
                Main.instance.mainUIMediator.PlushGold(600);
                break;
            case GOLDS_1400:
                Main.instance.mainUIMediator.PlushGold(1400);
                break;
            case GOLDS_3600:
                Main.instance.mainUIMediator.PlushGold(3600);
                break;
            case GOLDS_5600:
                Main.instance.mainUIMediator.PlushGold(5600);
                break;
			case NO_ADS:
                Main.instance.isNoAds = true;
                break;
        }
    }
    private static void OnTransactionComplete(IOSStoreKitResult response)
    {
        Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + response.State);
        // Deferred is left without any action, so nothing is credited for it.
        switch (response.State)
        {

            //product is restored by user
            case InAppPurchaseState.Restored:
                IOSPaymentManager.Restored(response.ProductIdentifier);

                break;
            //product is purchased
            case InAppPurchaseState.Purchased:
                IOSPaymentManager.BuyProducts(response.ProductIdentifier, Umeng.GA.PaySource.AppStore);

                break;
            case InAppPurchaseState.Deferred:
                //product is in deferred state

                break;

            //product purchase faild
            case InAppPurchaseState.Failed:
                // Failed only logs the error code and changes no state.
                Debug.Log("Transaction failed with error, code: " + response.Error.Code);
                Debug.Log("Transaction failed with error, description: ");

                break;
        }
    }
    private static void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        
    }
    private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response)
    {
        // Verification results are only logged.
        UnityEngine.Debug.Log("ORIGINAL JSON: " + response.originalJSON);
    }

}

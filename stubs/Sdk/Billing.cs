// Stand-in for the store SDKs (Stan's Assets iOS/Android native billing): every purchase is answered failed.
// iOS:     IOSInAppPurchaseManager.Instance.buyProduct(id) -> static event OnTransactionComplete(IOSStoreKitResult)
//          at once, State = InAppPurchaseState.Failed (Error.Code 2), or Purchased if the test hook says paid.
// Android: AndroidInAppPurchaseManager.Instance.Purchase(sku) -> instance event
//          ActionProductPurchased(BillingResult { IsSuccess, Sku, Message }) at once, IsSuccess false unless the
//          test hook says paid; a paid sku enters Instance.Inventory, so Inventory.IsProductPurchased(sku) turns true.
// Test-only hooks (nothing in src/ or example/ sets them): IOSInAppPurchaseManager.PaidAnswer and
// AndroidInAppPurchaseManager.PaidAnswer, `public static Func<string, bool>`, null by default (= unpaid);
// when set, a purchase of a product id for which it returns true is answered paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitError
{
    public int Code;
}

public class IOSStoreKitResult
{
    public string ProductIdentifier = "";
    public InAppPurchaseState State = InAppPurchaseState.Failed;
    public IOSStoreKitError Error = new IOSStoreKitError();
}

public class IOSStoreKitRestoreResult
{
    public IOSStoreKitError Error = new IOSStoreKitError();
}

public class IOSStoreKitVerificationResponse
{
    public string originalJSON = "";
    public string productIdentifier = "";
}

public class IOSInAppPurchaseManager
{
    public static Func<string, bool> PaidAnswer;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;
    static IOSInAppPurchaseManager _instance;
    public static IOSInAppPurchaseManager Instance { get { return _instance ?? (_instance = new IOSInAppPurchaseManager()); } }

    public readonly List<string> productIds = new List<string>();

    public void addProductId(string productId)
    {
        if (!productIds.Contains(productId)) productIds.Add(productId);
    }

    public void loadStore()
    {
        Engine.Log("App Store: store loaded (" + productIds.Count + " products)");
    }

    public void buyProduct(string productId)
    {
        IOSStoreKitResult result = new IOSStoreKitResult { ProductIdentifier = productId };
        if (PaidAnswer != null && PaidAnswer(productId)) result.State = InAppPurchaseState.Purchased;
        else result.Error = new IOSStoreKitError { Code = 2 };
        Engine.Log("App Store: buy " + productId + " -> " + result.State);
        if (OnTransactionComplete != null) OnTransactionComplete(result);
    }
}

public class BillingResult
{
    public bool IsSuccess;
    public string Sku = "";
    public string Message = "";
}

public class AndroidInventory
{
    readonly HashSet<string> _purchased = new HashSet<string>();
    public bool IsProductPurchased(string sku) { return _purchased.Contains(sku); }
    public void AddPurchase(string sku) { _purchased.Add(sku); }
}

public class AndroidInAppPurchaseManager
{
    public static Func<string, bool> PaidAnswer;
    static AndroidInAppPurchaseManager _instance;
    public static AndroidInAppPurchaseManager Instance { get { return _instance ?? (_instance = new AndroidInAppPurchaseManager()); } }

    public event Action<BillingResult> ActionProductPurchased;
    public readonly AndroidInventory Inventory = new AndroidInventory();

    public void Purchase(string sku)
    {
        BillingResult result = new BillingResult { Sku = sku };
        result.IsSuccess = PaidAnswer != null && PaidAnswer(sku);
        result.Message = result.IsSuccess ? "Purchased" : "Payment not made";
        if (result.IsSuccess) Inventory.AddPurchase(sku);
        Engine.Log("Google Play: purchase " + sku + " -> " + (result.IsSuccess ? "paid" : "failed"));
        if (ActionProductPurchased != null) ActionProductPurchased(result);
    }
}

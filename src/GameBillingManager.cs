using UnityEngine;

// Buys through the Android store; a paid answer is granted by IOSPaymentManager.BuyProducts.
public class GameBillingManager {

    public static void purchase(string sku) {
        AndroidInAppPurchaseManager manager = AndroidInAppPurchaseManager.Instance;
        // Removed first so the handler is registered once however often a purchase is asked.
        manager.ActionProductPurchased -= OnProductPurchased;
        manager.ActionProductPurchased += OnProductPurchased;
        manager.Purchase(sku);
    }

    private static void OnProductPurchased(BillingResult result) {
        if (!result.IsSuccess) {
            Debug.Log("purchase failed: " + result.Sku + " " + result.Message);
            return;
        }
        // Umeng has no Google Play source; Source9 stands for it.
        IOSPaymentManager.BuyProducts(result.Sku, Umeng.GA.PaySource.Source9);
    }
}

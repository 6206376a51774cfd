/*
 * Runs the gold shop panel. The video button asks Main for the ten-gold video ad, and the four
 * purchase buttons map to product ids that go through GameBillingManager. Closing the panel
 * returns to the shop view.
 */
using UnityEngine;

public class GoldShopMediator {

    private GoldShopView _view;

    public GoldShopMediator(GoldShopView view) {
        _view = view;
        init();
        UpdateStringText();
        Close();
    }

    private void init() {
        UIEventListener.Get(_view.playVideoButton).onClick = OnPlayVideo;
        UIEventListener.Get(_view.closeButton).onClick = OnReturnShop;
        // All four buttons share OnPurchase, which tells them apart by the clicked object.
        UIEventListener.Get(_view.purchaseButton1).onClick = OnPurchase;
        UIEventListener.Get(_view.purchaseButton2).onClick = OnPurchase;
        UIEventListener.Get(_view.purchaseButton3).onClick = OnPurchase;
        UIEventListener.Get(_view.purchaseButton4).onClick = OnPurchase;
    }

    public void UpdateStringText() {
        _view.titleText.text = StringUtil.GetText("gold shop");
        _view.watchVideoText.text = StringUtil.GetText("watch video");
        _view.moreText.text = StringUtil.GetText("more");
    }

    public void ShowView() {
        _view.gameObject.SetActive(true);
        // The button animation replays each time the panel opens.
        _view.buttonAnimation.Play();
    }

    public void Close() {
        _view.gameObject.SetActive(false);
    }

    private void OnPlayVideo(GameObject go) {
        playClickSound();
        Main.instance.ShowGetTenGoldsVedioAds();
    }

    private void OnPurchase(GameObject go) {
        playClickSound();
        // purchaseButton1, like any unmatched object, buys GOLDS_600; buttons 2 to 4 buy
        // GOLDS_1400, GOLDS_3600 and GOLDS_5600.
        string sku = IOSPaymentManager.GOLDS_600;
        if (go == _view.purchaseButton2)
            sku = IOSPaymentManager.GOLDS_1400;
        else if (go == _view.purchaseButton3)
            sku = IOSPaymentManager.GOLDS_3600;
        else if (go == _view.purchaseButton4)
            sku = IOSPaymentManager.GOLDS_5600;
        GameBillingManager.purchase(sku);
    }

    private void OnReturnShop(GameObject go) {
        playClickSound();
        Close();
        Main.instance.shopMediator.ShowView();
    }

    private void playClickSound() {
        AudioManager.instance.Play("button", 4);
    }
}

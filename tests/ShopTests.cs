/*
 * Opens the shop from the start view and buys roles with gold set through prefs, then drives the
 * gold shop and both in-app purchase managers, whose answers are set through PaidAnswer. Browse
 * centres a role by dragging the roles container, after which the shop's name, price and buttons
 * describe that role. Each purchase ends in totalGold, goldCount, isNoAds, noAds1 or the banner
 * flag, which the tests read back. GameTest clears both PaidAnswer fields and the Android store
 * before each test.
 */
using System;
using System.Reflection;
using Heyzap;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    const string Shop = "tap startView/shopButton";

    // Drags the roles so that the given one comes to the centre.
    void Browse(int roleId)
    {
        // The role's local x inside the container plus the container's own x gives the role's
        // offset from the centre. The drag goes the opposite way, times 100, and half a second
        // lets the container settle.
        float x = Find("rolesContainer/" + roleId).transform.localPosition.x + Find("rolesContainer").transform.localPosition.x;
        Do("drag shopView/rolesContainer " + (-x * 100), "wait 0.5");
    }

    [Fact]
    public void ShopOpensOnRandomUnlockAndBuysARole()
    {
        StartGame("goldCount=1000");
        Do(Shop, "wait 2");
        Assert.True(Active("shopView") && !Active("startView") && !Active("player"));
        // The first role model, 8866, is the random-unlock entry, and the shop opens centred on
        // it.
        Assert.Equal(8866, main.roleModels[0].id);
        Assert.Equal("Random unlock", Text("shopView/roleName"));
        Assert.True(Active("shopView/randomUnlockRoleButton") && !Active("shopView/PlayButton"));
        Browse(102);
        Assert.Equal("Watermelon", Text("shopView/roleName"));
        // Watermelon costs 400, so 1000 gold leaves 600. The unlock is saved as a |102,1| unit,
        // and the counter reads 1/62.
        Assert.Equal("400", Text("shopView/price"));
        Assert.True(Active("rolesContainer/102/lockState") && Active("shopView/unlockButton"));
        Do("tap shopView/unlockButton");
        Assert.Equal(600, PlayerPrefs.GetInt("goldCount"));
        Assert.Contains("|102,1|", PlayerPrefs.GetString("rolesUnlockInfo3"));
        Assert.Equal("1/62", Text("shopView/unlockRoleNumberLabel"));
        Assert.True(Active("rolesContainer/102/unlockState") && !Active("rolesContainer/102/lockState"));
        // Once bought, the role spins and the play button replaces the unlock button.
        Assert.True(Active("shopView/PlayButton") && Find("rolesContainer/102").GetComponent<Spin>().enabled);
        Do("tap shopView/returnHomeButton", "wait 2");
        Assert.True(Active("startView") && !Active("shopView"));
    }

    [Fact]
    public void TooLittleGoldOrAMilestoneRoleBuysNothing()
    {
        StartGame("goldCount=399");
        Do(Shop, "wait 2");
        Browse(102);
        // With 399 gold, one short of the 400 price, neither tap unlocks role 102 or changes the
        // gold, but both still play the button sound.
        Do("tap shopView/unlockButton", "tap shopView/randomUnlockRoleButton");
        Assert.False(main.GetRoleInfoById(102).isUnlock);
        Assert.Equal(399, main.totalGold);
        Assert.True(Logged("play once button"));
        StartGame("goldCount=1000");
        Do(Shop, "wait 2");
        // Role 100 is unlocked by reaching a score of 50, not by a price. The shop shows needScore
        // instead of the price, and the unlock button buys nothing even with 1000 gold.
        Browse(100);
        Assert.True(Active("shopView/needScoreContainer") && !Active("shopView/priceContainer"));
        Assert.Equal("50", Text("shopView/needScore"));
        Do("tap shopView/unlockButton");
        Assert.False(main.GetRoleInfoById(100).isUnlock);
        Assert.Equal(1000, main.totalGold);
    }

    [Fact]
    public void RandomUnlockByButtonThenByTheGift()
    {
        StartGame("goldCount=450");
        Do(Shop, "wait 2", "tap shopView/randomUnlockRoleButton");
        // A random unlock costs 200, so 450 gold leaves 250.
        Assert.Equal(250, main.totalGold);
        Assert.Equal("1/62", Text("shopView/unlockRoleNumberLabel"));
        // While the roll runs, the 8866 entry and the drag collider are hidden; both come back
        // within 1.8 seconds.
        Assert.False(Active("rolesContainer/8866") || Active("shopView/dragCollider"));
        Do("wait 1.8");
        Assert.True(Active("rolesContainer/8866") && Active("shopView/dragCollider"));
        // Clicking the 8866 entry's unlockState starts another random unlock, taking 250 down to
        // 50. A further click with 50 gold spends nothing.
        Do("click rolesContainer/8866/unlockState", "wait 2");
        Assert.Equal(50, main.totalGold);
        Assert.Equal("2/62", Text("shopView/unlockRoleNumberLabel"));
        Do("click rolesContainer/8866/unlockState");
        Assert.Equal(50, main.totalGold);
    }

    [Fact]
    public void PlayStartsARunWithTheCentredRole()
    {
        StartGame("goldCount=400");
        // The role object shown before entering the shop is kept here. Once play starts with role
        // 102 it is destroyed, which Unity's bool conversion reports as false.
        GameObject shown = Find("player/role");
        Assert.True(shown);
        Do(Shop, "wait 2");
        Browse(102);
        Do("tap shopView/unlockButton", "tap shopView/PlayButton", "wait 2");
        Assert.False(Active("shopView"));
        Assert.True(Active("player"));
        // The centred role's id is saved as the selection, and its model resource name is
        // watermelon.
        Assert.Equal(102, PlayerPrefs.GetInt("currentSelectRoleId"));
        Assert.Equal("watermelon", main.currentSelectRole.modelResoundName);
        Assert.False(shown);
        Assert.True(Active("player/role"));
        Assert.True(Logged("start level"));
    }

    [Fact]
    public void GoldShopVideoGivesFifteenAndCloseReturnsToShop()
    {
        StartGame();
        Do(Shop, "wait 2", "tap shopView/openPayButton", "wait 2");
        Assert.True(Active("goldShopView") && !Active("shopView"));
        Do("tap goldShopView/playVideoButton");
        // The video reward is 15 gold, saved to goldCount and shown in the reward view.
        Assert.Equal(15, PlayerPrefs.GetInt("goldCount"));
        Assert.Equal("+15", Text("rewardView/addGoldLabel"));
        Do("tap goldShopView/closeButton", "wait 1");
        Assert.True(Active("shopView") && !Active("goldShopView"));
    }

    [Fact]
    public void UnpaidPurchasesGrantNothing()
    {
        StartGame();
        // With no PaidAnswer, no-ads, purchase buttons 1 and 4 and a direct iOS buy of GOLDS_600
        // all fail. The log must name GOLDS_5600 as failed with error code 2, the gold stays 0,
        // and the banner and the no-ads button stay.
        Do(Shop, "wait 2", "tap shopView/noAdsButton", "tap shopView/openPayButton", "wait 2");
        Do("tap goldShopView/purchaseButton1", "tap goldShopView/purchaseButton4");
        IOSPaymentManager.init();
        IOSPaymentManager.buyItem(IOSPaymentManager.GOLDS_600);
        Assert.True(Logged("purchase " + IOSPaymentManager.GOLDS_5600 + " -> failed") && Logged("Transaction failed with error, code: 2"));
        Assert.Equal(0, main.totalGold);
        Assert.False(main.isNoAds);
        Assert.True(HZBannerAd.shown && Find("shopView/noAdsButton").activeSelf);
    }

    [Fact]
    public void PaidAndroidAnswerGrantsGoldAndNoAds()
    {
        StartGame();
        // An Android answer of true for every sku buys no-ads at once and hides its button.
        AndroidInAppPurchaseManager.PaidAnswer = sku => true;
        Do(Shop, "wait 2", "tap shopView/noAdsButton");
        Assert.True(main.isNoAds && !HZBannerAd.shown && !Active("shopView/noAdsButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("noAds1"));
        // Two taps on purchase button 3 give 7200 gold, 3600 each, because each purchase grants
        // again.
        Do("tap shopView/openPayButton", "wait 2", "tap goldShopView/purchaseButton3", "tap goldShopView/purchaseButton3");
        Assert.Equal(7200, PlayerPrefs.GetInt("goldCount"));
    }

    [Fact]
    public void PaidIOSAnswerGrantsGoldAndNoAdsOnce()
    {
        StartGame();
        IOSPaymentManager.init();
        // Calling init twice still leaves five product ids, so a repeated init adds no duplicates.
        IOSPaymentManager.init();
        Assert.Equal(5, IOSInAppPurchaseManager.Instance.productIds.Count);
        IOSInAppPurchaseManager.PaidAnswer = id => true;
        IOSPaymentManager.buyItem(IOSPaymentManager.GOLDS_1400);
        Assert.Equal(1400, main.totalGold);
        // Buying NO_ADS sets isNoAds and hides the banner without changing the gold.
        IOSPaymentManager.buyItem(IOSPaymentManager.NO_ADS);
        Assert.True(main.isNoAds && !HZBannerAd.shown);
        Assert.Equal(1400, main.totalGold);
    }

    [Theory]
    [InlineData(InAppPurchaseState.Restored, IOSPaymentManager.GOLDS_3600, 3600, false)]
    [InlineData(InAppPurchaseState.Restored, IOSPaymentManager.NO_ADS, 0, true)]
    [InlineData(InAppPurchaseState.Deferred, IOSPaymentManager.GOLDS_600, 0, false)]
    [InlineData(InAppPurchaseState.Failed, IOSPaymentManager.NO_ADS, 0, false)]
    public void EachTransactionStateGrantsAsItSays(InAppPurchaseState state, string id, int gold, bool noAds)
    {
        StartGame();
        IOSPaymentManager.init();
        // The private static OnTransactionComplete callback is read by reflection and called with
        // a built result, so no store is involved. Restored grants like a purchase, while Deferred
        // and Failed grant nothing, and only Failed logs the failure.
        var answer = (Action<IOSStoreKitResult>)typeof(IOSInAppPurchaseManager)
            .GetField("OnTransactionComplete", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        answer(new IOSStoreKitResult { ProductIdentifier = id, State = state });
        Assert.Equal(gold, main.totalGold);
        Assert.Equal(noAds, main.isNoAds);
        Assert.Equal(state == InAppPurchaseState.Failed, Logged("Transaction failed"));
    }
}

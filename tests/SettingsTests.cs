/*
 * Opens the setting view from the start view and checks each of its buttons by the sprites,
 * labels, quality level, audio state and log lines they leave, along with the start view's ranking
 * and everyPlay buttons. Open clears the log once the view shows, so Logged sees only what the
 * later taps produce. The device model is a static engine value, so the quality test swaps it only
 * while the game starts and puts it back afterwards; the system language is reset by GameTest's
 * constructor.
 */
using Heyzap;
using UnityEngine;
using Xunit;

// Settings (SettingMediator), languages (StringUtil) and the start view's other buttons.
public class SettingsTests : GameTest
{
    /// <summary>
    /// Path prefix for everything under the setting view.
    /// </summary>
    const string S = "settingView/";

    string Sprite(string path) { return Find(path).GetComponent<UISprite>().spriteName; }

    Main Open(params string[] prefs)
    {
        StartGame(prefs);
        // The one-second wait lets the start view finish showing before the setting button is
        // tapped.
        Do("wait 1", "tap startView/settingButton");
        Assert.True(Active("settingView"));
        log.Clear();
        return main;
    }

    [Fact]
    public void MusicButtonStopsAndResumesTheBackgroundEffect()
    {
        Open();
        // One tap stops both the scene's background effect and the start view's music, logs
        // stopping normalBg and swaps the button's sprite. A second tap resumes both and swaps the
        // sprite back.
        Do("tap " + S + "musicButton");
        Assert.False(main.backgroundMusicEffect.isPlaying);
        Assert.False(main.startView.backgroundMusic.isPlaying);
        Assert.True(Logged("sound: stop normalBg"));
        Assert.Equal("音乐关", Sprite(S + "musicButton"));
        Do("tap " + S + "musicButton");
        Assert.True(main.backgroundMusicEffect.isPlaying);
        Assert.True(main.startView.backgroundMusic.isPlaying);
        Assert.Equal("音乐开", Sprite(S + "musicButton"));
    }

    [Fact]
    public void SoundsButtonSilencesSoundsUntilTurnedOnAgain()
    {
        Open();
        // The view is closed and reopened to show that the off state survives this. No one-shot
        // sound may be logged along the way, including the taps' own button sounds.
        Do("tap " + S + "soundsBUtton", "tap " + S + "closeButton", "tap startView/settingButton");
        Assert.Equal("音效关", Sprite(S + "soundsBUtton"));
        Assert.False(Logged("sound: play once"));
        // Turning sounds back on plays the button sound for that very tap.
        Do("tap " + S + "soundsBUtton");
        Assert.Equal("音效开", Sprite(S + "soundsBUtton"));
        Assert.True(Logged("sound: play once button"));
    }

    [Fact]
    public void QualityButtonCyclesNormalBestFast()
    {
        Open();
        Assert.Equal("Quality: Normal", Text(S + "showShadowLabel"));
        // Taps move Normal to Best, Best to Fast and Fast back to Normal, giving quality levels 2,
        // 0 and 1. Only Best gives hard light shadows, and it is also the only setting that turns
        // the player's shadow object off.
        string[] labels = { "Best", "Fast", "Normal" };
        int[] levels = { 2, 0, 1 };
        for (int i = 0; i < 3; i++)
        {
            Do("tap " + S + "shadowToggleButton");
            Assert.Equal("Quality: " + labels[i], Text(S + "showShadowLabel"));
            Assert.Equal(levels[i], QualitySettings.GetQualityLevel());
            Assert.Equal(i == 0 ? LightShadows.Hard : LightShadows.None, main.scenelight.shadows);
            Assert.Equal(i != 0, main.playerCube.playerShadows.activeSelf);
        }
    }

    [Theory]
    [InlineData("Google Pixel", 2, "Best")]       // the last row
    [InlineData("iPhone5", 1, "Normal")]          // not listed (a prefix of a listed model)
    public void StartQualityComesFromTheDeviceTable(string device, int level, string label)
    {
        string was = SystemInfo.deviceModel;
        // The model is swapped only around StartGame, where the start quality is chosen, and the
        // finally block restores it even if the start throws.
        SystemInfo.deviceModel = device;
        try { StartGame(); } finally { SystemInfo.deviceModel = was; }
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal("Quality: " + label, Text(S + "showShadowLabel"));
    }

    [Fact]
    public void LanguageButtonChangesTheTextsOfEveryScreen()
    {
        Open();
        // One tap from English moves to CN and relabels the setting, shop, gold shop, reward and
        // game over views at once, including views that are not open.
        Do("tap " + S + "languegeButton");
        Assert.Equal("CN", Text(S + "languegeText"));
        Assert.Equal("选项", Text(S + "titleText"));
        Assert.Equal("画质: 普通", Text(S + "showShadowLabel"));
        Assert.Equal("分数", Text("shopView/needScoreText"));
        Assert.Equal("金币商店", Text("goldShopView/titleText"));
        Assert.Equal("免费礼物", Text("rewardView/freeGiftText"));
        Assert.Equal("最高分", Text("gameOverView/bestText"));
    }

    [Fact]
    public void LanguageOrderWrapsRoundAndTraditionalIsOnlyLeftFromSimplified()
    {
        // Starting in simplified Chinese picks CN. The fourteen taps show TN following CN only
        // this once; after that the order runs NL through EN to CN, and CN then leads to NL.
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        Open();
        Assert.Equal("选项", Text(S + "titleText"));
        string seen = "";
        for (int i = 0; i < 14; i++)
        {
            Do("tap " + S + "languegeButton");
            seen += Text(S + "languegeText") + " ";
        }
        Assert.Equal("TN NL TR DE RU FR JP KR PT ES IT EN CN NL ", seen);
        // The last tap lands on NL, so the title shows that language's text.
        Assert.Equal("Opties", Text(S + "titleText"));
    }

    [Fact]
    public void HelpClosesSettingsAndReplaysTheGuide()
    {
        // With the guide already done, help must close both the setting and start views and set
        // needGuide again, and six seconds later the first guide tip shows.
        Open("isGuide3=0");
        Assert.False(main.needGuide);
        Do("tap " + S + "helpButton", "wait 6");
        Assert.False(Active("settingView"));
        Assert.False(Active("startView"));
        Assert.True(main.needGuide);
        Assert.Equal("Tap to jump", Text("guideView/textLabel"));
    }

    [Fact]
    public void RestoreGrantsNoAdsOnlyWhenTheStoreHoldsIt()
    {
        Open();
        // The Android store starts empty, so restore grants nothing and the banner stays. Once
        // NO_ADS is in its inventory, restore sets isNoAds, saves noAds1 as 1 and hides the
        // banner.
        Do("tap " + S + "restoreButton");
        Assert.False(main.isNoAds);
        Assert.True(HZBannerAd.shown);
        AndroidInAppPurchaseManager.Instance.Inventory.AddPurchase(IOSPaymentManager.NO_ADS);
        Do("tap " + S + "restoreButton");
        Assert.True(main.isNoAds);
        Assert.Equal(1, PlayerPrefs.GetInt("noAds1"));
        Assert.False(HZBannerAd.shown);
    }

    [Fact]
    public void RecordingButtonsSwapAndTheSettingButtonBlinksMeanwhile()
    {
        Open();
        UISprite blink = Find("startView/settingButton").GetComponent<UISprite>();
        Do("tap " + S + "startRecordingButton", "wait 0.5");
        Assert.True(Active(S + "stopRecordingButton"));
        Assert.False(Active(S + "startRecordingButton"));
        // While recording, the setting button's sprite fades below full alpha. Stopping disables
        // its TweenAlpha and leaves alpha at exactly 1.
        Assert.True(blink.alpha < 1);
        Do("tap " + S + "stopRecordingButton", "wait 1");
        Assert.True(Active(S + "startRecordingButton"));
        Assert.False(Active(S + "stopRecordingButton"));
        Assert.False(Find("startView/settingButton").GetComponent<TweenAlpha>().enabled);
        Assert.Equal(1f, blink.alpha);
    }

    [Fact]
    public void RankingShowsTheLeaderboardAndEveryPlayTheAdsTestSuite()
    {
        StartGame();
        Do("wait 1", "tap startView/rankingButton", "tap startView/everyPlayButton");
        // Both button effects are read from log lines naming the leaderboard and the test suite
        // call.
        Assert.True(Logged("Google Play: show leaderboard " + Main.googlePlayLeaderBoardName));
        Assert.True(Logged("Heyzap: ShowMediationTestSuite"));
    }
}

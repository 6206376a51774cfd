/*
 * Checks what follows the player's death in a run. Each test starts the game on saved prefs and
 * presses start. It seeds Random so the offer after death is known, then kills the player with a
 * touch on the first enemy's box. The test then drives the reward and game-over views by taps and
 * waits, and reads labels, active objects, saved prefs, pending invokes and the log.
 */
using System;
using Heyzap;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    // A normal run (guide done) on the saved prefs, then the player hits the first enemy's box.
    void Run(params string[] prefs)
    {
        StartGame(prefs);
        Do("wait 1", "tap startView/startButton", "wait 2");
    }

    // Seed: the next Random.Range(0, 10) in gameOverType; 1 gives 2 (PLAY_VIDEO), 0 gives 7 (NONE).
    void Die(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Do("touch player 101/box1(Clone)", "wait 1");
    }

    int Gold { get { return int.Parse(Text("mainUIView/goldCountLabel")); } }

    [Fact]
    public void RevivalKeepsTheScoreAndIsOfferedOncePerRun()
    {
        Run("isGuide3=0");
        // Scores one point before dying, so the score the revival keeps is 1.
        Do("touch player 101/enemyScoreCollision");
        Die();
        Assert.True(Active("rewardView/reviewTips"));
        Do("tap rewardView/playVideoPanelButton");
        Assert.True(Logged("incentivized ad shown"));
        Assert.False(main.playerCube.isRoleOver);
        Assert.False(Active("gameOverView"));
        Assert.Equal("1", Text("mainUIView/playerScore"));
        Do("wait 1");
        // A second death in the same run with the same seed offers gold instead, so revival came
        // only once.
        Die();
        Assert.False(Active("rewardView/reviewTips"));
        Assert.True(Active("rewardView/getGoldTips"));
    }

    [Fact]
    public void VideoGivesThirtyGoldAndItsTipClosesByTapOrAfterSixSeconds()
    {
        // With highScore at 100 and no points scored, seed 1 offers gold rather than the revival
        // of the test above.
        Run("isGuide3=0", "highScore=100");
        Die();
        Assert.True(Active("rewardView/getGoldTips"));
        Do("tap rewardView/playVideoPanelButton");
        Assert.Equal(30, Gold);
        Assert.Equal(30, PlayerPrefs.GetInt("goldCount"));
        Assert.Equal("+30", Text("rewardView/addGoldLabel"));
        Assert.False(Active("rewardView/playVideoPlantcontainer"));
        // The tip is still open 6.5 s after the tap and closed by 7.1 s.
        Do("wait 6.5");
        Assert.True(Active("rewardView/addGoldPanel"));
        Do("wait 0.6");
        Assert.False(Active("rewardView/addGoldPanel"));

        // A second video from a new offer: the tap closes the tip, and the timer no longer runs.
        Do("tap gameOverView/restartButton", "wait 2");
        Die();
        Do("tap rewardView/playVideoPanelButton", "tap rewardView/gainRewardGoldsButton", "wait 1.1");
        Assert.Equal(60, Gold);
        Assert.False(Active("rewardView/addGoldPanel"));
        // Closing by tap also cancels the pending CloseGoldsTips invoke, and the second video
        // brings the total to 30 + 30 = 60.
        Assert.False(main.rewardView.IsInvoking("CloseGoldsTips"));
    }

    [Fact]
    public void DeclinedOfferShowsTheButtonsAndRestartBeginsAtZero()
    {
        Run("isGuide3=0", "highScore=100");
        Do("touch player 101/enemyScoreCollision");
        Die();
        Assert.Equal("1", Text("gameOverView/scoreLabel"));
        Assert.Equal("100", Text("gameOverView/bestLabel"));
        Do("tap rewardView/closeButton");
        Assert.False(Active("rewardView"));
        Assert.True(Active("gameOverView/restartButton"));
        Assert.True(Active("gameOverView/homeButton"));
        Assert.Equal(0, Gold);
        Do("tap gameOverView/restartButton", "wait 1");
        Assert.False(Active("gameOverView"));
        Assert.Equal("0", Text("mainUIView/playerScore"));
        Assert.False(main.playerCube.isRoleOver);
    }

    [Fact]
    public void FreeGiftCountsDownThenClaimSavesItsTimeForTheNextStart()
    {
        Run("isGuide3=0");
        Die(0);
        // Seed 0 gives no offer, so the free gift counter shows 1:59, that is 119 seconds left;
        // claiming before then gives no gold.
        Assert.Equal("Free gift 1:59", Text("rewardView/timeCountDown"));
        Assert.False(Active("rewardView/claimGiftPlant"));
        main.rewardMediator.ClaimTimeGift(null);
        Assert.Equal(0, Gold);
        // Waiting the 119 s shown makes the gift claimable.
        Do("wait 119");
        Assert.True(Active("rewardView/claimGiftPlant"));
        Do("tap rewardView/claimGiftPlant");
        // The reward lies between 10 and 15 gold, and the counter restarts at 3600 s, one hour.
        Assert.InRange(Gold, 10, 15);
        Assert.Equal("+" + Gold, Text("rewardView/addGoldLabel"));
        Assert.Equal(3600, main.rewardMediator.timeGiftCountDown);
        long saved = long.Parse(PlayerPrefs.GetString("claimGiftTime"));
        // 600000000 ticks are 60 s at ten million ticks per second, so the saved claim time must
        // lie within a minute of now.
        Assert.InRange(DateTime.Now.Ticks - saved, 0, 600000000L);

        Run();
        // The next start reads that time back, so less than a minute of the hour has gone.
        Assert.InRange(main.rewardMediator.timeGiftCountDown, 3540, 3600);
        Die(0);
        Assert.StartsWith("Free gift 59:", Text("rewardView/timeCountDown"));
        Assert.False(Active("rewardView/claimGiftPlant"));

        // A claim more than an hour ago is ready at once.
        StartGame("claimGiftTime=" + (DateTime.Now.Ticks - 3601 * 10000000L));
        Assert.True(main.rewardMediator.CanClaimTimeGift());
    }

    [Fact]
    public void InterstitialShowsOnEveryThirdGameOverUnlessNoAds()
    {
        foreach (bool noAds in new[] { false, true })
        {
            Run("isGuide3=0", "noAds1=" + (noAds ? 1 : 0));
            for (int i = 1; i <= 6; i++)
            {
                // Cleared each round so that Logged sees only this death's lines.
                log.Clear();
                Die(0);
                // The third and sixth game overs show the interstitial, and noAds1=1 stops both.
                Assert.Equal(i % 3 == 0 && !noAds, Logged("interstitial ad shown"));
                Do("tap gameOverView/restartButton", "wait 2");
            }
        }
    }

    [Fact]
    public void HomeRotatesScenesAndSwitchesTheLastScenesEffectsOff()
    {
        Run("isGuide3=0");
        // The scene shown after each trip home, in turn; DUSK comes twice.
        string[] order = { "MORNING", "YING", "DUSK", "DUSK", "NIGHT", "RAIN", "SNOW" };
        foreach (string scene in order)
        {
            Die(0);
            Do("tap gameOverView/homeButton", "wait 0.25");
            Assert.True(Active("transformBackground"));
            Do("wait 0.1");
            // Exactly one scene is active, so the previous scene's objects are switched off.
            foreach (string s in new[] { "MORNING", "YING", "DUSK", "NIGHT", "RAIN", "SNOW" })
                Assert.Equal(s == scene, Active("scenes/" + s));
            bool wet = scene == "YING" || scene == "RAIN";
            Assert.Equal(wet, Active("rainEffect"));
            Assert.Equal(wet, Active("flashLightAnimation"));
            Assert.Equal(scene == "SNOW", Active("snowEffect"));
            // Dusk plays the music at half pitch, and night and rain light has a green of 103/255,
            // about 0.404.
            Assert.Equal(scene == "DUSK" ? 0.5f : 1f, main.backgroundMusicEffect.pitch);
            Assert.Equal(scene == "NIGHT" || scene == "RAIN" ? 103f / 255f : 1f, main.scenelight.color.g, 3);
            Assert.False(Active("rewardView"));
            Do("wait 0.5");
            Assert.False(Active("transformBackground"));
            Assert.True(Active("startView/startButton"));
            if (wet)
            {
                // In wet scenes the flash animator is enabled 2.5 s after the start view comes
                // back.
                Do("wait 2.5");
                Assert.True(main.flashLightAnimation.animator.enabled);
            }
            Do("tap startView/startButton", "wait 2");
        }
    }
}

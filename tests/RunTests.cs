/*
 * Drives whole runs through the host's command reader: StartRun skips the guide and waits for the
 * first enemy, and each test then taps, touches colliders and advances time before checking
 * labels, PlayerPrefs and the log. Next clears the road and waits, so that the enemy factory's
 * following enemy can be read; the grade and gift tests use it to see what comes after a score
 * change. Scores, gold and unlock info are read back from the PlayerPrefs that GameTest resets for
 * each test.
 */
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    // Starts a normal run (guide done) and waits for its first enemy.
    void StartRun(params string[] prefs)
    {
        // The guide flag is appended after the caller's prefs, so it overrides any isGuide3 the
        // caller passes. The prefs are set before the scene is built, so the game starts already
        // past the guide.
        StartGame(prefs.Concat(new[] { "isGuide3=0" }).ToArray());
        // Two seconds after the start tap is the time the tests give enemy 101 to be placed, since
        // they touch it straight away.
        Do("tap startView/startButton", "wait 2");
    }

    // The enemy the factory sends next once the road is clear.
    EnemyVo Next()
    {
        // Clearing every enemy makes the factory send a new one, and the 0.6 second wait gives it
        // time to appear as firstEnemyController.
        main.enemyFactory.ClearEnemys();
        Do("wait 0.6");
        return main.enemyFactory.firstEnemyController.enemyVo;
    }

    [Fact]
    public void GuideTipsEachEnemyThenStartsNormalRun()
    {
        // Without isGuide3=0, a fresh start saves the guide flag as 1, so this run plays the guide
        // with the score hidden.
        StartGame();
        Do("tap startView/startButton", "wait 3");
        Assert.Equal("Tap to jump", Text("guideView/textLabel"));
        Assert.False(Active("mainUIView/playerScoreObject"));
        // The guide's first enemy is passed by touching its guideJumpPoint clone, and the player
        // must then be moving upward.
        Do("tap guideView/continueButton", "wait 1", "touch player enemyFactory/1/guideJumpPoint(Clone)");
        Assert.True(main.playerCube.playerRigidbody.velocity.y > 0);
        for (int id = 1; id <= 4; id++)
        {
            // Each guide enemy after the first needs a continue tap, with waits long enough for
            // the next tip to show. Passing their score colliders adds nothing, as the score check
            // that follows shows.
            if (id > 1) Do("wait 3", "tap guideView/continueButton", "wait 1");
            Do("touch player enemyFactory/" + id + "/enemyScoreCollision");
        }
        Assert.Equal(0, main.score);
        Do("wait 3");
        Assert.Equal("Well done! Let's go!", Text("guideView/textLabel"));
        // The guide flag is already saved as 0 before the last continue tap, so a restart at this
        // point would skip the guide.
        Assert.Equal(0, PlayerPrefs.GetInt("isGuide3"));
        Do("tap guideView/continueButton", "wait 1");
        Assert.True(Active("mainUIView/playerScoreObject"));
        Assert.Equal("0", Text("mainUIView/playerScore"));
        // Normal enemies start at id 101, while the guide's enemies are 1 to 4.
        Assert.True(Active("enemyFactory/101"));
    }

    [Fact]
    public void RunPassesEnemiesAndGameOverSavesBest()
    {
        // A best of 1 is below this run's final score of 2, so game over must overwrite it.
        StartRun("highScore=1");
        Assert.Equal("Level1", Text("mainUIView/levelLabel"));
        Do("touch player enemyFactory/101/enemyScoreCollision", "wait 1", "touch player enemyFactory/102/enemyScoreCollision");
        Assert.Equal("2", Text("mainUIView/playerScore"));
        // Making the enemy's own score collider touch enemyOverCollider must deactivate that
        // enemy.
        Do("touch enemyFactory/101/enemyScoreCollision enemyOverCollider");
        Assert.False(Active("enemyFactory/101"));
        // Gold is saved to goldCount at pickup, not at game over.
        Do("wait 1", "touch player enemyFactory/103/gold(Clone)");
        Assert.Equal(1, PlayerPrefs.GetInt("goldCount"));
        Do("touch player enemyFactory/103/box1(Clone)");
        Assert.True(Active("gameOverView"));
        Assert.Equal("2", Text("gameOverView/scoreLabel"));
        Assert.Equal("2", Text("gameOverView/bestLabel"));
        Assert.Equal(2, PlayerPrefs.GetInt("highScore"));
        Assert.True(HZBannerAd.shown);
        // Enemy 103's position is taken after game over and must stay the same over a further
        // second, so enemies stop moving once the run ends.
        Vector3 at = Find("enemyFactory/103").transform.position;
        Do("wait 1");
        Assert.Equal(at, Find("enemyFactory/103").transform.position);
    }

    [Fact]
    public void GameOverHappensOnceAndStopsJumping()
    {
        StartRun();
        log.Clear();
        // The box is hit twice and then a jump is tapped. Only one hit sound and one gameOver line
        // may follow, the tap must not play the jump sound, and the box still ends up moving.
        Do("touch player enemyFactory/101/box1(Clone)", "touch player enemyFactory/101/box1(Clone)", "tap mainUIView/clickCollider");
        Assert.NotEqual(Vector3.zero, Find("enemyFactory/101/box1(Clone)").GetComponent<Rigidbody>().velocity);
        Assert.Single(log, l => l.Contains("play once hit"));
        Assert.Single(log, l => l.Contains("gameOver"));
        Assert.DoesNotContain(log, l => l.Contains("play once down"));
    }

    [Fact]
    public void JumpTwiceThenLandAndNeverWhilePaused()
    {
        StartRun();
        log.Clear();
        // Keeps only the one-shot sound lines, so other log output can't change the counts.
        string[] sounds() => log.Where(l => l.StartsWith("sound: play once")).ToArray();
        Do("tap mainUIView/clickCollider", "tap mainUIView/clickCollider", "tap mainUIView/clickCollider");
        // Three taps in the air give two sounds: the first jump plays down and the second plays
        // darts_jump, while the third tap is refused.
        Assert.Equal(new[] { "sound: play once down on audioManager", "sound: play once darts_jump on audioManager" }, sounds());
        // Landing on ground resets the jump count, so one more tap adds a third sound.
        Do("touch player ground", "tap mainUIView/clickCollider");
        Assert.Equal(3, sounds().Length);
        Do("touch player ground");
        // After LevelStop a tap plays nothing, even though the player has landed.
        main.LevelStop();
        Do("tap mainUIView/clickCollider");
        Assert.Equal(3, sounds().Length);
    }

    [Fact]
    public void GradeRisesPastEachThreshold()
    {
        StartRun();
        // Each pair holds a score set before gaining one point and the grade the next enemy must
        // have, read as the enemy id divided by 100. The pairs sit on either side of each
        // threshold: starting from 18 the gain keeps grade 1, while starting from 19 it gives
        // grade 2.
        foreach (var (from, grade) in new[] { (18, 1), (19, 2), (34, 2), (35, 3), (39, 3), (40, 4), (59, 4), (60, 5) })
        {
            main.mainUIMediator.SetScore(from);
            main.playerCube.GainScoreCallback(1);
            Assert.Equal(grade, Next().enemyId / 100);
        }
    }

    [Fact]
    public void MilestoneGiftOnceWhenCrossedAndNeverInGuide()
    {
        StartGame();
        // In the guide, a gain of 20 changes neither the score nor the gift.
        main.playerCube.GainScoreCallback(20);
        Assert.Equal(0, main.score);
        Assert.Equal(0, main.enemyFactory.roleGift.giftRoleId);

        // Restarts on the saved prefs, this time past the guide.
        StartRun();
        main.mainUIMediator.SetScore(14);
        main.playerCube.GainScoreCallback(20);
        // The expected gift is the first role whose needScore lies above 14 and at most 34, the
        // range crossed by going from 14 to 34.
        int first = main.roleModels.First(r => r.needScore > 14 && r.needScore <= 34).id;
        Assert.Equal(first, main.enemyFactory.roleGift.giftRoleId);
        // The gift comes as the very next enemy and only once; the following Next returns a normal
        // enemy.
        Assert.Same(main.enemyFactory.roleGift, Next());
        Assert.NotSame(main.enemyFactory.roleGift, Next());
        // A later gain that crosses no milestone doesn't bring the gift back.
        main.playerCube.GainScoreCallback(1);
        Assert.NotSame(main.enemyFactory.roleGift, Next());
    }

    [Fact]
    public void EachGiftTypeGivesItsReward()
    {
        StartRun();
        main.mainUIMediator.SetScore(14);
        // 15 crosses the dog's milestone and is the gold score of level 2.
        Do("touch player enemyFactory/101/enemyScoreCollision", "wait 0.6", "touch player enemyFactory/0/gift(Clone)");
        // The unlock is saved into rolesUnlockInfo3 as a |4,1| unit, sets the new-role tip on the
        // start mediator, and at once shows the shop's unlockState for role 4.
        Assert.True(main.GetRoleInfoById(4).isUnlock);
        Assert.Contains("|4,1|", PlayerPrefs.GetString("rolesUnlockInfo3"));
        Assert.True(main.startMediator.isShowNewRoleTips);
        Assert.True(Find("shopView/rolesContainer/4/unlockState").activeSelf);
        Assert.Equal("Level2", Text("mainUIView/levelLabel"));
        // The gift enemy leaves through enemyOutSideCollider, and the next enemy is 1000. Touching
        // its coin twice pays just one gold and shows the gain tips.
        Do("touch enemyFactory/0/enemyScoreCollision enemyOutSideCollider", "wait 0.6",
            "touch player enemyFactory/1000/coinGift(Clone)", "touch player enemyFactory/1000/coinGift(Clone)");
        Assert.Equal(1, PlayerPrefs.GetInt("goldCount"));
        Assert.True(Active("mainUIView/gainGoldsTips"));
        Assert.Equal("1", Text("mainUIView/gainGoldLabel"));

        Enemy pat = EnemyManager.enemys[205]; // grade 2's "9|820|9"
        pat.name = "205";
        // The enemy is taken straight from EnemyManager, then named and activated, so that its
        // gift path can be found and touched; this gift raises rolePatCount.
        pat.Activity();
        Do("touch player enemyFactory/205/gift(Clone)");
        Assert.Equal(1, main.rolePatCount);
    }

    [Fact]
    public void EnemyBuiltOnDemandIsRebuiltFromItsOwnCubesOnly()
    {
        // With isBeforehandBuild off, enemies are built only when asked for. The finally block
        // sets it back because the flag is static and later tests share it.
        EnemyManager.isBeforehandBuild = false;
        try
        {
            StartGame();
            Enemy enemy = EnemyManager.GetEnemyById(101);
            int cubes = enemy.subCubes.Count;
            // Handing the enemy back and asking for it again must not add cubes: the count stays
            // the same, and each cube is distinct and a direct child of the enemy.
            EnemyManager.SetEnemyById(enemy);
            EnemyManager.GetEnemyById(101);
            Assert.Equal(cubes, enemy.subCubes.Count);
            Assert.Equal(cubes, enemy.subCubes.Distinct().Count(c => c.transform.parent == enemy.transform));
        }
        finally { EnemyManager.isBeforehandBuild = true; }
    }
}

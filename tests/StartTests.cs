/*
 * Checks what a first start saves and how saved PlayerPrefs are read back: the role unlock string,
 * the language table, asset bundle caching and the timed gift claim. Each StartGame after the
 * first restarts on the same prefs folder, so a second start shows what the first one wrote.
 */
using System.Collections.Generic;
using System.IO;
using Heyzap;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsStartViewAndSavesDefaults()
    {
        StartGame();
        Do("wait 1");
        Assert.True(Active("startView/startButton"));
        Assert.True(Active("scenes/MORNING"));
        Assert.True(HZBannerAd.shown);
        Assert.Equal("0", Text("mainUIView/goldCountLabel"));
        // A first start saves the defaults: role 14 is selected, the guide flag is 1, and
        // startTimes counts this start.
        Assert.StartsWith("8866,0|14,1|2,0", PlayerPrefs.GetString("rolesUnlockInfo3"));
        Assert.Equal(14, PlayerPrefs.GetInt("currentSelectRoleId"));
        Assert.Equal(1, PlayerPrefs.GetInt("isGuide3"));
        Assert.Equal(1, PlayerPrefs.GetInt("startTimes"));
    }

    [Fact]
    public void UnlockStringReadsBackIgnoringUnknownIdsAndKeepsRole14()
    {
        // The saved string holds an unknown id 999, an empty unit and role 14 marked locked.
        // Reading it keeps role 2 unlocked and drops 999, and writing it back stores 14 as
        // unlocked.
        StartGame("rolesUnlockInfo3=14,0|2,1|999,1||6,0");
        Assert.True(main.GetRoleInfoById(2).isUnlock);
        Assert.Null(main.GetRoleInfoById(999));
        string info = main.WrightRoleUnlockInfo();
        foreach (string unit in new[] { "|14,1|", "|2,1|", "|6,0|" })
            Assert.Contains(unit, info);
        // Restarting without prefs reads back the string just written.
        StartGame();
        Assert.True(main.GetRoleInfoById(2).isUnlock);
        Assert.True(main.GetRoleInfoById(14).isUnlock);
    }

    [Fact]
    public void TableParsingKeepsShortRowsRepeatedKeysAndMissingKeys()
    {
        StartGame();
        string table = Path.Combine(dir, "13languages.txt");
        // The table has a header row, a short row with no DE column, and a repeated key whose
        // later row replaces the earlier one.
        File.WriteAllText(table, "KEY\tEN\tDE\r\nyes\tYes\tJa\r\nshort\tShort\r\nyes\tYes2\tJa2\r\n");
        Engine.Register("tabel/13languages", new WWW("file://" + table).assetBundle.LoadAsset("13languages"));
        StringUtil.InitStringData();
        StringUtil.SetLanguege(SystemLanguage.German);
        // A key with an empty cell in the chosen language, or one missing from the table, comes
        // back as the key itself. Greek has no column, so it gets the EN text.
        Assert.Equal("Ja2", StringUtil.GetText("yes"));
        Assert.Equal("short", StringUtil.GetText("short"));
        Assert.Equal("missing", StringUtil.GetText("missing"));
        StringUtil.SetLanguege(SystemLanguage.Greek);
        Assert.Equal("Short", StringUtil.GetText("short"));
    }

    [Fact]
    public void AssetsLoaderCachesEachBundleUnderItsNameAndLoadsTheCachedOne()
    {
        StartGame();
        string server = Path.Combine(dir, "server"), old = Main.ServiceUrl;
        Directory.CreateDirectory(Path.Combine(server, "gameAsset"));
        File.WriteAllText(Path.Combine(server, "gameAsset", "version.assetbundle"), "v2");
        File.WriteAllText(Path.Combine(server, "gameAsset", "level.assetbundle"), "l2");
        Main.ServiceUrl = "file://" + server;
        try
        {
            var got = new List<object>();
            // The second load starts before the first download ends, yet each bundle must be saved
            // under its own name with the version 2 appended.
            AssetsLoader.instance.load("/gameAsset/", "version", 2, 1, got.Add, true);
            AssetsLoader.instance.load("/gameAsset/", "level", 2, 1, got.Add);   // before the first download ends
            Do("wait 0.1");
            Assert.Equal("v2", File.ReadAllText(Path.Combine(dir, "version.assetbundle2")));
            Assert.Equal("l2", File.ReadAllText(Path.Combine(dir, "level.assetbundle2")));
            // Deleting the server copy shows that the third load reads the cached file.
            File.Delete(Path.Combine(server, "gameAsset", "level.assetbundle"));
            AssetsLoader.instance.load("/gameAsset/", "level", 2, 1, got.Add);   // cached: read from the local file
            Do("wait 0.1");
            Assert.Equal(new object[] { "v2", "l2", "l2" }, got);
        }
        finally { Main.ServiceUrl = old; }
    }

    [Fact]
    public void TimedGiftClaimTimeIsReadAgainAtStart()
    {
        // A claim time of now, saved before start, is read back at start. The gift can't be
        // claimed yet, and the countdown sits between 1790 and 1800 seconds.
        StartGame("claimGiftTime=" + System.DateTime.Now.Ticks);
        Assert.False(main.startMediator.CanClaimTimeGift());
        Assert.InRange(main.startMediator.timeGiftCountDown, 1790, 1800);
    }
}

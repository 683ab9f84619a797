/*
 * Plays the shop, the settings and the debug menu from Home, checking screen text against the
 * stored coins, SP coins, name and flags. Shop and DebugMenu open their scenes from Home. TextAt
 * reads the n-th of several rows that share a path, and Enter fills in and confirms the text
 * dialog that debug rows open. The assertions count from a fresh save's 3000 coins and 12 SP
 * coins; Store.Prices and Store.Paid decide the price a row shows and whether a purchase is paid.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop, the settings (MenuScene) and the debug menu, played from Home.</summary>
public class ShopSettingsDebugTests
{
    /// <summary>
    /// Prefix of every shop row; with a cell and label name appended, it gives the full path as the
    /// screen lists it.
    /// </summary>
    const string Rows = "Canvas/ShopViewController/scroll_contents/";

    static Player Shop(Player p = null)
    {
        // Reuses a given player, so a test can set up the store first; otherwise it starts from a
        // fresh Home.
        p = p ?? Play.Home();
        p.Run("call HomeViewController action_shopButtonClicked");
        p.Run("wait 1");
        return p;
    }

    static SystemBean Sys() { return new SystemClient().getAllData(); }

    /// <summary>The text of the n-th active object at that path (as `screen` prints it).</summary>
    static string TextAt(Player p, string path, int n)
    {
        // n counts from 1 in screen order. ElementAtOrDefault gives null when fewer rows match, so
        // a missing row fails the equality check instead of throwing.
        return p.Run("screen").Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2).TrimEnd('\r')).ElementAtOrDefault(n - 1);
    }

    [Fact]
    public void ShopSellsSpCoinsOnlyWhenTheStoreIsPaid()
    {
        Player p = Play.Home();
        // Row 2's price is set before the shop opens, and it is the one shown; row 1 keeps its
        // ¥120.
        Store.Prices["typing_heart2"] = "¥360";
        Shop(p);
        Assert.Contains(Rows + "SelectCell(Clone)/CellTitle: SPコイン購入", p.Run("screen"));
        p.Run("call SelectCell#1 on_click_cell");
        string list = p.Run("screen");
        Assert.Contains("headerLabel: SPコイン購入", list);
        Assert.Contains(Rows + "ShopCell(Clone)/label_title: SPコイン60枚", list);
        Assert.Equal("¥360", TextAt(p, Rows + "ShopCell(Clone)/label_money", 2));
        Assert.Equal("¥120", TextAt(p, Rows + "ShopCell(Clone)/label_money", 1));

        p.Run("call ShopCell#2 on_click_cell");
        string log = p.Run("click positive_button") + p.Run("wait 1");
        // An unpaid purchase adds no SP coins and raises no dialog.
        Assert.Contains("[store] typing_heart2 unpaid", log);
        Assert.Equal(12, Sys().spcoin);
        Assert.DoesNotContain("[dialog]", p.Run("screen"));

        Store.Paid = true;
        p.Run("call ShopCell#3 on_click_cell");
        log = p.Run("click positive_button") + p.Run("wait 1");
        Assert.Contains("[store] typing_heart3 paid", log);
        // A paid typing_heart3 adds 60 SP coins: 12 + 60 = 72.
        Assert.Equal(72, Sys().spcoin);
        Assert.Contains("購入が完了しました", p.Run("screen"));

        p.Run("call ShopViewController baseBackButtonDidClicked");
        // Back on the first list, the exchange row shows the new SP coin total.
        Assert.Contains(Rows + "ChgCoinCell(Clone)/label_num: 72", p.Run("screen"));
        p.Run("call ShopViewController baseBackButtonDidClicked");
        p.Run("wait 1");
        Assert.Contains("scene: HomeScene", p.Run("screen"));
    }

    [Fact]
    public void MovieAdGivesOneSpCoinThenCountsDownAcrossVisits()
    {
        Player p = Shop();
        // Watching the movie grants one SP coin (12 to 13) and starts a countdown in the same row.
        string log = p.Run("call ChgCoinCell#1 on_click_cell");
        Assert.Contains("[ad] movie reward played", log);
        Assert.Contains("再生完了", log);
        Assert.Contains("動画を閉じた", log);
        Assert.Equal(13, Sys().spcoin);
        p.Run("wait 2");
        // Two seconds in, the label reads minutes and seconds left, starting 29:5.
        Assert.StartsWith("29:5", TextAt(p, Rows + "ChgCoinCell(Clone)/label_num", 1));
        // While the countdown runs, the row plays no ad.
        Assert.DoesNotContain("[ad]", p.Run("call ChgCoinCell#1 on_click_cell"));

        p.Run("call ShopViewController baseBackButtonDidClicked");
        p.Run("wait 1");
        // After leaving and reopening, the row still counts down from about 29 minutes, plays no
        // ad and adds no SP coin.
        Assert.True(MyPlayerPrefs.GetInt(Model.REFRESH_TIME) > 1780);
        p.Run("call HomeViewController action_shopButtonClicked");
        p.Run("wait 2");
        string left = TextAt(p, Rows + "ChgCoinCell(Clone)/label_num", 1);
        Assert.StartsWith("29:", left);
        Assert.DoesNotContain("[ad]", p.Run("call ChgCoinCell#1 on_click_cell"));
        Assert.Equal(13, Sys().spcoin);

        p.Run("call ChgCoinCell#2 on_click_cell"); // an exchange rebuilds the table mid countdown
        p.Run("click positive_button");
        left = TextAt(p, Rows + "ChgCoinCell(Clone)/label_num", 1);
        Assert.StartsWith("29:", left);
        p.Run("wait 2");
        // Two seconds later the label has changed, so the rebuilt row keeps counting.
        Assert.NotEqual(left, TextAt(p, Rows + "ChgCoinCell(Clone)/label_num", 1));
        Assert.DoesNotContain("[ad]", p.Run("call ChgCoinCell#1 on_click_cell"));
    }

    [Fact]
    public void ExchangeTurnsOneSpCoinIntoThousandCoinsAndNeedsOne()
    {
        Player p = Shop();
        // One SP coin becomes 1000 coins: 3000 + 1000 = 4000 and 12 − 1 = 11, which the second row
        // shows.
        p.Run("call ChgCoinCell#2 on_click_cell");
        p.Run("click positive_button");
        p.Run("wait 1");
        Assert.Equal(4000, Sys().coin);
        Assert.Equal(11, Sys().spcoin);
        Assert.Equal("11", TextAt(p, Rows + "ChgCoinCell(Clone)/label_num", 2));

        // With no SP coins, the exchange row opens no dialog and coins stay at 4000.
        new SystemClient().updateSpCoin(0);
        p.Run("call ChgCoinCell#2 on_click_cell");
        Assert.DoesNotContain("GeneralAlertView", p.Run("screen"));
        Assert.Equal(4000, Sys().coin);
    }

    [Fact]
    public void SettingsStoreSwitchesAndAValidName()
    {
        Player p = Play.Home();
        p.Run("call HomeViewController action_MenuButtonClicked");
        p.Run("wait 1");
        // Switch 1 is BGM and switch 2 sound effects; turning BGM off sets its AudioSource volume
        // to 0 and leaves SE on.
        p.Run("call MenuSettingCell#1 on_switch_changed false");
        Assert.False(MyPlayerPrefs.GetBool(Model.SW_BGM));
        Assert.True(MyPlayerPrefs.GetBool(Model.SW_SE));
        Assert.Equal(0f, GameObject.Find("/AppDelegate/BGM").GetComponent<AudioSource>().volume);
        p.Run("call MenuSettingCell#2 on_switch_changed true");
        Assert.Equal(0.9f, GameObject.Find("/AppDelegate/SE").GetComponent<AudioSource>().volume);
        p = Player.Boot();
        p.Run("call HomeViewController action_MenuButtonClicked");
        p.Run("wait 1");
        // After a reboot, the switch lines read off and on in row order.
        Assert.Equal(new[] { "off", "on" }, p.Run("screen").Split('\n').Where(l => l.StartsWith("[switch]")).Select(l => l.Trim().Split(' ').Last()));

        p.Run("call MenuSettingCell#3 on_click_button");
        const string Error = "Canvas/GeneralAlertView(Clone)/type_5/error_label";
        // Each case is a typed name and the error it should show: an empty name and a
        // seven-character name are rejected, while six characters show no error and the OK button.
        foreach (var c in new[] { new[] { "", "名前は１文字以上入力してください" }, new[] { "しおりちゃんだ", "名前は６文字以下にしてください" }, new[] { "しおりちゃん", null } })
        {
            p.Run("input name_input_field " + c[0]);
            p.Run("call GeneralAlertView textFieldDidEndEditing " + c[0]);
            Assert.Equal(c[1], p.Text(Error));
            Assert.Equal(c[1] == null, p.Run("screen").Contains("type_5/positive_button"));
        }
        // Confirming saves the six-character name and shows it on the name row.
        p.Run("click positive_button");
        p.Run("wait 1");
        Assert.Equal("しおりちゃん", Sys().name);
        Assert.Equal("しおりちゃん", p.Text("Canvas/SettingViewController/scroll_contents/MenuSettingCell(Clone)/cell_button"));
    }

    static Player DebugMenu()
    {
        Player p = Play.Home();
        p.Run("call HomeViewController action_DebugButtonClicked");
        p.Run("wait 1");
        return p;
    }

    static void Enter(Player p, string cell, string text)
    {
        // Opens a debug row's text dialog, types the text, ends editing as the keyboard would,
        // then confirms.
        p.Run("call " + cell + " on_cell_click");
        p.Run("input name_input_field " + text);
        p.Run("call GeneralAlertView textFieldDidEndEditing " + text);
        p.Run("click positive_button");
        p.Run("wait 1");
    }

    [Fact]
    public void DebugRowsChangeProgressAndCoins()
    {
        Player p = DebugMenu();
        // Row 6 moves the next story stage to E0100; row 2 then resets progress to A0010 alone.
        p.Run("call Cell#6 on_cell_click");
        Assert.Equal("E0100", new tmpStageClient(Util.getCharaSystemDB()).getNextStageID());
        p.Run("call Cell#2 on_cell_click");
        Assert.Equal(new[] { "A0010" }, new tmpStageClient(Util.getCharaSystemDB()).getAllData().Select(b => b.stageID));
        p.Run("call Cell#3 on_cell_click");
        p.Run("call Cell#4 on_cell_click");
        // Rows 3 and 4 together raise coins from 3000 to 13000 and SP coins from 12 to 22.
        Assert.Equal(13000, Sys().coin);
        Assert.Equal(22, Sys().spcoin);
        // Row 5 sets coins to the number entered; text that is not a number leaves 777 in place.
        Enter(p, "Cell#5", "777");
        Assert.Equal(777, Sys().coin);
        Enter(p, "Cell#5", "abc");
        Assert.Equal(777, Sys().coin);
        // Row 8 gives every one of the 19 stages in system_siori.sqlite rank 50.
        p.Run("call Cell#8 on_cell_click");
        var siori = new SysStageListClient("system_siori.sqlite").getAllData();
        Assert.Equal(19, siori.Count);
        Assert.All(siori, b => Assert.Equal(50, b.rank));
        p.Run("call DebugViewController on_click_back");
        p.Run("wait 2");
        Assert.Equal("777", p.Text("Canvas/HomeViewController/label_coin"));
    }

    [Fact]
    public void DebugRunsAScenarioByIdWithTheStoredName()
    {
        Player p = DebugMenu();
        new SystemClient().updateName("たろう");
        // Row 7 plays the scenario with the entered id, and the name stored just before appears in
        // its first line.
        Enter(p, "Cell#7", "A0010");
        p.Run("wait 2");
        p.Run("click start_button");
        p.Run("wait 3");
        Assert.Equal("放課後。たろうは生徒会室の扉を開けた。", p.Text("Canvas/StagePlayController/msgLabel"));
    }

    [Fact]
    public void DebugSwitchClearsTheSaveQuitsAndTheNextStartIsDebug()
    {
        Player p = Play.Home();
        Assert.Equal("Release", p.Text("Canvas/HomeViewController/debug_release_button"));
        p.Run("call HomeViewController action_DebugButtonClicked");
        p.Run("wait 1");
        // Row 9 asks first; confirming empties the save folder except PlayerPrefs.txt, sets
        // DEBUG_MODE and quits.
        p.Run("call Cell#9 on_cell_click");
        p.Run("click positive_button");
        p.Run("wait 1");
        Assert.True(p.Quit);
        Assert.Equal(new[] { "PlayerPrefs.txt" }, Directory.GetFileSystemEntries(Play.SaveDir).Select(Path.GetFileName));
        Assert.True(MyPlayerPrefs.GetBool("DEBUG_MODE"));
        p = Player.Boot();
        // The next boot starts in debug mode, which the Home button shows.
        Assert.True(Model.DEBUG_FLG);
        Assert.Equal("Debug", p.Text("Canvas/HomeViewController/debug_release_button"));
    }
}

/*
 * Drives the story flow through a Player that runs text commands and returns their log, then
 * checks screens, labels and the save databases. Small helpers chain the usual paths: Select opens
 * stage select from Home, Start confirms and downloads the current stage, Taps advances text, and
 * ToTyping and ClearA0010 build on those. Every test begins with Play.Home or Play.Fresh, either
 * directly or through ClearA0010. Some tests edit the databases, player prefs or network
 * reachability before acting. The one edit to the shared content CSV is undone in a finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// Tap advances the story text; most steps pair it with a two-second wait so the line being
    /// typed out can finish.
    /// </summary>
    const string Tap = "call StagePlayController touchesBegan";
    const string Msg = "Canvas/StagePlayController/msgLabel";
    const string Score = "Canvas/StagePlayController/label_score";

    /// <summary>
    /// Returns the first object with this name among all runtime objects; it must also find
    /// inactive ones, since the activeSelf checks expect a hidden start_image to be found.
    /// </summary>
    static GameObject Obj(string name) { return Runtime.AllObjects().First(g => g.name == name); }
    /// <summary>
    /// Lists each row of the tmp stage table as stageID:score in table order, e.g.
    /// {"A0020:0","A0010:50"} once A0010 is cleared, so tests can see which stages a play added,
    /// changed or removed.
    /// </summary>
    static string[] Stages() { return new tmpStageClient(Util.getCharaSystemDB()).getAllData().Select(b => b.stageID + ":" + b.score).ToArray(); }
    /// <summary>
    /// Reads the save's system row again on each call, so coin and spcoin checks see what the game
    /// has just written.
    /// </summary>
    static SystemBean Sys() { return new SystemClient().getAllData(); }

    /// <summary>
    /// Opens stage select from Home and waits two seconds for the scene to load, returning both
    /// command logs.
    /// </summary>
    static string Select(Player p) { return p.Run("call HomeViewController action_StoryButtonClicked") + p.Run("wait 2"); }

    /// <summary>From Home: the current stage, its OK (or the coin alert), the download and its start button.</summary>
    static string Start(Player p)
    {
        // positive_button answers the play prompt, and on a first play this leads to the download
        // alert, whose start_button is usable after the one-second wait.
        string log = Select(p) + p.Run("call StageNewCell on_click_cell") + p.Run("click positive_button") + p.Run("wait 1");
        // The four-second wait lets the play scene load and show its first text line.
        return log + p.Run("click start_button") + p.Run("wait 4");
    }

    static string Taps(Player p, int n)
    {
        string log = "";
        // With n = 0 the loop does nothing and an empty log is returned.
        for (int i = 0; i < n; i++) log += p.Run(Tap) + p.Run("wait 2");
        return log;
    }

    /// <summary>A0010 up to its typing rows (the start banner passed).</summary>
    static void ToTyping(Player p) { Start(p); Taps(p, 4); }

    /// <summary>A0010 played to its result: every sentence at once (S), then OK to Home.</summary>
    static Player ClearA0010()
    {
        Player p = Play.Home();
        ToTyping(p);
        // Typing each sentence straight away, with no wait between them, earns the perfect
        // judgements and the 935 score that the later checks expect.
        p.Run("type konnichiha"); p.Run("type yoroshikuonegaishimasu"); p.Run("type hai"); p.Run("wait 2");
        // Four taps step through the text after the typing rows, the six-second wait reaches the
        // result, and btn_ok returns Home.
        Taps(p, 4);
        p.Run("wait 6");
        p.Run("click btn_ok"); p.Run("wait 2");
        return p;
    }

    [Fact]
    public void StageSelectDownloadsTheStageOnceAndAgainForANewScriptVersion()
    {
        Player p = Play.Home();
        string select = Select(p) + p.Run("screen");
        Assert.Contains("SelectNewCell(Clone)/CellTitle: 生徒会室の出会い", select);
        Assert.Contains("SelectNewCell(Clone)/CellCoinLabel: 0", select);
        p.Run("call StageNewCell on_click_cell");
        Assert.Contains("このステージをプレイしますか？", p.Run("screen"));
        string done = p.Run("click positive_button") + p.Run("screen");
        Assert.Contains("DLAlertView(Clone)/titleLabel: ダウンロード", done);
        // The download finishes within one second: passLabel reports 100% and the finish callback
        // appears in the log.
        done += p.Run("wait 1") + p.Run("screen");
        Assert.Contains("DownloadViewDelegate_finish", done);
        Assert.Contains("DLAlertView(Clone)/passLabel: 100%", done);
        Assert.Contains("scene: StagePlayScene", p.Run("click start_button") + p.Run("wait 2") + p.Run("screen"));
        // The downloaded script is stored under Model.STORYDIR.
        Assert.True(File.Exists(Path.Combine(Model.STORYDIR, "risa/A0010/script.csv")));

        // Pause, Finish and ok on the confirm dialog leave play for Home without clearing the
        // stage.
        p.Run("call StagePlayController basePauseButtonDidClicked"); p.Run("click FinishButton"); p.Run("ok"); p.Run("wait 2");
        // Replaying the same script version goes straight to play without a download alert.
        string again = Select(p) + p.Run("call StageNewCell on_click_cell") + p.Run("click positive_button");
        Assert.DoesNotContain("DLAlertView", again + p.Run("screen"));
        Assert.Contains("scene: StagePlayScene", p.Run("wait 2") + p.Run("screen"));

        // This edits the shared content copy of the script to version 1.0.1 with a new first line.
        // The finally block writes the old text back, so tests that run later see version 1.0.0
        // again.
        string csv = Path.Combine(Play.ContentDir, "stage_download/risa/A0010/script.csv");
        string old = File.ReadAllText(csv);
        try
        {
            File.WriteAllText(csv, old.Replace("VERSION,1.0.0", "VERSION,1.0.1").Replace("放課後。", "夕方。"));
            p.Run("call StagePlayController basePauseButtonDidClicked"); p.Run("click FinishButton"); p.Run("ok"); p.Run("wait 2");
            Start(p);
            // The new first line shows the stage was downloaded again, and the stored script
            // version follows the CSV.
            Assert.Equal("夕方。ゲストは生徒会室の扉を開けた。", p.Text(Msg));
            Assert.Equal("1.0.1", new ScriptVersionClient(Util.getCharaSystemDB()).getStageListData("A0010").version);
        }
        finally { File.WriteAllText(csv, old); }
    }

    [Fact]
    public void StageSelectRefusesNoNetworkPastStagesAndShortCoins()
    {
        Player p = Play.Home();
        // With no network, the play prompt ends in a communication-error dialog, and no folder is
        // created for the stage.
        Application.internetReachability = NetworkReachability.NotReachable;
        Select(p); p.Run("call StageNewCell on_click_cell"); p.Run("click positive_button");
        Assert.Contains("[dialog] 通信エラー", p.Run("screen"));
        Assert.False(Directory.Exists(Path.Combine(Model.STORYDIR, "risa")));
        Assert.Contains("scene: StageSelectScene", p.Run("ok") + p.Run("screen"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Inserting A0020 turns A0010 into a past-stage cell and makes A0020 the new cell, priced
        // at 500 coins, while the wallet holds only 400.
        new tmpStageClient(Util.getCharaSystemDB()).insertStage("A0020");
        new SystemClient().updateCoin(400);
        // Going back and selecting again rebuilds the list so it includes the inserted stage.
        p.Run("call StageSelectController baseBackButtonDidClicked"); p.Run("wait 2");
        Select(p);
        Assert.Contains("SelectNewCell(Clone)/CellCoinLabel: 500", p.Run("screen"));
        p.Run("call StageReleaseCell on_click_cell");
        Assert.Contains("過去のステージはプレイできません", p.Run("screen"));
        p.Run("click positive_button");
        p.Run("call StageNewCell on_click_cell");
        Assert.Contains("コインが 500 必要です", p.Run("screen"));
        p.Run("click positive_button");
        // The shortfall is reported only after the price prompt is accepted, and the 400 coins are
        // left unchanged.
        Assert.Contains("コインが足りません", p.Run("wait 1") + p.Run("screen"));
        Assert.Equal(400, Sys().coin);
        p.Run("click positive_button");
        new SystemClient().updateCoin(3000);
        // With 3000 coins, the same prompt opens the download and takes the price: 3000 - 500 =
        // 2500.
        p.Run("call StageNewCell on_click_cell"); p.Run("click positive_button");
        Assert.Contains("DLAlertView", p.Run("wait 1") + p.Run("screen"));
        Assert.Equal(2500, Sys().coin);
    }

    [Fact]
    public void StoryPlayStepsTextJudgesTypingAndClearsTheStage()
    {
        Player p = Play.Home();
        Start(p);
        Assert.Equal("放課後。ゲストは生徒会室の扉を開けた。", p.Text(Msg));
        string line = "遅かったわね、ゲスト。待ちくたびれたわ。";
        p.Run(Tap);
        string part = p.Text(Msg);
        // One tap starts the next line typing out: straight after it the label holds a non-empty
        // proper prefix of the line, and two seconds later the whole line.
        Assert.True(part.Length > 0 && part.Length < line.Length && line.StartsWith(part), part);
        p.Run("wait 2");
        Assert.Equal(line, p.Text(Msg));
        Taps(p, 1);
        Assert.Equal("ゲスト", p.Text("Canvas/StagePlayController/label_name"));
        Taps(p, 1);
        // This tap passes the last text line and shows start_image, which is hidden again by the
        // end of the two-second wait, before the first typing row.
        p.Run(Tap);
        Assert.True(Obj("start_image").activeSelf);
        p.Run("wait 2");
        Assert.False(Obj("start_image").activeSelf);
        Assert.Equal("konnichiha", p.Text("Canvas/StagePlayController/label_question_kana"));
        Assert.DoesNotContain("se_miss", p.Run("type konnichiha")); // the miss sound is for misses only
        // The score climbs to 310, then to 432 after a 31-second wait (+122), then to 465 after 24
        // more seconds (+33). These slower answers give the one perfect, one good and one bad
        // counted in the result.
        Assert.Equal("310", p.Text(Score));
        p.Run("wait 31"); p.Run("type yoroshikuonegaishimasu");
        Assert.Equal("432", p.Text(Score));
        p.Run("wait 24"); p.Run("type hai");
        Assert.Equal("465", p.Text(Score));
        Assert.Equal("0", p.Text("Canvas/StagePlayController/label_talkCount"));
        p.Run("wait 2");
        Taps(p, 2);
        // The CG is unlocked during the text that follows the typing rows, before the result, and
        // the stored script version is still the downloaded 1.0.0.
        Assert.True(new CGlistClient().chkRelease("cg_risa_01"));
        Assert.Equal("1.0.0", new ScriptVersionClient(Util.getCharaSystemDB()).getStageListData("A0010").version);
        Taps(p, 2);
        // The eight-second wait covers the move to StageResultScene and its count-up.
        string result = p.Run("wait 8") + p.Run("screen");
        Assert.Contains("scene: StageResultScene", result);
        Assert.Contains("label_score: 465", result);
        Assert.Contains("label_perfectCount: 1", result);
        Assert.Contains("label_goodCount: 1", result);
        Assert.Contains("label_badCount: 1", result);
    }

    [Fact]
    public void WholeFieldKeyboardTakesMoreLettersThanTheSentenceHasLeft()
    {
        Player p = Play.Home();
        // KEYBOARD_CONTROLLER 1 switches typing to text_field, which the input command fills with
        // several letters in one go.
        MyPlayerPrefs.SetInt("KEYBOARD_CONTROLLER", 1);
        ToTyping(p);
        p.Run("type konnichi");
        // After konnichi the sentence needs only ha, so hahai hands over more letters than remain;
        // one more ha afterwards leaves the second sentence showing.
        Assert.DoesNotContain("out of range", p.Run("input text_field hahai")); // an input method commits several at once
        p.Run("input text_field ha");
        Assert.Equal("よろしくお願いします", p.Text("Canvas/StagePlayController/label_question"));
    }

    [Fact]
    public void TimeOutIsAMissAndGameOverContinuesWithAnSpCoin()
    {
        Player p = Play.Home();
        ToTyping(p);
        p.Run("type konnichiha");
        // Waiting 61 seconds on the second sentence runs out its timer. The miss sound plays, the
        // score drops from 310 to 110, and the miss reaction line shows.
        Assert.Contains("se_miss", p.Run("wait 61"));
        Assert.Equal("110", p.Text(Score));
        Assert.Equal("なに？聞こえなかったわ", p.Text(Msg));
        // Two more timed-out rows end the game; each tap dismisses the reaction line before the
        // next wait.
        for (int i = 0; i < 2; i++) { p.Run(Tap); p.Run("wait 62"); }
        string over = p.Run("wait 2") + p.Run("screen");
        // With spcoins left, the finish view offers both a continue (btn_coin) and giving up
        // (btn_end); continuing spends one spcoin, 12 to 11.
        Assert.Contains("finish_view/text_rogo: SPコインを１枚使用してコンティニューしますか？", over);
        Assert.Contains("[button] Canvas/StagePlayController/finish_view/btn_end", over);
        p.Run("click btn_coin");
        Assert.Equal(11, Sys().spcoin);
        p.Run("click continue_button"); p.Run("wait 3");
        // Play resumes on the second sentence.
        Assert.Equal("よろしくお願いします", p.Text("Canvas/StagePlayController/label_question"));
        // After the continue, a single time-out no longer ends the game.
        p.Run("wait 61"); p.Run("wait 2");
        Assert.DoesNotContain("finish_view/btn_end", p.Run("screen"));
        for (int i = 0; i < 2; i++) { p.Run(Tap); p.Run("wait 62"); }
        p.Run("wait 2");
        // Giving up returns Home and spends no further spcoin.
        Assert.Contains("scene: HomeScene", p.Run("click btn_end") + p.Run("wait 3") + p.Run("screen"));
        Assert.Equal(11, Sys().spcoin);
    }

    [Fact]
    public void GameOverWithoutSpCoinsOffersOnlyGivingUp()
    {
        Player p = Play.Home();
        // With no spcoins, three time-outs end the game and only btn_end is offered.
        new SystemClient().updateSpCoin(0);
        ToTyping(p);
        for (int i = 0; i < 3; i++) { p.Run("wait 62"); p.Run(Tap); }
        string over = p.Run("wait 2") + p.Run("screen");
        Assert.Contains("[button] Canvas/StagePlayController/finish_view/btn_end", over);
        Assert.DoesNotContain("btn_coin", over);
    }

    [Fact]
    public void PauseHoldsTheTimerThenResumesQuitsOrSkips()
    {
        Player p = Play.Home();
        ToTyping(p);
        p.Run("call StagePlayController basePauseButtonDidClicked");
        // The 70-second wait is longer than the 61 seconds that time out a row. Typing after
        // CloseButton still scores 310, the same as typing at once, so the timer was held while
        // paused.
        p.Run("wait 70");
        p.Run("click CloseButton");
        p.Run("type konnichiha");
        Assert.Equal("310", p.Text(Score));
        p.Run("call StagePlayController basePauseButtonDidClicked");
        p.Run("click FinishButton");
        Assert.Contains("[dialog] WARNING: ゲームを終了しますか？", p.Run("screen"));
        Assert.Contains("scene: HomeScene", p.Run("ok") + p.Run("wait 2") + p.Run("screen"));
        // Quitting leaves A0010 as the only stage, with score 0.
        Assert.Equal(new[] { "A0010:0" }, Stages());

        // The stage is already downloaded, so the play prompt goes straight into play.
        Select(p); p.Run("call StageNewCell on_click_cell"); p.Run("click positive_button"); p.Run("wait 3");
        p.Run("call StagePlayController basePauseButtonDidClicked");
        // Skipping ends at the result and records A0010 with 1. It also adds A0030, not the A0020
        // that a full clear adds.
        p.Run("click SkipButton");
        Assert.Contains("scene: StageResultScene", p.Run("ok") + p.Run("wait 5") + p.Run("screen"));
        Assert.Equal(new[] { "A0030:0", "A0010:1" }, Stages());
    }

    [Fact]
    public void ResultCountsUpStoresTheClearAndOkNamesTheNextStage()
    {
        Player p = Play.Home();
        ToTyping(p);
        p.Run("type konnichiha"); p.Run("type yoroshikuonegaishimasu"); p.Run("type hai"); p.Run("wait 2");
        Taps(p, 4);
        string result = p.Run("wait 10") + p.Run("screen");
        // Three perfect sentences give 935 points and 133 coins; the clear is stored with score
        // 935 and rank 50, and A0020 is added before A0010.
        Assert.Contains("label_score: 935", result);
        Assert.Contains("label_getCoin: 133", result);
        Assert.Contains("label_perfectCount: 3", result);
        SysStageListBean clear = new SysStageListClient(Util.getCharaSystemDB()).getStageListData("A0010");
        Assert.Equal(935, clear.score);
        Assert.Equal(50, clear.rank);
        Assert.Equal(new[] { "A0020:0", "A0010:50" }, Stages());
        // The first btn_ad press adds 150 coins, taking the total from 133 to 283.
        p.Run("click btn_ad"); p.Run("wait 1");
        Assert.Equal("283", p.Text("Canvas/StageResultViewController/label_getCoin"));
        string shot = Path.Combine(Play.SaveDir, "screenshot.png"); // the ad button now shares, with the screenshot's file
        // The share log line ends with the screenshot's path, and the file exists afterwards.
        Assert.Contains("| " + shot, p.Run("click btn_ad") + p.Run("click positive_button") + p.Run("wait 1"));
        Assert.True(File.Exists(shot));
        p.Run("click btn_ok"); p.Run("wait 2");
        // btn_ok names episode 2 on Home and banks the earned coins: 3000 + 283 = 3283.
        Assert.Equal("第2話", p.Text("Canvas/HomeViewController/label_newStoryName"));
        Assert.Equal(3283, Sys().coin);
    }

    [Theory]
    [InlineData(10)]
    [InlineData(0)]
    public void RetrySpendsTenSpCoinsAndTakesBackTheNextStage(int releaseScore2)
    {
        Player p = Play.Home();
        // A releaseScore2 of 10 and one of 0 for A0010 must both give the same retry outcome.
        new SqliteDatabase(Util.getCharaResourceDB()).ExecuteNonQuery("UPDATE MSTstageRelease SET releaseScore2 = " + releaseScore2 + " WHERE stageID = 'A0010'");
        Start(p);
        p.Run("call StagePlayController basePauseButtonDidClicked"); p.Run("click SkipButton"); p.Run("ok"); p.Run("wait 5");
        Assert.Equal(new[] { "A0030:0", "A0010:1" }, Stages());
        // Retry costs ten spcoins, 12 to 2, removes the A0030 that the skip added, and resets
        // A0010 to 0.
        p.Run("click btn_retry");
        p.Run("click positive_button");
        Assert.Contains("scene: StagePlayScene", p.Run("wait 3") + p.Run("screen"));
        Assert.Equal(2, Sys().spcoin);
        Assert.Equal(new[] { "A0010:0" }, Stages());
    }

    [Fact]
    public void RetryWithFewSpCoinsOffersAPurchaseThatTheStoreLeavesUnpaid()
    {
        Player p = Play.Home();
        new SystemClient().updateSpCoin(9);
        Start(p);
        p.Run("call StagePlayController basePauseButtonDidClicked"); p.Run("click SkipButton"); p.Run("ok"); p.Run("wait 5");
        p.Run("click btn_retry");
        // With 9 spcoins, retry offers a purchase instead. Accepting only opens the store, so the
        // scene stays on the result and the count stays at 9.
        Assert.Contains("SPコインを購入してリトライしますか？", p.Run("screen"));
        Assert.Contains("[store]", p.Run("click positive_button") + p.Run("wait 1"));
        Assert.Contains("scene: StageResultScene", p.Run("screen"));
        Assert.Equal(9, Sys().spcoin);
    }

    [Fact]
    public void ClearedStageOfAnEarlierPlaythroughCanBeSkippedForCoins()
    {
        Player p = Play.Home();
        // A category 1 row with score 935 and rank 50 stands for a clear from an earlier
        // playthrough, so the cell offers a skip and shows that high score.
        new SysStageListClient(Util.getCharaSystemDB()).insertStageData(1, "A0010", 935, 50);
        new SystemClient().updateCoin(999);
        Select(p);
        p.Run("call StageNewCell on_click_cell");
        Assert.Contains("ハイスコア：935", p.Run("screen"));
        p.Run("click skip_button");
        // 999 coins fall short of the skip price.
        Assert.Contains("コインが足りません", p.Run("wait 1") + p.Run("screen"));
        p.Run("click positive_button");
        new SystemClient().updateCoin(3000);
        p.Run("call StageNewCell on_click_cell");
        p.Run("click skip_button"); p.Run("wait 1"); p.Run("click start_button"); p.Run("wait 4");
        // The skip costs 1000 coins, 3000 to 2000, and the stage starts with the old 935 score
        // already shown.
        Assert.Equal(2000, Sys().coin);
        Assert.Equal("935", p.Text(Score));
        // Nine taps run the text only; no typing row appears before the result shows 935.
        string play = Taps(p, 9) + p.Run("wait 6") + p.Run("screen");
        Assert.DoesNotContain("label_question", play);
        Assert.Contains("StageResultViewController/label_score: 935", play);
    }

    [Fact]
    public void FirstEndingUnlocksModesGivesSpCoinsAndRestartsThePlaythrough()
    {
        Player p = Play.Home();
        // Inserting E0100 makes it the current stage, so Start plays the ending stage.
        new tmpStageClient(Util.getCharaSystemDB()).insertStage("E0100");
        Start(p);
        Taps(p, 2);
        // The third tap shows the credits, and by then the second CG is unlocked.
        string credits = Taps(p, 1) + p.Run("screen");
        Assert.Contains("roleLabel: シナリオ　白鳥理沙ルート", credits);
        Assert.True(new CGlistClient().chkRelease("cg_risa_02"));
        p.Run(Tap); p.Run("wait 1.5");
        Assert.False(Obj("roleLabel").activeSelf); // CLREDROLE faded the credits out
        Assert.Contains("scene: EndingScene", p.Run("wait 4") + p.Run("screen"));
        // Four dialogs on the ending scene are each accepted, with a two-second wait after each
        // one.
        for (int i = 0; i < 4; i++) { p.Run("click positive_button"); p.Run("wait 2"); }
        Assert.Contains("scene: HomeScene", p.Run("wait 3") + p.Run("screen"));
        // Back Home, the talk mode button shows and both mode flags read 2. Spcoins rise by ten,
        // 12 to 22, and the stage list restarts at A0010.
        Assert.True(Obj("btn_talkmode").activeSelf);
        Assert.Equal(2, new SysFreeClient().chkGetFlgNo(0, 2, 0));
        Assert.Equal(2, new SysFreeClient().chkGetFlgNo(0, 3, 0));
        Assert.Equal(22, Sys().spcoin);
        Assert.Equal(new[] { "A0010:0" }, Stages());

        // Reaching the ending a second time shows the multi-ending text but gives no further
        // spcoins.
        new tmpStageClient(Util.getCharaSystemDB()).insertStage("E0100");
        Start(p); Taps(p, 5); p.Run("wait 4");
        Assert.Contains("マルチエンディング", p.Run("screen"));
        Assert.Equal(22, Sys().spcoin);
    }

    [Fact]
    public void StageListShowsClearedStagesAndSharesTheCount()
    {
        Player p = ClearA0010();
        Select(p);
        p.Run("call StageSelectController baseListButtonDidClicked"); p.Run("wait 2");
        p.Run("call SelectCell3#1 on_click_cell");
        string cleared = p.Run("screen");
        // The rank 50 clear shows as S; only the leading 20 of the date is checked, since the date
        // differs from run to run.
        Assert.Contains("【ハイスコア】\\n935\\n\\n【ランク】\\nS\\n\\n【達成日付】\\n20", cleared);
        p.Run("click positive_button");
        p.Run("call SelectCell3#2 on_click_cell");
        Assert.Contains("このシナリオは解放されていません", p.Run("screen"));
        // One of the four scenarios is unlocked after clearing A0010, and the share text reports
        // that count.
        Assert.Contains("[share] 【ステージリスト】\n1 / 4 のシナリオを解放しました", p.Run("call StageListViewController on_click_twitter"));
    }

    [Fact]
    public void ScenarioChartMarksTheCurrentStageAndOpensReachedOnes()
    {
        Player p = ClearA0010();
        Select(p);
        p.Run("call StageSelectController baseChartButtonDidClicked"); p.Run("wait 2");
        FrowButton[] nodes = Object.FindObjectsOfType<FrowButton>();
        // The chart has one node per stage in this order, and only A0020, the stage after the
        // clear, has its red frame on; four lines join the nodes.
        Assert.Equal(new[] { "A0010", "A0020", "A0030", "E0100" }, nodes.Select(n => n.stageID).ToArray());
        Assert.Equal(new[] { false, true, false, false }, nodes.Select(n => n.red_frame.activeSelf).ToArray());
        Assert.Equal(4, Runtime.AllObjects().Count(g => g.name == "DrawLine(Clone)"));
        // Opening the reached A0020 node shows its episode alert, while the unreached A0030 node
        // opens nothing.
        p.Run("call FrowButton#2 on_click");
        Assert.Contains("type_1/message: 第2話\\n\\n会長とふたりきり", p.Run("screen"));
        p.Run("click positive_button");
        p.Run("call FrowButton#3 on_click");
        Assert.DoesNotContain("GeneralAlertView", p.Run("screen"));
    }

    [Fact]
    public void CgListOpensUnlockedCgsAndTheirSubImage()
    {
        Player p = ClearA0010();
        Select(p);
        p.Run("call StageSelectController baseCgButtonDidClicked"); p.Run("wait 2");
        // Only A0010 is cleared, so the second CG is still locked and its cell shows the locked
        // alert.
        p.Run("call CGCell#2 on_click");
        Assert.Contains("このCGは解放されていません", p.Run("screen"));
        p.Run("click positive_button");
        // The first CG, unlocked by the clear, opens a detail view that a single touch closes.
        p.Run("call CGCell#1 on_click"); p.Run("wait 1");
        p.Run("call CGDetailViewController touchesBegan");
        Assert.Empty(Object.FindObjectsOfType<CGDetailViewController>());

        new CGlistClient().insertData("cg_risa_02");
        // After cg_risa_02 is unlocked, the list is left and reopened so its cells are rebuilt.
        p.Run("call CGListViewController baseBackButtonDidClicked"); p.Run("wait 2");
        p.Run("call StageSelectController baseCgButtonDidClicked"); p.Run("wait 2");
        p.Run("call CGCell#2 on_click"); p.Run("wait 1");
        // The second CG takes two touches: the first keeps the detail view open on cg_risa_02, and
        // the second closes it.
        p.Run("call CGDetailViewController touchesBegan");
        Assert.Equal("cg_risa_02", Object.FindObjectOfType<CGDetailViewController>().bean.name);
        p.Run("call CGDetailViewController touchesBegan");
        Assert.Empty(Object.FindObjectsOfType<CGDetailViewController>());
    }

    [Fact]
    public void ClearsFromBeforeTheRankColumnReadWithNoRank()
    {
        Play.Fresh();
        var db = new SqliteDatabase(Util.getCharaSystemDB());
        // The stage list table is rebuilt without a rank column and given one older clear.
        db.ExecuteNonQuery("DROP TABLE tb_sysStageList");
        db.ExecuteNonQuery("CREATE TABLE tb_sysStageList (no INTEGER PRIMARY KEY AUTOINCREMENT, category INTEGER, stageID TEXT, score INTEGER, createDate TEXT)");
        db.ExecuteNonQuery("INSERT INTO tb_sysStageList (category, stageID, score, createDate) VALUES (1, 'A0010', 935, '')");
        var client = new SysStageListClient(Util.getCharaSystemDB());
        // addColumn_risaRank adds the column; the older row then reads rank 0 and keeps its score.
        client.addColumn_risaRank();
        SysStageListBean clear = client.getStageListData("A0010");
        Assert.Equal(935, clear.score);
        Assert.Equal(0, clear.rank);
    }
}

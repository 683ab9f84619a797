/*
 * Drives free mode through the game's own calls and clicks, then checks screen text, the log each
 * command returns, and the stored flags, coins and scores. Open, Word and Limit are the shared
 * steps: Open taps from Home down to a stage and confirms, Word reads the current question so it
 * can be typed back, and Limit turns a share of a word's time into a wait. Each fact starts from
 * Play.Home or Play.Fresh, so the assertions count from a fresh save's 12 SP coins and 3000 coins.
 * Ending writes what the first ending unlocks, for tests that need modes 2 and 3.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Free mode: the menu, free play, misses and pause, talk challenge, score attack and their rules.</summary>
public class FreeTests
{
    const string Kana = "Canvas/FreePlayViewController/label_question_kana";
    const string Score = "Canvas/FreePlayViewController/label_score";

    /// <summary>What the first ending unlocks (EndingViewController: flg_ed, then modes 2 and 3).</summary>
    internal static void Ending()
    {
        new SystemClient().updateEDFlg();
        var s = new SysFreeClient();
        s.updateStage(0, 2, 0);
        s.updateStage(0, 3, 0);
    }

    /// <summary>Taps through the free-mode menu from Home and answers "play" on the last row.</summary>
    static string Open(Player p, params string[] cells)
    {
        // Every Run result is appended, so callers can search the whole walk, for example for the
        // ready voice in the free-play test. The half-second waits let each list appear before its
        // cell is tapped.
        string log = p.Run("call HomeViewController action_freeButtonClicked") + p.Run("wait 1");
        foreach (string c in cells) log += p.Run("call " + c + " on_click_cell") + p.Run("wait 0.5");
        // positive_button answers the confirm dialog; a countdown follows, so callers wait about 5
        // seconds before typing.
        return log + p.Run("click positive_button") + p.Run("wait 0.5");
    }

    /// <summary>The word the open question asks for (the kana label without the typed part's colour).</summary>
    static string Word(Player p)
    {
        // Tags such as a colour span are removed with their brackets, leaving only the letters; a
        // missing label gives an empty string rather than null.
        return Regex.Replace(p.Text(Kana) ?? "", "<[^>]*>", "");
    }

    /// <summary>That share of the virtual seconds a word may take at level 1 (a timer tick a frame: 6 s = 600 ticks = 30 s).</summary>
    static string Limit(string word, double share)
    {
        // Words of five letters or more get 800 ticks, shorter ones 600, and 0.05 turns ticks into
        // seconds. A four-letter word at share 0.62 gives 600 × 0.05 × 0.62 = 18.6; a six-letter
        // one gives 24.8. InvariantCulture keeps a dot as the decimal separator whatever the
        // machine's culture.
        return ((word.Length >= 5 ? 800 : 600) * 0.05 * share).ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The tests below expect 1 once a row is opened, and 2 once it is cleared, bought, or its
    /// header unlocked.
    /// </summary>
    static int Flag(int category, int categoryNo, int stageNo)
    {
        return new SysFreeClient().chkGetFlg2(category, categoryNo, stageNo);
    }

    [Fact]
    public void MenuShowsLockedModesAndClimbsBackHome()
    {
        Player p = Play.Home();
        p.Run("call HomeViewController action_freeButtonClicked");
        string s = p.Run("wait 1") + p.Run("screen");
        Assert.Contains("SelectCell(Clone)/CellTitle: フリーモード", s);
        // A fresh save shows two locked modes, and tapping the second one raises the not-unlocked
        // alert.
        Assert.Equal(2, Regex.Matches(s, "SelectCell\\(Clone\\)/CellTitle: ？？？？？？？？？").Count);
        p.Run("call SelectCell#2 on_click_cell");
        Assert.Equal("このステージは解放されていません", p.Text("Canvas/GeneralAlertView(Clone)/type_1/message"));
        p.Run("click positive_button");
        p.Run("call SelectCell#1 on_click_cell");
        s = p.Run("wait 0.5") + p.Run("screen");
        Assert.Contains("SelectCell3(Clone)/CellTitle: イージー", s);
        Assert.Contains("SelectCell3(Clone)/CellTitle: ？？？？？？？？？", s);
        p.Run("call SelectCell3#1 on_click_cell");
        s = p.Run("screen");
        Assert.Contains("headerLabel: イージー", s);
        Assert.Contains("SelectCell2(Clone)/CellTitle: ステージ1", s);
        Assert.Contains("SelectCell2(Clone)/CellTitle: ？？？？？？？？？", s);
        // Three back presses climb from the stage list to the difficulty list, then the mode list,
        // then Home.
        p.Run("call FreeModeViewController baseBackButtonDidClicked");
        Assert.Equal("フリーモード", p.Text("Canvas/FreeModeViewController/headerLabel"));
        p.Run("call FreeModeViewController baseBackButtonDidClicked");
        Assert.Equal("ゲームモード", p.Text("Canvas/FreeModeViewController/headerLabel"));
        p.Run("call FreeModeViewController baseBackButtonDidClicked");
        Assert.Contains("scene: HomeScene", p.Run("wait 1") + p.Run("screen"));
    }

    [Fact]
    public void FreePlayClearsTheLastStageOpensTheNextDifficultyAndGivesTheBonus()
    {
        Player p = Play.Home();
        new SysFreeClient().insertStage(2, 1, 1, 1); // what clearing stage 1 writes: stage 2 opens
        // Stage 2 is the last easy stage, so clearing it also triggers the next-difficulty unlock
        // checked at the end.
        string log = Open(p, "SelectCell#1", "SelectCell3#1", "SelectCell2#2");
        Assert.Contains("voice: " + Play.SaveDir + "/voice/risa_typing_ready.mp3", log);
        Assert.Equal("3", p.Text("Canvas/FreePlayViewController/countdown_image/label_count"));
        p.Run("wait 0.5");
        Assert.Equal("2", p.Text("Canvas/FreePlayViewController/countdown_image/label_count"));
        p.Run("wait 4");
        Assert.Contains("editingChanged:q", p.Run("type q"));
        Assert.Equal("0", p.Text(Score)); // a wrong letter scores nothing
        // Backspace removes the wrong q and leaves an empty entry (the log shows a bare newline),
        // so the words typed next start clean.
        Assert.Contains("editingChanged:\n", p.Run("call KeyBackspace on_click_backspace").Replace("\r", ""));
        int letters = 0;
        for (int i = 0; i < 3; i++)
        {
            // Each word is read afresh because a correct answer moves on to the next question;
            // three answers finish the stage.
            string w = Word(p);
            letters += w.Length;
            p.Run("type " + w);
        }
        string s = p.Run("wait 12") + p.Run("screen");
        // Each instant answer scores 300 plus its length: words of 4, 5 and 6 letters give 900 +
        // 15 = 915.
        int score = 3 * 300 + letters;
        Assert.Contains("scene: FreeResultScene", s);
        Assert.Contains("label_score: " + score, s);
        Assert.Contains("label_perfectCount: 3", s);
        Assert.Equal(3, GameObject.Find("AppDelegate").GetComponent<AppDelegate>().playdata.rank); // S
        Assert.Contains("新しい難易度のステージが解放されました", s);
        // 12 SP coins at the start plus 10 from the bonus.
        Assert.Equal(22, new SystemClient().getAllData().spcoin);
        // Stage 2 is now cleared (2), normal's first stage is opened (1), and normal's header is
        // unlocked (2).
        Assert.Equal(2, Flag(2, 1, 2));
        Assert.Equal(1, Flag(2, 2, 1));
        Assert.Equal(2, Flag(1, 2, 0));
        p.Run("click btn_ok");
        // The integer division by 7 truncates: a score of 915 adds 130, giving 3130.
        Assert.Contains("label_coin: " + (3000 + score / 7), p.Run("wait 2") + p.Run("screen"));
    }

    [Fact]
    public void PauseStopsTheTimerAndMissesEndInContinueOrGivingUp()
    {
        Player p = Play.Home();
        Open(p, "SelectCell#1", "SelectCell3#1", "SelectCell2#1");
        p.Run("wait 5");
        p.Run("call FreePlayViewController basePauseButtonDidClicked");
        Assert.DoesNotContain("se_miss", p.Run("wait 45")); // paused longer than any time limit
        p.Run("click CloseButton");
        // Once unpaused, three timeouts end the round. Each takes at most 40 s at level 1, and 3 ×
        // 40 = 120 fits inside 130.
        p.Run("wait 130");
        Assert.Equal("SPコインを１枚使用してコンティニューしますか？", p.Text("Canvas/FreePlayViewController/finish_view/text_rogo"));
        p.Run("click btn_coin");
        Assert.Equal(11, new SystemClient().getAllData().spcoin);
        p.Run("click continue_button");
        p.Run("wait 2");
        Assert.NotNull(p.Text("Canvas/FreePlayViewController/countdown_image/label_count"));
        p.Run("wait 130"); // the misses were given back: three more end the round again
        Assert.Contains("finish_view/btn_end", p.Run("screen"));
        p.Run("click btn_coin"); // shown again: one press still continues once
        p.Run("click continue_button");
        // 60 s is less than three of the shortest timeouts (3 × 30 = 90), so the round is still
        // running. The 72 s that follow bring the total to 132, past the longest 120.
        p.Run("wait 60");
        Assert.DoesNotContain("finish_view/btn_end", p.Run("screen"));
        p.Run("wait 72");
        p.Run("click btn_end");
        Assert.Contains("scene: HomeScene", p.Run("wait 2") + p.Run("screen"));

        Open(p, "SelectCell#1", "SelectCell3#1", "SelectCell2#1");
        p.Run("wait 5");
        p.Run("call FreePlayViewController basePauseButtonDidClicked");
        Assert.Contains("ゲームを終了しますか？", p.Run("click FinishButton"));
        p.Run("ok");
        Assert.Contains("scene: HomeScene", p.Run("wait 2") + p.Run("screen"));
    }

    [Fact]
    public void TalkChallengeBuysAGroupDownloadsTheVoiceAndOpensTheNextLine()
    {
        Player p = Play.Home();
        Ending();
        // 100 coins cannot pay for group 2, so that purchase is refused, while group 3 is bought.
        new SystemClient().updateCoin(100);
        p.Run("call HomeViewController action_freeButtonClicked");
        p.Run("wait 1");
        p.Run("call SelectCell#2 on_click_cell");
        p.Run("call SelectCell2#2 on_click_cell");
        Assert.Contains("消費コイン：500", p.Run("screen"));
        p.Run("click positive_button");
        Assert.Contains("message: コインが足りません", p.Run("wait 0.5") + p.Run("screen"));
        p.Run("click positive_button");
        p.Run("wait 0.5");
        p.Run("call SelectCell2#3 on_click_cell");
        p.Run("click positive_button");
        p.Run("wait 0.5");
        // Buying group 3 takes SP coins, which fall from 12 to 7.
        Assert.Equal(7, new SystemClient().getAllData().spcoin);
        // Group 3's header is marked bought (2) and its first line is opened (1).
        Assert.Equal(2, Flag(10, 3, 0));
        Assert.Equal(1, Flag(11, 3, 1));
        p.Run("call SelectCell2#1 on_click_cell");
        string s = p.Run("wait 0.5") + p.Run("screen");
        Assert.Contains("SelectCell3(Clone)/CellTitle: おはよう", s);
        Assert.Contains("SelectCell3(Clone)/CellTitle: ？？？？？？？？？", s);
        p.Run("call SelectCell3#1 on_click_cell");
        p.Run("click positive_button");
        p.Run("wait 0.5");
        // The first play of a line saves its voice under the save folder before the start button
        // is used.
        Assert.Equal("ダウンロード完了", p.Text("Canvas/DLAlertView(Clone)/titleLabel"));
        Assert.True(File.Exists(Path.Combine(Play.SaveDir, "talkvoice/risa/risa_talk_1_1.mp3")));
        p.Run("click start_button");
        p.Run("wait 5");
        p.Run("type " + Word(p));
        p.Run("wait 3");
        Assert.Equal(2, Flag(11, 1, 1));
        Assert.Equal(1, Flag(11, 1, 2));
        p.Run("call TalkPopupViewController on_click");
        Assert.Contains("scene: HomeScene", p.Run("wait 2") + p.Run("screen"));

        // Again: the voice is there, so the round starts at once; one timed-out question ends it.
        Open(p, "SelectCell#2", "SelectCell2#1", "SelectCell3#1");
        Assert.Contains("scene: FreePlayScene", p.Run("screen"));
        p.Run("wait 50");
        s = p.Run("screen");
        Assert.Contains("finish_view/btn_end", s);
        Assert.DoesNotContain("btn_coin", s);
    }

    [Fact]
    public void ScoreAttackEndsInTimeUpAndReportsTheStoredScore()
    {
        Player p = Play.Home();
        Ending();
        p.Run("call HomeViewController action_freeButtonClicked");
        p.Run("wait 1");
        p.Run("call SelectCell#3 on_click_cell");
        Assert.Contains("SelectCell2(Clone)/CellTitle: スコアアタック1", p.Run("screen"));
        p.Run("call SelectCell2#1 on_click_cell");
        p.Run("click positive_button");
        p.Run("wait 5");
        // Four answers are typed just after the countdown; time runs out within the 100 s waited
        // next.
        for (int i = 0; i < 4; i++) p.Run("type " + Word(p));
        string s = p.Run("wait 90") + p.Run("wait 10") + p.Run("screen");
        Assert.Contains("typing_gameover.mp3", s);
        Assert.Contains("scene: FreeResultScene", s);
        // The new score is reported, which ends in this dialog during the test run.
        Assert.Contains("[dialog] お知らせ: Google Play Gamesへの接続を拒否されました。", s);
        int score = int.Parse(p.Text("Canvas/FreeResultViewController/label_score"));
        Assert.True(score > 600);
        Assert.Equal(score, new SysTimeAttackClient().getData(3, 1).score);
    }

    [Fact]
    public void ScoreAttackKeepsTheBestScoreAndReportsOnlyANewRecord()
    {
        Player p = Play.Home();
        var client = new SysTimeAttackClient();
        // Each case is {score played, best stored afterwards, 1 if a report is expected}. 500 sets
        // the best; 400 keeps 500 with no report; a repeated 500 is reported again; 700 raises the
        // best.
        foreach (var c in new[] { new[] { 500, 500, 1 }, new[] { 400, 500, 0 }, new[] { 500, 500, 1 }, new[] { 700, 700, 1 } })
        {
            var app = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
            app.modeID = 4;
            app.playdata = new StagePlayData { freebean = new MSTfreeClient().getData(3, 1), score = c[0], rank = 0,
                scoreDic = new System.Collections.Generic.Dictionary<string, int> { { "perfect", 0 }, { "good", 0 }, { "bad", 0 }, { "miss", 0 } } };
            // The result scene is loaded directly with this play data, without playing a round.
            SceneManager.LoadScene("FreeResultScene");
            string log = p.Run("wait 0.5");
            Assert.Equal(c[1], client.getData(3, 1).score);
            Assert.Equal(c[2] == 1, log.Contains("Google Play Games"));
            p.Run("ok");
        }
    }

    [Fact]
    public void NextStageRulesCrossIntoTheNextCategoryOnlyWhenItIsFree()
    {
        Play.Fresh();
        var s = new SysFreeClient();
        s.insertStage(2, 1, 1, 1);
        Assert.Equal(1, Flag(2, 1, 2));
        // Opening a stage within the same difficulty leaves tmp_nextStage unset.
        Assert.False(MyPlayerPrefs.GetBool("tmp_nextStage", false));
        s.insertStage(2, 1, 2, 1); // last easy stage: normal's first stage and header, and the bonus flag
        Assert.Equal(1, Flag(2, 2, 1));
        Assert.Equal(2, Flag(1, 2, 0));
        Assert.True(MyPlayerPrefs.GetBool("tmp_nextStage", false));
        int rows = s.getAllData(2).Count;
        s.insertStage(2, 2, 2, 1); // the last difficulty's last stage: nothing follows
        Assert.Equal(rows, s.getAllData(2).Count);

        s.insertStage2(11, 1, 1, 1, "tb_talk1");
        Assert.Equal(1, Flag(11, 1, 2));
        rows = s.getAllData(11).Count;
        s.insertStage2(11, 1, 2, 1, "tb_talk1"); // the next group costs coins: not opened
        Assert.Equal(rows, s.getAllData(11).Count);
        // Once group 2 costs nothing, the same clear crosses into it: its first line opens (1) and
        // its header in category 10 is marked 2.
        new SqliteDatabase("free.sqlite").ExecuteQuery("UPDATE MSTfree SET useCoin = ? WHERE category = ? AND categoryNo = ?", 0, 10, 2);
        s.insertStage2(11, 1, 2, 1, "tb_talk1");
        Assert.Equal(1, Flag(11, 2, 1));
        Assert.Equal(2, Flag(10, 2, 0));
    }

    [Fact]
    public void JudgementByTimeLeftWithTheMissPenalty()
    {
        Player p = Play.Home();
        Open(p, "SelectCell#1", "SelectCell3#1", "SelectCell2#1");
        p.Run("wait 5");
        string w1 = Word(p);
        p.Run("wait " + Limit(w1, 0.62)); // half to three quarters of the time gone: good
        p.Run("type " + w1);
        Assert.Equal("" + (w1.Length + 100), p.Text(Score));
        string w2 = Word(p);
        p.Run("wait " + Limit(w2, 1.07)); // timed out: 200 off, not below zero
        // With a four-letter first word, 104 − 200 would be −96, so the score stays at 0.
        Assert.Equal("0", p.Text(Score));
        Assert.Equal(w2, Word(p)); // asked again
        p.Run("type " + w2); // quick, but after a miss in the set it earns 30
        Assert.Equal("" + (w2.Length + 30), p.Text(Score));
        string w3 = Word(p);
        p.Run("wait " + Limit(w3, 0.87)); // less than a quarter left: bad
        p.Run("type " + w3);
        string s = p.Run("wait 12") + p.Run("screen");
        // The floor wiped out the first word's points, so the total is the retry's length + 30
        // plus the third word's length + 30. Words of 4 and 5 letters give 69.
        Assert.Contains("label_score: " + (w2.Length + w3.Length + 60), s);
        // The quick retry counts as perfect even though it scored only 30.
        Assert.Contains("label_perfectCount: 1", s);
        Assert.Contains("label_goodCount: 1", s);
        Assert.Contains("label_badCount: 1", s);
        Assert.Contains("label_missCount: 1", s);
    }
}

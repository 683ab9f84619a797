/*
 * Checks talk mode and its voice collection against the free-play flags kept by SysFreeClient. The
 * talk tests set flags and voice files under SaveDir, then drive TalkViewController and
 * CollectionViewController through the Player and read labels and the command log. One test
 * instead steps frames to check the button pop animations.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Talk mode and the voice collection, after the first ending.</summary>
public class TalkTests
{
    const string Progress = "Canvas/TalkViewController/label_voicerelease";
    static readonly string VoiceDir = Path.Combine(Play.SaveDir, "talkvoice/risa");

    [Fact]
    public void TalkModePlaysUnlockedLinesMarksThemHeardAndShowsTheAd()
    {
        Player p = Play.Home();
        FreeTests.Ending();
        // Marks the ad plugin ready so that the ad step can show an ad.
        IMobileSdkAdsUnityPlugin.SetReady(true);
        string log = p.Run("call HomeViewController action_chgTalkmode") + p.Run("wait 1");
        Assert.Contains("BGM: talkBGM", log);
        // The progress label reads heard / unlocked with a cap of six; with nothing unlocked, a
        // touch brings up the no-voice alert.
        Assert.Equal("0 / 0（最大6）", p.Text(Progress));
        p.Run("call TalkViewController touchesBegan");
        Assert.StartsWith("再生できるボイスがありません。", p.Text("Canvas/GeneralAlertView(Clone)/type_1/message"));
        p.Run("click positive_button");

        new SysFreeClient().updateStage2(11, 1, 1); // as clearing talk line 1 does
        log = p.Run("call TalkViewController touchesBegan");
        Assert.Contains("voice: " + VoiceDir + "/risa_talk_1_1.mp3", log);
        // Touching plays the unlocked line's mp3 under VoiceDir and moves its flag from 1 to 3, so
        // progress becomes 1 / 1.
        Assert.Equal(3, new SysFreeClient().chkGetFlg2(11, 1, 1));
        Assert.Equal("1 / 1（最大6）", p.Text(Progress));
        p.Run("call TalkViewController touchesBegan");
        p.Run("call TalkViewController touchesBegan");
        // The fourth touch plays the ad voice and shows an ad instead of a line; the 0.2-second
        // wait lets the ad appear.
        log = p.Run("call TalkViewController touchesBegan") + p.Run("wait 0.2");
        Assert.Contains("sound/voice/homeVoice/risa_adnet", log);
        Assert.Contains("[ad] i-mobile YOUR_SPOT_ID shown", log);
        Assert.DoesNotContain("voice: ", log);

        p.Run("call TalkViewController action_help");
        Assert.Equal("トークモード", p.Text("Canvas/GeneralAlertView(Clone)/type_1/title"));
        p.Run("click positive_button");
        p.Run("call TalkViewController action_collection");
        Assert.Contains("scene: CollectionScene", p.Run("wait 1") + p.Run("screen"));
        p.Run("call CollectionViewController baseBackButtonDidClicked");
        Assert.Contains("scene: TalkScene", p.Run("wait 1") + p.Run("screen"));
        p.Run("call TalkViewController action_back");
        Assert.Contains("scene: HomeScene", p.Run("wait 1") + p.Run("screen"));
    }

    [Fact]
    public void ButtonsPopEvenlyAndKeepTheirSizeWhenShownAgainMidPop()
    {
        Play.Home();
        var set = new GameObject("btn_back").AddComponent<ButtonAnimeSet>().transform;
        var appear = new GameObject("btn_help").AddComponent<ButtonAppearAnime>().transform;
        for (int i = 0; i < 5; i++) Runtime.Frame(); // grown, now settling from the overshoot
        // Each button scales x and y alike, compared to four decimals.
        Assert.Equal(set.localScale.y, set.localScale.x, 4);
        Assert.Equal(appear.localScale.y, appear.localScale.x, 4);
        // Hiding and showing the button mid-pop restarts it, yet after 20 frames both buttons
        // settle at scale one.
        set.gameObject.SetActive(false);
        set.gameObject.SetActive(true);
        for (int i = 0; i < 20; i++) Runtime.Frame();
        Assert.Equal(Vector3.one, set.localScale);
        Assert.Equal(Vector3.one, appear.localScale);
    }

    [Fact]
    public void CollectionPlaysHeardLinesMasksTheRestAndShares()
    {
        Player p = Play.Home();
        FreeTests.Ending();
        var s = new SysFreeClient();
        s.updTalkData(1, 1); // line 1 of group 1 heard
        Directory.CreateDirectory(VoiceDir);
        // An empty mp3 is enough, since the collection plays a line only when its file exists.
        File.WriteAllBytes(Path.Combine(VoiceDir, "risa_talk_1_1.mp3"), new byte[0]);
        p.Run("call HomeViewController action_chgTalkmode");
        p.Run("wait 1");
        p.Run("call TalkViewController action_collection");
        string screen = p.Run("wait 1") + p.Run("screen");
        Assert.Contains("SelectCell3(Clone)/CellTitle: おはよう", screen);
        // The other five of the six lines show a masked title.
        Assert.Equal(5, Regex.Matches(screen, "CellTitle: ？？？？？？？\n").Count);
        Assert.Contains("voice: " + VoiceDir + "/risa_talk_1_1.mp3", p.Run("call SelectCell3#1 on_click_cell"));
        Assert.DoesNotContain("voice: ", p.Run("call SelectCell3#3 on_click_cell")); // no file
        // The share text is compared with \r removed, so either line ending passes.
        Assert.Contains("[share] 【ボイスコレクション】\n1 / 6 のシナリオを解放しました", p.Run("call CollectionViewController on_click_twitter").Replace("\r", ""));
        p.Run("call CollectionViewController baseBackButtonDidClicked");
        Assert.Contains("scene: TalkScene", p.Run("wait 1") + p.Run("screen"));
    }
}

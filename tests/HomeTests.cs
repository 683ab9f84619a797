/*
 * Boots the game and checks Home: the tutorial, character switching, tap voices with the review
 * and ad prompts, the system notice, and the talk-mode button. Taps go through
 * HomeViewController's touchesBegan. Player.Boot restarts on the same save to check what survives.
 * Obj fetches objects by name so their active state and components can be read directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    const string Tap = "call HomeViewController touchesBegan";

    /// <summary>
    /// First throws when no object has the name, so a renamed object fails the test instead of
    /// yielding null.
    /// </summary>
    static GameObject Obj(string name) { return Runtime.AllObjects().First(g => g.name == name); }

    [Fact]
    public void FirstLaunchTutorialStepsThroughFivePagesOnce()
    {
        Player p = Play.Fresh();
        Assert.True(Obj("tutoView").activeInHierarchy);
        Assert.False(Obj("btn_story").GetComponent<Button>().enabled);
        // Four taps still leave the tutorial showing; the fifth closes it and enables the story
        // button.
        for (int i = 0; i < 4; i++) p.Run(Tap);
        Assert.True(Obj("tutoView").activeInHierarchy);
        p.Run(Tap);
        Assert.False(Obj("tutoView").activeInHierarchy);
        Assert.True(Obj("btn_story").GetComponent<Button>().enabled);
        Assert.Equal(5, MyPlayerPrefs.GetInt("initialFlg"));
        // A restart on the same save must not show the tutorial again.
        Player.Boot();
        Assert.False(Obj("tutoView").activeInHierarchy);
    }

    [Fact]
    public void CharacterSwitchReadsHerDatabasesAndSurvivesARestart()
    {
        Player p = Play.Home();
        Obj("Canvas").transform.position = new Vector3(320, 568, 0); // a screen canvas sits at the screen's centre
        p.Run("call HomeViewController action_chgChara_right");
        Assert.Equal("図書室の第1話", p.Text("Canvas/HomeViewController/label_newStoryName"));
        p.Run("wait 1");
        Assert.Equal(Vector3.zero, Obj("img_chara").transform.localPosition); // slid in on x back to its place
        Assert.Equal(Vector3.zero, Obj("img_face").transform.localPosition);
        Assert.False(Obj("btn_rightChara").activeSelf);
        Assert.True(Obj("btn_leftChara").activeSelf);
        // Rebooting keeps the switched character: Home still names the same first story.
        p = Player.Boot();
        Assert.Equal("図書室の第1話", p.Text("Canvas/HomeViewController/label_newStoryName"));
        p.Run("call HomeViewController action_chgChara_left");
        Assert.Equal("第1話", p.Text("Canvas/HomeViewController/label_newStoryName"));
        Assert.True(Obj("btn_rightChara").activeSelf);
    }

    [Fact]
    public void FourthTapAsksForAReviewOnceAccepted()
    {
        Player p = Play.Home();
        // Each of the first three taps plays a tap voice; the fourth plays the review voice and
        // opens the request.
        for (int i = 0; i < 3; i++) Assert.Contains("homeVoice/risa_tap", p.Run(Tap));
        string fourth = p.Run(Tap);
        Assert.Contains("homeVoice/risa_review", fourth);
        Assert.Contains("アプリレビューのおねがい", p.Run("screen"));
        Assert.Contains("[open] https://review.example/app", p.Run("click positive_button"));
        Assert.True(MyPlayerPrefs.GetBool("reviewalert_flg"));
        // Five more taps after accepting bring no review voice or prompt.
        string later = string.Concat(Enumerable.Range(0, 5).Select(i => p.Run(Tap)));
        Assert.DoesNotContain("review", later);
    }

    [Fact]
    public void DecliningTheReviewRestartsTheIdleVoiceAndTheBgmSwitchMutesVoices()
    {
        Player p = Play.Home();
        for (int i = 0; i < 4; i++) p.Run(Tap);
        Assert.DoesNotContain("[open]", p.Run("click negative_button"));
        Assert.False(MyPlayerPrefs.GetBool("reviewalert_flg"));
        // After the request is declined, 16 s without a tap plays the idle voice.
        Assert.Contains("homeVoice/risa_wait", p.Run("wait 16"));
        MyPlayerPrefs.SetBool("sw_bgm", false);
        // With sw_bgm off, neither a tap nor 16 s of idling plays any home voice.
        Assert.DoesNotContain("homeVoice", p.Run(Tap) + p.Run("wait 16"));
    }

    [Fact]
    public void ReadyAdPlaysTheAdLineThenShowsTheAd()
    {
        Player p = Play.Home();
        IMobileSdkAdsUnityPlugin.SetReady(true);
        // With the review already accepted, the fourth tap goes to the ad instead of the review
        // request.
        MyPlayerPrefs.SetBool("reviewalert_flg", true);
        for (int i = 0; i < 3; i++) p.Run(Tap);
        string fourth = p.Run(Tap) + p.Run("wait 1");
        Assert.Contains("homeVoice/risa_adnet", fourth);
        Assert.Contains("[ad] i-mobile YOUR_IMOBILE_SPOT_ID shown", fourth);
    }

    [Fact]
    public void SystemNoticeShowsOnceAfterTheTutorial()
    {
        Play.Home();
        // Play.Fresh deletes this file, so it is written only after Home is reached, and removed
        // at the end.
        string notice = Path.Combine(Play.ContentDir, "html/json/getSystem.json");
        Directory.CreateDirectory(Path.GetDirectoryName(notice));
        File.WriteAllText(notice, "{\"version\":\"3\",\"message\":\"メンテナンスのお知らせ\",\"url\":\"https://news.example/3\"}");
        Player p = Player.Boot();
        Assert.Contains("[dialog] メンテナンスのお知らせ", p.TakeLog());
        Assert.Contains("[open] https://news.example/3", p.Run("ok"));
        // A second boot with the same notice version shows no dialog.
        Assert.DoesNotContain("[dialog]", Player.Boot().TakeLog());
        File.Delete(notice);
    }

    [Fact]
    public void TalkModeButtonFollowsTheEndingFlagAndLeadsToTalkScene()
    {
        Play.Home();
        Assert.False(Obj("btn_talkmode").activeSelf);
        // The button is checked again after a reboot with the ending flag set.
        new SystemClient().updateEDFlg();
        Player p = Player.Boot();
        Assert.True(Obj("btn_talkmode").activeSelf);
        p.Run("call HomeViewController action_chgTalkmode");
        Assert.Contains("scene: TalkScene", p.Run("wait 2") + p.Run("screen"));
        string back = p.Run("call TalkViewController action_back") + p.Run("wait 3");
        // Leaving talk mode brings back the main BGM on Home.
        Assert.Contains("BGM: mainBGM", back);
        Assert.Contains("scene: HomeScene", p.Run("screen"));
    }
}

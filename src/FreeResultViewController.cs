/*
 * Runs when the result screen loads and stores the outcome of the finished stage: stage progress
 * in free mode, or the best score and a leaderboard submission otherwise. OK credits the earned
 * coins and returns home.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class FreeResultViewController : BaseResultViewController
{

    SysTimeAttackClient client;
    SysFreeClient freeClient;
    // Use this for initialization
    protected override void viewDidLoad()
    {
        base.viewDidLoad();

        if(appDelegate.modeID == Model.PLAYINGMODE_FREE)
        {
            baseFreeButtonView();

            saveStage();
        }
        else
        {
            baseFreeButtonView();
            saveTimeAttackData();
        }
    }

    private void saveTimeAttackData()
    {
        client = new SysTimeAttackClient();
        SysTimeAttackBean bean = client.getData(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo);
        bool newrecord = false;
        Debug.Log("bean:" + (bean == null));
        // (bean == null) == false means a record exists. A stored score of 0 with a nonzero result
        // inserts a record; otherwise a score equal to or above the stored one updates it. For
        // example, stored 1200 and scored 1200 counts as a new record.
        if(bean == null==false && bean.score==0 && this.score != 0)
        {
            client.insertData(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo, this.score);
            newrecord = true;
        }
        else  if(this.score >= bean.score)
        {
            client.updateStage(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo, this.score);
            newrecord = true;
        }

        if(newrecord)
        {
            string leaderboard = null;

            // Only categoryNo 1–4 map to a leaderboard ID; any other value submits with null.
            switch (appDelegate.playdata.freebean.categoryNo)
            {
                case 1:
                    leaderboard = "YOUR_LEADERBOARD_ID_1";
                    break;
                case 2:
                    leaderboard = "YOUR_LEADERBOARD_ID_2";
                    break;
                case 3:
                    leaderboard = "YOUR_LEADERBOARD_ID_3";
                    break;
                case 4:
                    leaderboard = "YOUR_LEADERBOARD_ID_4";
                    break;
            }

         
            appDelegate.set_leaderboard(this.score,leaderboard, success =>
            {
                if (success == false)
                {
                    Util.showAlert("お知らせ", "Google Play Gamesへの接続を拒否されました。");
                }
            });
        }
    }

    private void saveStage()
    {
        freeClient = new SysFreeClient();
        // If a record for the next stage exists, nothing is written; otherwise the current stage
        // is updated and the next one is inserted with value 1.
        if (freeClient.chkStage(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo, appDelegate.playdata.freebean.stageNo + 1))
        {
            return;
        }

        freeClient.updateStage(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo, appDelegate.playdata.freebean.stageNo);
        freeClient.insertStage(appDelegate.playdata.freebean.category, appDelegate.playdata.freebean.categoryNo, appDelegate.playdata.freebean.stageNo, 1);
    }

    protected override void okButtonDidClicked()
    {
        base.okButtonDidClicked();
       
        // Adds the coins earned on this screen to the stored total before leaving for HomeScene.
        systemClient.updateCoin(sysBean.coin + getcoin);

        Util.stopBGM();
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
    }
}

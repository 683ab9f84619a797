/*
 * Runs a free-play, score-attack or talk typing stage, choosing the question source, miss
 * allowance and layout from appDelegate.modeID and then handing each question to the base
 * controller. Play is sequenced in order: viewDidAppear plays a ready voice, audio_completion
 * enables input and starts the countdown, and the countdown's callback starts BGM and calls start,
 * which loads the question at quizNo. Pausing, continuing and finishing reuse the same countdown
 * and scene transitions. At the end, talk mode records stage progress and returns home, and the
 * other modes pass a StagePlayData to the result scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Timeline;
using UniRx;
using DG.Tweening;
using System;

public class FreePlayViewController : BasePlayController
{
    /// <summary>
    /// Starts as an empty bean and is replaced by the current question each time start runs, so
    /// saveStage reads the last question shown.
    /// </summary>
    FreeStageBean freeBean;
    /// <summary>
    /// Number of loaded questions; start compares quizNo against it to detect the end of the stage.
    /// </summary>
    int maxCount;
    /// <summary>
    /// Number passed to the countdown animation; it is set to 3 before each countdown.
    /// </summary>
    int waitingCount;
    FreeStageClient stageClient;

    [SerializeField]
    private GameObject countdown_view;
    [SerializeField]
    private GameObject countdown_image;
    [SerializeField]
    private GameObject continue_view;
    [SerializeField]
    private GameObject continue_button;
    
    // Use this for initialization
    protected override void viewDidLoad()
    {
        base.viewDidLoad();

       // Free and score-attack modes both read "free.sqlite" with the chosen table and question
       // count and take the miss allowance from the bean. Talk mode instead reads the character
       // resource database by question number and allows a single miss.
       if(appDelegate.modeID == Model.PLAYINGMODE_FREE)
        {
            stageClient = new FreeStageClient("free.sqlite");
            setPlayingMode(Model.PLAYINGMODE_FREE);
            quizArray = stageClient.getFreeData(appDelegate.freeBean.tbName,appDelegate.freeBean.questCnt);
            miss_count = appDelegate.freeBean.missCnt;
        }
        else if(appDelegate.modeID == Model.PLAYINGMODE_TALK)
        {
            stageClient = new FreeStageClient(Util.getCharaResourceDB());
            setPlayingMode(Model.PLAYINGMODE_TALK);
            quizArray = stageClient.getTalkData(appDelegate.freeBean.tbName,appDelegate.questionNo);
            miss_count = 1;
            setHiddenStatusView();
            talkmode_charaImage(appDelegate.freeBean.category);
            // Moves the pause button up by 65.5 units to fit the talk-mode layout.
            pauseButton.transform.localPosition = new Vector3(pauseButton.transform.localPosition.x, pauseButton.transform.localPosition.y + 65.5f, pauseButton.transform.localPosition.z);     
        }  
        else
        {
            stageClient = new FreeStageClient("free.sqlite");
            setPlayingMode(Model.PLAYINGMODE_TIME);
            quizArray = stageClient.getFreeData(appDelegate.freeBean.tbName,appDelegate.freeBean.questCnt);
            miss_count = appDelegate.freeBean.missCnt;
        }
        
       

       freeBean = new FreeStageBean();

        // talk_count is set from the loaded question count before setTalk_count, and the maximum
        // score allows 300 per question; for example, 10 questions give a maxScore of 3000.
        maxCount = quizArray.Count;

        talk_count = maxCount;

        setTalk_count();

        maxScore = talk_count * 300;
        score = 0;
        setRankProgress(0);

        systemClient = new SystemClient();
        typingTimeClient = new MSTtypingTimeClient();
        typingTimeBean = typingTimeClient.getAllData(appDelegate.freeBean.level);

        string src = Model.BGDIR + "/road_dt@2x.jpg";
        appDelegate.get_image(src, img_bg.GetComponent<Image>());
    }

    protected override void viewWillAppear()
    {
        base.viewWillAppear();
    }

    protected override void viewDidAppear()
    {
        base.viewDidAppear();

        // On a retry the ready voice is skipped, so the countdown does not start from here.
        if (retryFlg == false)
        {
            waitingCount = 3;

            string path = string.Format("{0}/{1}.mp3", Model.VOICEDIR, Util.getTypingReady());
            voicePlay(path);
        }

    }

    private void talkmode_charaImage(int category)
    {

        // Body and face are loaded as two separate images from the current character's folder, and
        // the character group is then made fully visible.
        string path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaBody());
        appDelegate.get_image(path, img_chara.GetComponent<Image>());

        path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaFace());
        appDelegate.get_image(path, img_face.GetComponent<Image>());

        img_chara.GetComponent<CanvasGroup>().alpha = 1.0f;
    }



    public override void basePauseButtonDidClicked()
    {
        base.basePauseButtonDidClicked();
        // Input and the typing timer stop before the overlay appears, so time does not run while
        // paused. Close re-enables both, and Finish asks for confirmation with pattern 2, which
        // leads to game over.
        resignFirstResponder(); //ポーズした後文字入力を受けない

        stopTypingTimer();

        GameObject canvas = GameObject.Find("Canvas");

        GameObject prefab = (GameObject)Resources.Load("Prefabs/PauseView");
        GameObject obj = Instantiate(prefab);

        obj.transform.SetParent(canvas.transform, false);

        PauseView pvc = obj.GetComponent<PauseView>();

        pvc.SkipButton.gameObject.SetActive(false);

        pvc.FinishButton.onClick.AddListener(() =>
        {
            showPauseAlert(2, "ゲームを終了しますか？");
        });

        pvc.CloseButton.onClick.AddListener(() =>
        {
            // The overlay is found again by its tag instead of through obj, so the overlay must
            // carry PAUSEVIEW_TAG.
            GameObject pauseView = GameObject.FindGameObjectWithTag("PAUSEVIEW_TAG");

            if (pauseView != null)
            {
                Destroy(pauseView);
            }

            becomeFirstResponder();
            startTimer();
        });

        Util.playSE("se_push3");
        obj.SetActive(true);
    }

    private void showPauseAlert(int pattern, string title)
    {
        AlertViewOptions options = new AlertViewOptions();
        options.okButtonTitle = "はい";
        options.okbuttonDelegate = () =>
        {
            // Pattern 1 clears the stage only if the pause overlay is still found. Any other
            // pattern stops BGM and takes the game-over path to HomeScene. The cancel button has
            // no handler, so it only closes the alert.
            if (pattern == 1)
            {
                GameObject pauseView = GameObject.FindGameObjectWithTag("PAUSEVIEW_TAG");

                if (pauseView != null)
                {
                    Destroy(pauseView);
                    stageClear();
                }
            }
            else
            {
                appDelegate.bgmStop();
                FinishViewDelegate_gameOver();
            }
        };
        options.cancelButtonTitle = "いいえ";


        AlertViewController.Show("WARNING", title, options);
    }

    private void countdown()
    {
        countdown_view.SetActive(true);

        countdown_image.GetComponent<AnimeCountDown>().set_init(waitingCount, () =>
        {
            bgmPlay("freeplayBGM");
            setPauseButton();

            // Waits 700 ms after the count ends before hiding the view. It then resets
            // waitingCount to 3 so the next countdown, for example after a continue, starts from 3
            // again.
            Observable.Timer(System.TimeSpan.FromMilliseconds(700)).Subscribe(time =>
            {
                countdown_view.SetActive(false);
                waitingCount = 3;
                start();
            });
        });
    }



    protected override void notification_start()
    {
        // Starts the next question directly, without running the countdown.
        start();
    }

    private void start()
    {

        // Questions are indexed from 0, so with 10 questions indices 0–9 are played and quizNo
        // reaching 10 clears the stage.
        if (quizNo == maxCount)
        {
            stageClear();
            return;
        }

        freeBean = quizArray[quizNo];
        Debug.Log("base.quizArray" + quizArray.Count);
        chgFreeBeanCoding(freeBean);
        typingStart();
    }



    public override void FinishViewDelegate_Dismiss()
    {
        base.FinishViewDelegate_Dismiss();
        Debug.Log("FinishViewDelegate_Dismiss");
        // Talk mode saves progress and goes home once the popup is closed. The other modes build
        // result data and open FreeResultScene.
        if(appDelegate.modeID == Model.PLAYINGMODE_TALK)
        {
            saveStage();
            GameObject canvas = GameObject.Find("Canvas");

            GameObject prefab = (GameObject)Resources.Load("Prefabs/TalkPopupView");
            GameObject talkpopup = Instantiate(prefab);

            talkpopup.transform.SetParent(canvas.transform, false);
            talkpopup.GetComponent<TalkPopupViewController>().set_init(() =>
            {
                SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
            });
        }
        else
        {
            StagePlayData data = new StagePlayData();
            data.freebean = appDelegate.freeBean;
            data.score = this.score;
            data.scoreDic = scoreDic;
            data.rank = (int)this.rank;
            data.modeID = 1;
            string title = string.Empty;

            if(appDelegate.modeID == Model.PLAYINGMODE_FREE)
            {
                // Free mode titles the result by level from categoryNo 1–4, and any other value
                // leaves the title empty. Other modes use the score-attack title.
                switch (appDelegate.freeBean.categoryNo)
                {
                    case 1:
                        title = "イージーレベル";
                        break;
                    case 2:
                        title = "ノーマルレベル";
                        break;
                    case 3:
                        title = "ハードレベル";
                        break;
                    case 4:
                        title = "ヘルレベル";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                title = "スコアアタック";
            }
          
            data.stageName = "【" + title + appDelegate.freeBean.name + "】";
            appDelegate.SetStagedata(data);
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("FreeResultScene");
        }

    }

    private void saveStage()
    {
        SysFreeClient myclient = new SysFreeClient();
        // The first key is the character ID plus one. If a record for the following stage already
        // exists, nothing is written; otherwise the current stage is updated and a new record is
        // inserted with value 1 and the table name.
        if (myclient.chkStage(Util.getCharaID()+1, freeBean.categoryNo, freeBean.no + 1))
        {
            return;
        }

        myclient.updateStage2(Util.getCharaID()+1, freeBean.categoryNo, freeBean.no);
        myclient.insertStage2(Util.getCharaID()+1, freeBean.categoryNo, freeBean.no, 1, appDelegate.freeBean.tbName);
    }

    public override void FinishViewDelegate_gameOver()
    {
        base.FinishViewDelegate_gameOver();
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
    }

    protected override void continue_wait()
    {
        base.continue_wait();
        endFlg = false;

        continue_view.SetActive(true);
        // The handler removes every listener on the button first, so listeners added by earlier
        // continue_wait calls do not pile up. After 700 ms it runs the countdown again.
        continue_button.GetComponent<Button>().onClick.AddListener(() =>
        {
            continue_button.GetComponent<Button>().onClick.RemoveAllListeners();

            continue_view.SetActive(false);
            Observable.Timer(System.TimeSpan.FromMilliseconds(700)).Subscribe(time =>
            {
                countdown();
            });
        });


    }

    protected override void audio_completion()
    {
        base.audio_completion();

        becomeFirstResponder();
        countdown();
    }

}

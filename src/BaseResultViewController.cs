using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

using UniRx;
using LitJson;
using SocialConnector;

/// <summary>
/// 結果画面 - ViewController
/// </summary>
///
public class BaseResultViewController : PurchaseBase
{

    /// @name UI部品
    /// @{
    [SerializeField] protected GameObject label_score;

    [SerializeField] protected GameObject label_getCoin;

    [SerializeField] protected GameObject label_perfectCount;

    [SerializeField] protected GameObject label_goodCount;

    [SerializeField] protected GameObject label_badCount;

    [SerializeField] protected GameObject label_missCount;

    [SerializeField] protected GameObject label_spCoin;    

    [SerializeField] protected GameObject btn_ok;

    [SerializeField] protected GameObject btn_retry;

    [SerializeField] protected GameObject btn_ad;

    [SerializeField] protected GameObject img_sharePop;

    [SerializeField] protected GameObject img_rank;

    [SerializeField] protected GameObject view_rankCategory;

    [SerializeField] protected GameObject view_stageButton;

    [SerializeField] protected GameObject view_result;

    [SerializeField] protected tmpStageClient tmpStageClient;

    [SerializeField] protected SysStageListClient sysStageClient;

    [SerializeField] protected SystemClient systemClient;

    [SerializeField] protected SystemBean sysBean;



    /// @}
    /// @name メンバ変数
    /// @{

    /// <summary>
    /// フリーコースから次のステージへのID
    /// </summary>
    /// <remarks>未使用かも！？</remarks>
	[SerializeField] protected string g_nextStage;

    /// <summary>
    /// 取得コイン
    /// </summary>
    /// <remarks>
    /// スコアの1/7
    /// </remarks>
    protected int getcoin;

    /// <summary>
    /// ステージID
    /// </summary>
	public string stageID;

    /// <summary>
    /// 得点
    /// </summary>
	public int score;

    /// <summary>
    /// 会話数
    /// </summary>
	public int talkCount;

    /// <summary>
    /// 評価
    /// </summary>
    public int rank;

    /// <summary>
    /// ステージ名
    /// </summary>
    public string stageName;

    /// <summary>
    /// 詳細データ
    /// </summary>
    /// <remarks>1種評価のパーフェクト・グットの捕獲数</remarks>
    public Dictionary<string, int> scoreDic;

    /// <summary>
    /// モードID
    /// </summary>
    /// <remarks>動画広告再生後にシェアボタンへ切り替えるかの判定に利用</remarks>
    /// <seealso cref="action_ad"/>
    /// <seealso cref="BaseResultViewController.AdsDidCompleteShow"/>
    public int modeID;

    /// <summary>
    /// 導入演出完了フラグ
    /// </summary>
    /// <remarks>導入演出画面でスキップが押された際に演出を中止するのに使用</remarks>
    /// <seealso cref="showScoreLabel"/>
    private bool endFlg = false;

    /// <summary>
    /// AppDelegate
    /// </summary>
    protected AppDelegate appDelegate;
    /// @}

    /// @name 定数
    /// @{
    /// <summary>
    /// キラキラ演出の際に生じる、ラベルナンバーの増え方の速さ
    /// </summary>
    private const int SHOWLABEL_SPEED = 60;

    /// <summary>
    /// キラキラ演出の開始明度
    /// </summary>
    private const int AFTERVIEW_TA = 10;
    /// @}



    /// @name UIViewController ライフサイクル
    /// \brief シーン開始→Awake→Start→Update→シーン終了（→ OnDestroy → OnDisable）
    /// @{

    /// <summary>
    /// ページの初期化処理
    /// </summary>
    protected void Awake()
    {
        Debug.Log("Awake");


        viewDidLoad();
    }

    /// <summary>
    /// ページ表示処理
    /// </summary>
    protected void Start()
    {
        Debug.Log("Start");

        viewWillAppear();
        viewDidAppear();
    }

    /// @}



    /// @name UIViewController ライフサイクル
    /// @{

    /// <summary>
    /// 結果画面読み込み時処理
    /// </summary>
    /// <remarks>基本設定&結果の詳細設定</remarks>
    protected virtual void viewDidLoad()
    {
        //AppDelegate
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        Debug.Log("AppDelegate" + appDelegate);

        //スコア情報取得
        stageID = appDelegate.playdata.stageID;
        score = appDelegate.playdata.score;
        talkCount = appDelegate.playdata.talkCount;
        scoreDic = appDelegate.playdata.scoreDic;
        rank = appDelegate.playdata.rank;
        modeID = appDelegate.playdata.modeID;
        stageName = appDelegate.playdata.stageName;

        appDelegate.LogScreen("リザルト画面");

        //フリーコース用
        tmpStageClient = new tmpStageClient(Util.getCharaSystemDB());

        sysStageClient = new SysStageListClient(Util.getCharaSystemDB());
        systemClient = new SystemClient();
        sysBean = systemClient.getAllData();

        Util.playBGM("clearBGM");

        label_score.GetComponent<Text>().text = "0";

        int perfect = scoreDic["perfect"];
        int good = scoreDic["good"];
        int bad = scoreDic["bad"];
        int miss = scoreDic["miss"];
        label_perfectCount.GetComponent<Text>().text = string.Empty + perfect;
        label_goodCount.GetComponent<Text>().text = string.Empty + good;
        label_badCount.GetComponent<Text>().text = string.Empty + bad;
        label_missCount.GetComponent<Text>().text = string.Empty + miss;

        label_perfectCount.GetComponent<Text>().color = new Color(0, 0, 0, 0);
        label_goodCount.GetComponent<Text>().color = new Color(0, 0, 0, 0);
        label_badCount.GetComponent<Text>().color = new Color(0, 0, 0, 0);
        label_missCount.GetComponent<Text>().color = new Color(0, 0, 0, 0);

        getcoin = score / Model.ADD_COINPERCENT;
        if (getcoin <= 0) { getcoin = 10; }
        label_getCoin.GetComponent<Text>().text = "0";

        img_rank.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        switch (rank)
        {
            case 0:
                img_rank.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/result/result_rank_c");
                break;
            case 1:
                img_rank.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/result/result_rank_b");
                break;
            case 2:
                img_rank.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/result/result_rank_a");
                break;
            case 3:
                img_rank.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/result/result_rank_s");
                break;
        }

        if (label_spCoin != null)
        {
            label_spCoin.GetComponent<Text>().text = string.Empty + sysBean.spcoin;
        }
        
        endFlg = false;
    }

    /// <summary>
    /// 結果画面表示開始時
    /// </summary>
    /// <remarks>未使用</remarks>
    protected virtual void viewWillAppear()
    {

    }

    /// <summary>
    /// 結果画面表示完了時
    /// </summary>
    /// <remarks>一定時間待機後、スコア表示演出実行</remarks>
    protected virtual void viewDidAppear()
    {
        if (!endFlg)
        {
            // 指定時間後に実行
            Observable.Timer(TimeSpan.FromMilliseconds(1000f)).Subscribe(_ =>
            {
                showScoreLabel();
            });
           
        }
    }

    /// @}


    /// <summary>
    /// 各できるの初期化メソッド
    /// </summary>
    protected void baseStageButtonView()
    {
        //: アドフリくんスクリプト
        view_stageButton.GetComponent<CanvasGroup>().alpha = 0;
        view_stageButton.SetActive(true);

        btn_ok.GetComponent<Button>().onClick.AddListener(delegate {
            this.okButtonDidClicked();
        });

        btn_retry.GetComponent<Button>().onClick.AddListener(delegate {
            this.retryButtonDidClicked();
        });

        btn_ad.GetComponent<Button>().onClick.AddListener(delegate
        {
            this.action_ad();
        });
    }

    /// <summary>
    /// 各できるの初期化メソッド
    /// </summary>
    /// <remarks>フリーコース専用のボタン配置</remarks>
    //: action_share()が呼ばれる
    private bool free_mode = false;
    protected void baseFreeButtonView()
    {
        free_mode = true;
        //: btn_adを再生時、介入して表示を変更する形に
        view_stageButton.GetComponent<CanvasGroup>().alpha = 0;
        view_stageButton.SetActive(true);

        btn_ok.GetComponent<Button>().onClick.AddListener(delegate {
            this.okButtonDidClicked();
        });

        btn_retry.GetComponent<Button>().onClick.AddListener(delegate {
            this.action_share();
        });

        btn_ad.GetComponent<Button>().onClick.AddListener(delegate
        {
            this.action_ad();
        });
    }

    /// <summary>
    /// okボタンが押された時の動作
    /// </summary>
    /// <remarks>モードによって遷移先変更</remarks>
    protected virtual void okButtonDidClicked()
    {
        Debug.Log("click okButtonDidClicked");
    }

    /// <summary>
    /// リトライボタンが押された時の動作
    /// </summary>
    protected virtual void retryButtonDidClicked()
    {
        Debug.Log("click retryButtonDidClicked");
    }

    /// <summary>
    /// スコアの表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showCoinLabel"/>
    /// </remarks>
    protected void showScoreLabel()
    {
        //スコア0での対策
        if (score <= 1)
        {
            // 指定時間後に実行
            Observable.Timer(TimeSpan.FromMilliseconds(100f)).Subscribe(_ =>
            {
                showCoinLabel();
            });

            return;
        }

        int speed = score / SHOWLABEL_SPEED;
        if(speed == 0) { speed = 10; }

        int j = 0;
        bool waitFlg = false;

        appDelegate.sePlay("se_up");

        //Update 1/100ずつ
        repeat_timer = Observable.Timer(TimeSpan.FromMilliseconds(10f))
        .RepeatUntilDestroy(gameObject).Subscribe(_ =>
        {
            j += speed;

            label_score.GetComponent<Text>().text = string.Empty + j;

            if (j > score)
            {
                label_score.GetComponent<Text>().text = string.Empty + score;

                repeat_timer.Dispose();

                waitFlg = true;

            }

            if (waitFlg)
            {
                appDelegate.seStop();

                // 指定時間後に実行
                Observable.Timer(TimeSpan.FromMilliseconds(300f)).Subscribe(x =>
                {
                    showCoinLabel();
                });

                return;
            }

        });
    }

    /// <summary>
    /// 取得コインの表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showPerfectLabel"/>
    /// </remarks>
    void showCoinLabel()
    {
        
        //スキップされたとき
        if (appDelegate.skipFlg)
        {
            // 指定時間後に実行
            Observable.Timer(TimeSpan.FromMilliseconds(300f)).Subscribe(x =>
            {
                showPerfectLabel();
            });

            return;
        }


        if (getcoin == 10)
        {
            label_getCoin.GetComponent<Text>().text = string.Empty + getcoin;
            // 指定時間後に実行
            Observable.Timer(TimeSpan.FromMilliseconds(300f)).Subscribe(x =>
            {
                showPerfectLabel();
            });
            return;
        }

        int speed = getcoin / SHOWLABEL_SPEED;
        if (speed == 0) { speed = 10; }

        int j = 0;

        bool waitFlg = false;

        appDelegate.sePlay("se_up");
        //Update 1/100ずつ
        repeat_timer = Observable.Timer(TimeSpan.FromMilliseconds(10f))
        .RepeatUntilDestroy(gameObject).Subscribe(_ =>
        {

            j += speed;

            label_getCoin.GetComponent<Text>().text = string.Empty + j;

            if (j > getcoin)
            {
                label_getCoin.GetComponent<Text>().text = string.Empty + getcoin;

                repeat_timer.Dispose();

                waitFlg = true;

            }

            if (waitFlg)
            {
                appDelegate.seStop();
                // 指定時間後に実行


                Observable.Timer(TimeSpan.FromMilliseconds(300f)).Subscribe(x =>
                {
                    showPerfectLabel();
                });
                return;
            }


        });


    }

    /// <summary>
    /// パーフェクト日理数の表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showGoodLabel"/>
    /// </remarks>
    void showPerfectLabel()
    {


        LeanTween.value(gameObject, (float value) =>
        {
            label_perfectCount.GetComponent<Text>().color = new Color(0, 0, 0, value);
        }, 0, 1.0f, 0.2f)

				.setEaseInOutQuart()
				.setOnComplete(
				() =>
				{
				    Observable.Timer(TimeSpan.FromMilliseconds(200f)).Subscribe(x =>
				    {
				        showGoodLabel();
				    });

				});

    }

    /// <summary>
    /// グッド日理数の表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showBadLabel"/>
    /// </remarks>
    void showGoodLabel()
    {
        LeanTween.value(gameObject, (float value) =>
        {
            label_goodCount.GetComponent<Text>().color = new Color(0, 0, 0, value);
        }, 0, 1.0f, 0.2f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {
                    Observable.Timer(TimeSpan.FromMilliseconds(200f)).Subscribe(x =>
                    {
                        showBadLabel();
                    });

                });
    }

    /// <summary>
    /// ノーマル日理数の表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showMissLabel"/>
    /// </remarks>
    void showBadLabel()
    {
        LeanTween.value(gameObject, (float value) =>
        {
            label_badCount.GetComponent<Text>().color = new Color(0, 0, 0, value);
        }, 0, 1.0f, 0.2f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {

                    Observable.Timer(TimeSpan.FromMilliseconds(200f)).Subscribe(x =>
                    {
                        showMissLabel();
                    });

                });
    }

    /// <summary>
    /// ミス日理数の表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="showRankLabel"/>
    /// </remarks>
    void showMissLabel()
    {
        LeanTween.value(gameObject, (float value) =>
        {
            label_missCount.GetComponent<Text>().color = new Color(0, 0, 0, value);
        }, 0, 1.0f, 0.2f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {
                    Observable.Timer(TimeSpan.FromMilliseconds(200f)).Subscribe(x =>
                    {
                        showRankLabel();
                    });

                });
    }

    /// <summary>
    /// 評価の表示演出を行うメソッド
    /// </summary>
    /// <remarks>
    /// <seealso cref="baseStageButtonView"/>
    /// <seealso cref="baseFreeButtonView"/>
    /// </remarks>
    void showRankLabel()
    {
        img_rank.GetComponent<Image>().color = new Color(1, 1, 1, 1);


        appDelegate.sePlay("se_kira");

        LeanTween.value(gameObject, (float value) =>
        {
            img_rank.transform.localRotation = Quaternion.Euler(new Vector3(0, value, 0));
        }, 0, 360f, 0.8f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {

                });

        LeanTween.value(gameObject, (float value) =>
        {
            if (view_stageButton.activeSelf)
            {
                view_stageButton.GetComponent<CanvasGroup>().alpha = value;
            }
        }, 0, 1f, 0.3f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {
                    endFlg = true;
                    if(MyPlayerPrefs.GetBool("tmp_nextStage",false))
                    {

                            // 指定時間後に実行
                            Observable.Timer(TimeSpan.FromMilliseconds(500f)).Subscribe(x =>
                            {
                                free_newStage();
                            });

                    }

                });


    }
    void free_newStage()
    {
        MyPlayerPrefs.DeleteKey("tmp_nextStage");

        SystemBean sysBean = systemClient.getAllData();
        systemClient.updateSpCoin(sysBean.spcoin + 10);

        Dictionary<string, string> dic = new Dictionary<string, string>
        {
            {
                "titleImg","alert_msg_clear"
            },
            {

                "message","新しい難易度のステージが解放されました\nボーナスとしてSPコインを１０枚差し上げます"
            },
        };
        GeneralAlertView.show_alertBonus(dic);
    }

    private System.IDisposable repeat_timer;

    /// <summary>
    /// シェアボタンが押された際の動作
    /// </summary>
    public void action_share()
    {
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.READ_EXTERNAL_STORAGE) ||
        !UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            GeneralAlertView.show_alert2("スマートフォン本体内に画像を保存してシェアするため、本体内への画像の書き込み・読み込みへ許可が必要です。\n許可設定を表示しますか？").action_ok_click = (obj) =>
            {
                UniAndroidPermission.RequestPremission(AndroidPermission.READ_EXTERNAL_STORAGE, ()=>{
                }, null);
                UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, ()=>
                {
                    this.action_share();
                }, null);
            };
        }
        else
        {
            getScreenShot();

            string text = string.Format("{0}をクリアしました！\n\n#{1}", stageName + "", "トーキングメモリーズ");

            StartCoroutine(share(text));
        }

        


    }

    void getScreenShot()
    {
        File.Delete(Path.Combine(Application.persistentDataPath, appDelegate.screen_shot_path));
        ScreenCapture.CaptureScreenshot("screenshot.png");
    }

    /// <summary>
    /// The screenshot is written at frame end, into the persistent folder: shares it once it is there.
    /// </summary>
    IEnumerator share(string text)
    {
        string path = Path.Combine(Application.persistentDataPath, appDelegate.screen_shot_path);
        while (!File.Exists(path)) yield return null;
        SocialConnector.SocialConnector.Share(text, "https://app.example/share", path);
    }

    /// <summary>
    /// アドフリくんから動画広告を取得し、動画広告の描画を行うメソッド
    /// </summary>
    protected void action_ad()
    {
        Debug.Log("action_ad");

        if (AdfurikunMovieRewardUtility.instance.isPreparedMovieReward())
        {
            Util.stopBGM();

            AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(gameObject);
            AdfurikunMovieRewardUtility.instance.playMovieReward();

        }
        else
        {
            Debug.Log("広告の取得が未完了です。(もしくは通信が無い)");
        }

    }

    /// <summary>
    /// 動画広告再生後のコールバック
    /// </summary>
    /// <param name="vars">アドフリくんから動画広告再生状況の引数</param>
    void MovieRewardCallback(ArrayList vars)
    {
        Debug.Log("MovieRewardCallback:kitayo");
        var state = (int)vars[0];

        var message = (string)vars[1];

        var ads_key = (string)vars[2];

        switch ((AdfurikunMovieRewardUtility.ADF_MovieStatus)state)
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
                Debug.Log("準備完了");
                break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying:
				Debug.Log("再生開始");
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying:
				Debug.Log("再生完了");
				AdsDidCompleteShow();
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying:
				Debug.Log("再生失敗");
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose:
				Debug.Log("動画を閉じた");
				break;



            default:
                Debug.Log("state:" + state);
                break;
        }
    }



    /// <summary>
    /// 動画広告の再生完了時
    /// </summary>
    /// <remarks>
    /// コインを150枚付与し、Modeが1の場合は広告ボタンをシェアボタンに切り替える
    /// </remarks>
    /// <seealso cref="MovieRewardCallback"/>
    /// <seealso cref="BaseResultViewController.modeID"/>
    void AdsDidCompleteShow()
    {
        Debug.Log("動画広告の再生が完了した");
        // Will be called when the ad completes playing

        getcoin += Model.ADD_ADCOIN;
        label_getCoin.GetComponent<Text>().text = string.Empty + getcoin;


        if (modeID == 1)
        {
            img_sharePop.SetActive(false);

            if (free_mode)
            {
                btn_ad.GetComponent<Button>().interactable = false;
            }
            else
            {
                btn_ad.GetComponentInChildren<Text>().text = "シェア";
                btn_ad.GetComponent<Button>().onClick.RemoveAllListeners();
                btn_ad.GetComponent<Button>().onClick.AddListener(delegate
                {

                    this.action_share();
                });
            }

        }
        else
        {
            btn_ad.GetComponent<Button>().interactable = false;
        }

    }

    void AdsDidHide()
    {
        Debug.Log("動画広告を閉じた");
        GeneralAlertView.show_alert("コインを獲得しました");
    }

}

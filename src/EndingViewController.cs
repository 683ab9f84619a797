/*
 * Plays the ending: fades in the staff roll, then after one second shows a chain of bonus alerts
 * whose first step depends on stored ending records, then resets story progress and fades back to
 * the home scene. Awake reads the stage ID from AppDelegate, and viewDidLoad picks the first alert
 * and then records this ending, so its checks see only endings saved earlier. Each alert's OK
 * handler calls showAlert with nextAlert, which that step has already advanced.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;

public class EndingViewController : MonoBehaviour {
    [SerializeField]
    GameObject img_bg;

    [SerializeField]
    GameObject view_staff;

    public string stageID;

    tmpStageClient tmpStageClient;
    SystemClient systemClient;

    /// <summary>
    /// Order of the chain: voice, then mode, then clearED, then reset, then end; showAlert sets
    /// nextAlert to the next step before showing the current one.
    /// </summary>
    enum show_alertNo {
        alert_first,
        alert_voice,
        alert_mode,
        alert_clearED,
        alert_reset,
        alert_end
    }

    show_alertNo nextAlert;

    void Awake() {
        // stageID has to be set before viewDidLoad, which uses it for both the first-clear check
        // and the insert.
        AppDelegate appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        stageID = appDelegate.stageID;

        viewDidLoad();
    }

	// Use this for initialization
	void Start () {
        viewWillAppear();
        viewDidAppear();
	}

    void viewDidLoad() {
        tmpStageClient = new tmpStageClient(Util.getCharaSystemDB());
        systemClient = new SystemClient();

        nextAlert = show_alertNo.alert_first;

        view_staff.GetComponent<CanvasGroup>().alpha = 0;

        // 初エンディング判定
        var sysStageClient = new SysStageListClient(Util.getCharaSystemDB());
        // The first ending ever runs voice, mode, clearED, reset; a new ending after others runs
        // clearED, reset; a repeated ending runs reset only.
        var endingList = sysStageClient.getData(Model.CATEGORY_ENDING);

        // 初めてのエンディングではボイスモード解放から表示する
        if (endingList.Count == 0) {
            nextAlert = show_alertNo.alert_voice;

        } else if (sysStageClient.chkStage(stageID) == false) {
            nextAlert = show_alertNo.alert_clearED;
        } else {
            SysFreeClient sfc = new SysFreeClient();

            // トークチャレンジが開放されていない場合は開放する
            if (sfc.chkGetFlgNo(0,2,0) == 0) {
                // The same call alert_mode makes, so a repeated ending still opens this entry if
                // the flag check returned 0.
                sfc.updateStage(0 , 2 , 0);
            }

            nextAlert = show_alertNo.alert_reset;
        }

        // Runs after the branch above, so getData and chkStage never count the ending being shown.
        sysStageClient.insertStageData (Model.CATEGORY_ENDING , stageID, 0 , 0);
    }

    void viewWillAppear() {
        // スタッフロール上げる
        showStaffView();
    }

    void viewDidAppear() {

    }

    void showStaffView() {
        LeanTween.value(gameObject,(float value)=>{
            view_staff.GetComponent<CanvasGroup>().alpha = value;
        }, 0 , 1 , 1.0f).setEaseInOutQuart().setOnComplete(()=>{

            // 1秒後にアラートを表示
            Observable.Timer(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                    {
                        showAlert(nextAlert);
                    }
                );
        });
    }

    /// <summary>
    /// The final else handles alert_reset, and would also take alert_first or alert_end if they
    /// were passed.
    /// </summary>
    void showAlert(show_alertNo alertFlg) {
        if (alertFlg == show_alertNo.alert_voice) {
            nextAlert = show_alertNo.alert_mode;

            // ボイスモード解放処理
            systemClient.updateEDFlg();

            var param = new Dictionary<string,string>();
            param.Add ("titleImg" , "alert_msg_talk");
            param.Add ("message" , "ホーム画面でキャラクターをタップするとキャラクターのボイスを楽しめるようになります。\nキャラクターのボイスは「フリーモード」→「トークチャレンジモード」でステージをクリアするとボイスが追加されていきます");
            GeneralAlertView.show_alertBonus (param).action_ok_click = (obj) => {
                showAlert(nextAlert);
            };
        } else if (alertFlg == show_alertNo.alert_mode) {
            nextAlert = show_alertNo.alert_clearED;

            SysFreeClient sfc = new SysFreeClient();
            sfc.updateStage(0 , 2 , 0);
            sfc.updateStage(0 , 3 , 0);

            var param = new Dictionary<string,string>();
            param.Add ("titleImg" , "alert_msg_callenge");
            param.Add ("message" , "「フリーモード」にトークチャレンジとスコアアタックが追加されました。\nトークチャレンジでは各ステージをクリアしていくと、ボイスモードでしゃべる言葉が増えていきます。スコアアタックは自慢の腕前で世界ランキング１位を目指そう");
            GeneralAlertView.show_alertBonus (param).action_ok_click = (obj) => {
                showAlert(nextAlert);
            };

        } else if (alertFlg == show_alertNo.alert_clearED) {

            nextAlert = show_alertNo.alert_reset;

            // +10SPした
            var bean = systemClient.getAllData();
            // Adds 10 to the stored SP coin total; the bonus is written when the alert appears,
            // before OK is tapped.
            systemClient.updateSpCoin(bean.spcoin+10);

            var param = new Dictionary<string,string>();
            param.Add ("titleImg" , "alert_msg_clear");
            param.Add ("message" , "初めてこのエンディングに辿り着きました。\nボーナスとしてSPコインを差し上げます");
            GeneralAlertView.show_alertBonus (param).action_ok_click = (obj) => {
                showAlert(nextAlert);
            };

        }  else {

            nextAlert = show_alertNo.alert_end;

            var param = new Dictionary<string,string>();
            param.Add ("titleImg" , "alert_msg_ed");
            param.Add ("message" , "このゲームはマルチエンディングです。全シナリオコンプリートを目指してください！");
            GeneralAlertView.show_alertBonus(param).action_ok_click = (obj) => {
                tmpStageClient.deleteAllData(); // 削除
                // Clearing the sqlite_sequence entry lets tb_tmpStage numbering start over, so the
                // A0010 row inserted next is again the highest-numbered one.
                tmpStageClient.resetAutoIncrement();

                tmpStageClient.insertStage("A0010");  // 初期化

                finish();
            };
        }
    }
    void finish() {
        // Fades the staff roll out over 0.7 s, then tints the background from white to black over
        // 1 s, then loads HomeScene.
        LeanTween.value(gameObject,(float value)=>{
            view_staff.GetComponent<CanvasGroup>().alpha = value;
        }, 1 , 0 , 0.7f).setEaseInOutQuart().setOnComplete(()=>{
            LeanTween.value(gameObject,(float value)=>{
                img_bg.GetComponent<Image>().color = new Color(value,value,value,1);
            }, 1 , 0 , 1.0f).setEaseInOutQuart().setOnComplete(()=>{
                SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
            });
        });
    }
}

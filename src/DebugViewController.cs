/*
 * Developer screen that turns each menu row into a direct data change: resetting or unlocking
 * story progress, editing coins and SP coins, starting any scenario by ID, marking a fixed story
 * list as cleared, and switching between debug and release mode. Start opens the per-character
 * system and resource databases before tableview_load builds the cells. Starting a scenario stores
 * the stage on AppDelegate and downloads its archive through DownloadView, whose listener
 * callbacks return here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Developer menu: builds one Cell per row and dispatches taps by row index, so menuTitles order must
/// match the switch in didSelectRowAtIndexPath.
/// </summary>
public class DebugViewController : MonoBehaviour, DownloadViewListener {
    [SerializeField]
    GameObject scroll_view;
    [SerializeField]
    GameObject scroll_contents;

    tmpStageClient tmpStageClient;
    MSTstageClient mstClient;
    AppDelegate appDelegate;

    // セクション1のメニュー項目
    List<string> menuTitles = new List<string>() {
        "シナリオをリセットする",
        "コイン+10000",
        "SPコイン+10",
        "指定のコイン数にする",
        "エンディングを解放する",
        "指定のシナリオを実行する",
        "【栞ストーリー】全クリア",
        ""
    };


	// Use this for initialization
	void Start () {
        // Both clients take Util's per-character DB names, so reset and unlock touch only the
        // current character's tb_tmpStage.
        tmpStageClient = new tmpStageClient(Util.getCharaSystemDB());
        mstClient = new MSTstageClient(Util.getCharaResourceDB());

        tableview_load();
	}
	
    void tableview_load() {

        //各セルの情報を入れる 2はセクション数
        for (int i = 0; i < numberOfSectionsInTableView(); i ++) {
            // Section 0 gets 1 row and section 1 gets one row per menuTitles entry, so 1 + 8 = 9
            // cells are created, in section then row order, which is also their order under
            // scroll_contents.
            for (int j = 0; j < numberOfRowsInSection(i); j++) {
                cellForRowAtIndexPath(i,j);
            }
        }
    }

    //TableViewにセクションが幾つあるか（必須）
    int numberOfSectionsInTableView() {
        return 2;
    }

    //TableViewにセクションあたり幾つのセルが入るか（必須）
    int numberOfRowsInSection(int section) {

        switch (section) {
            case 0:
                return 1;

            case 1:
                return menuTitles.Count;

            default:
                return 0;
        }
    }

    /*
     * セクションNo、indexから1つのセルを呼び出し、セルの情報を更新する
     */
    void cellForRowAtIndexPath(int sec, int idx) {
        // Loaded again for every row; the path must exist under Resources or prefab is null.
        GameObject prefab = Resources.Load("Prefabs/Cell") as GameObject;

        var cellObj = Instantiate (prefab);
        Cell cell = cellObj.GetComponent<Cell>();
        cell.index = idx;
        cell.section = sec;

		cell.action = (section, index) => {
			didSelectRowAtIndexPath(section, index);
		};

        switch (sec) {
            case 0:
                cell.title.GetComponent<Text>().text = "次画面へ";   
                break;
            case 1:
                cell.title.GetComponent<Text>().text = menuTitles[idx];   
                // Row 7 is the empty string in menuTitles; its label is replaced with the mode that will
                // be switched to.
                if (idx == 7) {
                    if (Model.DEBUG_FLG == true) {
                        cell.title.GetComponent<Text>().text = "リリースモードへ";
                    } else {
                        cell.title.GetComponent<Text>().text = "デバッグモードへ";
                    }
                }

                break;
        }

        // worldPositionStays false keeps the prefab's local layout values instead of converting
        // them into the parent's space.
        cellObj.transform.SetParent(scroll_contents.transform, false);
    }

    /* 
     * セル押下時
     * */
    void didSelectRowAtIndexPath(int sec, int idx) {
        // The single row of section 0 has no action.
        if (sec == 0) {
        } else if (sec == 1) {
            switch (idx) {
            case 0:     // シナリオリセット
                sinario_kaihou();
                break;
            case 1:     // コイン10000
                add_coin();
                break;
            case 2:     // SPコイン10
                add_spCoin();
                break;
            case 3:     // コインを変更
                set_coin();
                break;
            case 4:     // エンディング解放
                ending_kaihou();
                break;
            case 5:     // 指定のシナリオを実行する
                start_scene();
                break;
            case 6:     // 【栞ストーリー】全クリア
                clearStageList();
                break;

            case 7:     // デバッグ・リリース変更
                change_release_debug();
                break;

            default:
                break;
            }
        }
    }

    // シナリオを解放する
    void sinario_kaihou() {
        // Leaves A0010 as the only tb_tmpStage row, the same state the ending screen restores
        // after its final alert.
        tmpStageClient.deleteAllData();
        tmpStageClient.insertStage("A0010");
        Util.showAlert("シナリオリセット", "シナリオをリセットしました");
    }

    // コインを10000追加する
    void add_coin() {
        var client = new SystemClient();
        SystemBean bean = client.getAllData();
        // The new total is the stored value plus 10000, so two taps add 20000.
        client.updateCoin(bean.coin + 10000);
    }

    // SPコインを10追加する
    void add_spCoin() {
        var client = new SystemClient();
        SystemBean bean = client.getAllData();
        client.updateSpCoin(bean.spcoin + 10);
    }

    // コインを任意の枚数にセットする
    void set_coin() {
        GeneralAlertView.show_textfield_alert("コイン入力", "").action_ok_click = (obj) => {
            // The entered text must parse as an int; otherwise int.Parse throws inside the
            // callback and updateCoin is not reached.
            int result = int.Parse((string)obj["value"]);
            var client = new SystemClient();
            client.updateCoin(result);
        };
    }

    void ending_kaihou() {
        // The table was just cleared, so the duplicate check in insertStage never skips here and
        // exactly these eleven rows are written, in this order.
        tmpStageClient.deleteAllData();
        tmpStageClient.insertStage("A0010");
        tmpStageClient.insertStage("A0020");
        tmpStageClient.insertStage("A0030");
        tmpStageClient.insertStage("A0040");
        tmpStageClient.insertStage("A0050");
        tmpStageClient.insertStage("A0060");
        tmpStageClient.insertStage("A0070");
        tmpStageClient.insertStage("A0080");
        tmpStageClient.insertStage("A0090");
        tmpStageClient.insertStage("A0100");
        tmpStageClient.insertStage("E0100");
        Util.showAlert("エンディング解放", "エンディングを解放しました");
    }

    void start_scene() {
        GeneralAlertView.show_textfield_alert("指定シナリオ実行", "シナリオID入力（例:A0010)").action_ok_click = (obj) => {
            Debug.Log("kitayo");
            // 開始StageID
            string beginStageID = (string)obj["value"];

            // An empty entry does nothing; any other text is looked up as a stage ID exactly as
            // typed.
            if (beginStageID.Length > 0) {
                // stageIDよりステージ情報を取得
                MSTstageBean stageBean = mstClient.getSelectData(beginStageID);
                startStage(stageBean);
            }
        };
    }

    // シナリオを開始する
    void startStage(MSTstageBean bean) {    // シナリオファイルをダウンロードする

        // BGM停止
        Util.stopBGM();

        // Needs a GameObject named AppDelegate in the loaded scenes; stageBean and modeID are set
        // on it before the download starts.
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        appDelegate.stageBean = bean;
        appDelegate.modeID = Model.PLAYINGMODE_STORY;

        string storyDir = Model.STORYDIR+"/"+Util.getCharaPath();
        string baseUrl = "";
        if (Model.DEBUG_FLG == true) {
            baseUrl = "http://dev.typing-app.example/lovetyping/";
        } else {
            baseUrl = "https://app.typing-app.example/lovetyping/";
        }
        // For stageID A0010 the URL is baseUrl + "stage_download/" + the character path +
        // "/A0010.zip", and storyDir is passed as the destination.
        string url = string.Format ("{0}{1}{2}/{3}.zip" , baseUrl , "stage_download/" , Util.getCharaPath() , bean.stageID);

        var vc = DownloadView.initWithUrl (url, storyDir , Model.DLTYPE_ZIP);
        // The view already exists and has its listener when the network check fails; in that case
        // only show is skipped.
        vc.listener = this;

        // ネット接続できない場合はエラー
        if (! Util.canReachability ()) {
            Util.showAlert ("通信エラー" , "ネットワークに接続できませんでした。");
            return;
        }

        // ダウンロード画面を出す
        vc.show ();
    }
    /// <summary>
    /// DownloadView calls this through DownloadViewListener; it switches to the stage play scene
    /// after startStage has set the stage on AppDelegate.
    /// </summary>
    public void DownloadViewDelegate_buttonClicked(){

        // ストーリー実行
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StagePlayScene");
    }
    public void DownloadViewDelegate_finish(){
    }

    // 戻るボタン
    public void on_click_back(){
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
    }

    // 栞ストーリー全ステージクリア
    void clearStageList() {
        // A fixed file name rather than Util.getCharaSystemDB, so this targets the same database
        // whichever character is active.
        var client = new SysStageListClient("system_siori.sqlite");
        List<string> sioriIDlist = new List<string> () {
            "A0010","A0020","A0030","A0040","A0050","A0060",
            "A0070","A0080","A0090","A0100","A0110","A0120",
            "A0130","A0150","A0160",
            "B0010","C0020","C0030","C0040"
        };
        // 栞全クリア
        client.deleteData();
        // Writes 19 rows, each with category 1, score 99999 and rank S.
        for (int i = 0; i < sioriIDlist.Count; i++) {
            client.insertStageData(1, sioriIDlist[i], 99999, Model.RANKPOINT_S);
        }

        Debug.Log ("kitayo");
    }

    /*
     * デバッグモードの切り替え
     * 切り替え後はアプリを終了させる。
     */
    void change_release_debug() {
        // Model.DEBUG_FLG still holds the current mode here, so the negated value saved is the
        // mode named on row 7; everything under persistentDataPath is deleted before the app
        // quits.
        GeneralAlertView.show_alert2 ("デバッグ／リリースを切り替えます。\nデータを消去した後、終了しますので、再度起動してください。").action_ok_click = (obj) => {
            // プレファレンス削除
            PlayerPrefs.DeleteKey ("my_prefs");

            // 階層以下のファイルを全削除
            DirectoryInfo dirInfo = new DirectoryInfo ( Application.persistentDataPath );
            foreach (FileInfo fileInfo in dirInfo.GetFiles()){
                fileInfo.Delete();
            }
            foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories()){
                subDirInfo.Delete(true);
            }

            // フラグを反転させて保存
            MyPlayerPrefs.SetBool ("DEBUG_MODE" , ! Model.DEBUG_FLG);

            // アプリケーション終了
            Application.Quit ();


        };
    }
}

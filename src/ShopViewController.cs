/*
 * Runs the shop screen, which builds a scrolling list in one of two modes selected by showMode and
 * rebuilds it by destroying every child of scroll_contents and calling set_tableview again. Normal
 * mode has three rows: open the SP coin product list, watch a reward video ad, or exchange one SP
 * coin for 1000 normal coins. Add-on mode lists the products from AddonClient; picking one shows
 * an agreement alert, requests the purchase through appDelegate, and credits the product's addCoin
 * in the callback. After each ad, a cooldown counts down in `time` on a UniRx timer. When the
 * screen goes away it saves the cooldown to MyPlayerPrefs, and returnActive restores it on the
 * next build.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections.Generic;

public class ShopViewController : PurchaseBase {
    private int alertTAG;
    [SerializeField] GameObject scroll_contents;
    [SerializeField] GameObject image_background;
    [SerializeField] GameObject headerLabel;
    /// <summary>
    /// The ad row made by set_tableview; updateTime writes the countdown into its label, and the
    /// timer's repetition is tied to its lifetime.
    /// </summary>
    GameObject cell_ad;
    [SerializeField] GameObject scroll_view;
    const int ALERTTAG_CHGCOIN = 10;//コインチェンジ
    const int ALERTTAG_CHKPAYMENT = 20;//購入確認
    /// <summary>
    /// Index into listArray of the product row chosen in add-on mode; set before the agreement
    /// alert and read after it by canPayment and finishAddData.
    /// </summary>
    int paymentNo;

    string help_message = string.Empty;
    string help_title = string.Empty;

    /// <summary>
    /// Empty in normal mode; getAddonData fills it and the back button clears it.
    /// </summary>
    List<AddonBean> listArray;//main

    enum modeCategory{
        mode_nomal,
        mode_addon
    }

    /// <summary>
    /// Decides which rows set_tableview builds and how row clicks and the back button are handled.
    /// </summary>
    modeCategory showMode;
    /// <summary>
    /// Remaining ad cooldown in seconds, where 0 means the ad can be watched; shown as
    /// minutes:seconds, so 125 displays as "2:05".
    /// </summary>
    int time;
    string adTime;
    AppDelegate appDelegate;
    SystemClient sysClient;

    /// <summary>
    /// The AppDelegate object is found by name, so the scene must contain a GameObject called
    /// "AppDelegate". Purchasing is set up before the rows are built here in Awake.
    /// </summary>
    void Awake(){
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        appDelegate.setup_purchase();//購入できるように下準備
        viewDidLoad();
    }
    void Start () {
        viewDidAppear();
    }
    #region ライフサイクル
    void viewDidLoad () {
        set_header("ショップ");
        baseHelpButton("ショップ", "ショップではストーリーモードでステージを解放したりリトライできるSPコインを購入できたり、SPコインを普通コインに換金することができます。");
        string url = string.Format("{0}/seitokai_dt@2x.jpg", Model.BGDIR);
        appDelegate.get_image(url, image_background.GetComponent<Image>());
        // These must be set before set_tableview, which reads showMode and uses sysClient for the
        // balance row.
        showMode = modeCategory.mode_nomal;
        listArray = new List<AddonBean>();
        sysClient = new SystemClient();
        set_tableview();
    }
    void viewDidAppear(){
    }
    /// <summary>
    /// Unity calls OnDisable when the component is disabled or destroyed, which includes leaving
    /// the scene.
    /// </summary>
    void OnDisable(){//画面遷移で呼ばれる
        viewDidDisappear();
    }
    /// <summary>
    /// Acts only while a countdown is live. It saves the current ticks under "storeAD" and the
    /// remaining seconds under "refresh_time" and on appDelegate, so returnActive can resume from
    /// them later. It also runs before every list rebuild that destroys the ad row.
    /// </summary>
    void viewDidDisappear(){
        if(ad_timer != null){
            MyPlayerPrefs.SetLong("storeAD",DateTime.Now.Ticks);
            appDelegate.adrefresh_time = time;
            MyPlayerPrefs.SetInt("refresh_time",appDelegate.adrefresh_time);
            stopTimer();
        }
    }
    #endregion
    //
    private void set_tableview(){
        if(showMode == modeCategory.mode_nomal){
            // Three sections with one row each, so index is always 0 and section alone tells the
            // rows apart in didSelectRowAtIndexPath.
            for (int section = 0; section < 3; section++) {
                for (int index = 0; index < 1; index++) {
                    switch(section){
                        case 0:
                            GameObject cell_prefab0 = Resources.Load("Prefabs/SelectCell") as GameObject;
                            GameObject cell0 = GameObject.Instantiate(cell_prefab0);
                            SelectCell cell_script0 = cell0.GetComponent<SelectCell>();
                            cell_script0.index = index;
                            cell_script0.section = section;
                            cell_script0.set_locked_image(false);
                            cell_script0.set_title("SPコイン購入");
                            cell_script0.action = (int cellSection, int cellIndex) =>
                            {
                                didSelectRowAtIndexPath(cellSection, cellIndex);
                            };
                            cell0.transform.SetParent(scroll_contents.transform, false);
                            break;
                        case 1:
                            GameObject cell_prefab1 = Resources.Load("Prefabs/ChgCoinCell") as GameObject;
                            GameObject cell1 = GameObject.Instantiate(cell_prefab1);
                            ChgCoinCell cell_script1 = cell1.GetComponent<ChgCoinCell>();
                            cell_script1.index = index;
                            cell_script1.section = section;
                            cell_script1.img_bg.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/store/store_adframe");
                            cell_script1.label_desctipt.GetComponent<Text>().text = "短い動画を視聴して\nSPコイン１枚をゲット";
                            // Initial label only: time 1830 gives sec 30 and minit 30, "30:30".
                            // returnActive below recomputes time and rewrites the label through
                            // updateTime.
                            if(time == 0){
                                cell_script1.label_num.GetComponent<Text>().text = "視聴可能";
                            }else{
                                int sec = time % 60;//秒
                                int minit = time / 60 % 60;//分
                                adTime = string.Format ("{0}:{1:D2}", minit , sec);
                                cell_script1.label_num.GetComponent<Text>().text = adTime;
                            }
                            cell_script1.action = (int cellSection, int cellIndex) =>
                            {
                                didSelectRowAtIndexPath(cellSection, cellIndex);
                            };
                            cell1.transform.SetParent(scroll_contents.transform, false);
                            // cell_ad must be assigned before returnActive, because startTimer
                            // binds the timer to it and updateTime writes into its label.
                            cell_ad = cell1;
                            returnActive();//閉じて判定したら呼ぶ
                            break;
                        case 2:
                            GameObject cell_prefab2 = Resources.Load("Prefabs/ChgCoinCell") as GameObject;
                            GameObject cell2 = GameObject.Instantiate(cell_prefab2);
                            ChgCoinCell cell_script2 = cell2.GetComponent<ChgCoinCell>();
                            cell_script2.index = index;
                            cell_script2.section = section;
                            cell_script2.img_bg.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/store/store_chgframe");
                            cell_script2.label_desctipt.GetComponent<Text>().text = "SPコイン１枚を\n通常コイン1000枚に換金";
                            // The SP coin balance is read from the database on every rebuild, so
                            // exchanges and ad rewards show once the list is rebuilt.
                            SystemBean sys2 = sysClient.getAllData();
                            cell_script2.label_num.GetComponent<Text>().text = "" +  sys2.spcoin;
                            cell_script2.action = (int cellSection, int cellIndex) =>
                            {
                                didSelectRowAtIndexPath(cellSection, cellIndex);
                            };
                            cell2.transform.SetParent(scroll_contents.transform, false);
                            break;
                    }
                }
            }
        }else if(showMode == modeCategory.mode_addon){
            //購入したいアドオンの数分
            for(int i = 0; i < listArray.Count; i++){
                // One row per product; section is 0 and index is the position in listArray, which
                // didSelectRowAtIndexPath stores as paymentNo.
                GameObject cell_prefab = Resources.Load("Prefabs/ShopCell") as GameObject;
                GameObject cell = GameObject.Instantiate(cell_prefab);
                ShopCell cell_script = cell.GetComponent<ShopCell>();
                AddonBean ab = listArray[i];
                cell_script.label_title.GetComponent<Text>().text = ab.name;
                // The price text is read from MyPlayerPrefs under "price_" plus the lowercased
                // product id.
                string price = MyPlayerPrefs.GetString("price_" + ab.product_id.ToLower());
                cell_script.index = i;
                cell_script.section = 0;
                cell_script.label_money.GetComponent<Text>().text = price;
                cell_script.action = (int section, int index) =>
                {
                    didSelectRowAtIndexPath(section, index);
                };
                cell.transform.SetParent(scroll_contents.transform, false);
            }
        }
    }
    private void didSelectRowAtIndexPath(int section, int index) {
        Util.pushSE();
        if(showMode == modeCategory.mode_nomal){
            if(index == 0 && section == 0){
                // The countdown is saved and stopped first because getAddonData destroys the ad
                // row it writes to.
                viewDidDisappear();//タイマーを止めて背景を保存
                getAddonData();
            }else if(index == 0 && section == 1){//動画広告
                showMovieAD();
            }else if(index == 0 && section == 2){//cell3
                chgSPcoinToNomalCoin();
            }
        }else if(showMode == modeCategory.mode_addon){
            // Recorded before the alert, since the OK callback runs later and has no row argument.
            paymentNo = index;
            GeneralAlertView.show_alert2("SPコインはアプリを消してしまったり端末を変更すると購入した分は消えてしまいます。\nまた買い過ぎた場合も払い戻しはできませんのでご了承ください。\n\n同意していただいた場合は「はい」ボタンを押してください").action_ok_click = (Dictionary<string, object> obj) =>
            {
                canPayment();
            };

        }
    }  

    void canPayment(){
        AddonBean ab = listArray[paymentNo];
        // The first character is lowercased for the purchase request, so "Coin10" is sent as
        // "coin10"; Substring throws on an empty product_id.
        string productId = ab.product_id.Substring(0,1).ToLower() + ab.product_id.Substring(1);
        appDelegate.get_purchase(productId, (string product_id) =>
        {
            Debug.Log("kitayo" + product_id);
            finishAddData(product_id);
        });
    }
    //IOS アップグレード
    void finishAddData(string productID){
        // Turns the first letter back to upper case, so "coin10" becomes "Coin10", the form
        // AddonClient.getData is looked up with here. The product's addCoin is then added to the
        // stored SP coins.
        string productid = productID.Substring(0,1).ToUpper() + productID.Substring(1);
        AddonClient client = new AddonClient();
        AddonBean ab =client.getData(productid);        
        SystemBean sys = sysClient.getAllData();
        sysClient.updateSpCoin(sys.spcoin + ab.addCoin);
        //コイン＋
        Util.showAlert("お知らせ", "「" + listArray[paymentNo].name + "」の購入が完了しました。");
    }

    /// <summary>
    /// Recomputes the cooldown from appDelegate after chkADtime. With adrefresh_time 100 and
    /// timeDivid 40, time becomes 60. With timeDivid 150, time becomes -50, and the negative branch
    /// sets timeDivid to 150 minus AD_TIME and time to AD_TIME plus that, which is 150 again.
    /// </summary>
    void returnActive(){//再表示したときに残りの時間などを変える
        //残りの時間を見つける(制限時間　-　(現在の時間　-　保存時間))
        appDelegate.chkADtime();
        time = appDelegate.adrefresh_time;
        time = time - appDelegate.timeDivid;
        if(time < 0){
            if(time == 0){//連続性
                time = 0;
            }else{//useの数だけ足す
                time = Model.AD_TIME;
                appDelegate.timeDivid = appDelegate.timeDivid - time;//差をだす（プラスになる　一週回った差）
                time = time + appDelegate.timeDivid;//一週回ったときは半分
            }
        }
        int sec = time % 60;//秒
        int minit = time / 60 % 60;//分
        adTime = string.Format ("{0}:{1:D2}", minit , sec);
        startTimer();
    }
    /**
     * タイマー周り
     */
    System.IDisposable ad_timer;
    private void startTimer(){
        // When a countdown is already live or time is 0, this runs one updateTime instead of
        // subscribing; at 0 that marks the ad as available and deletes the saved keys.
        if(ad_timer != null || time == 0){//カウントがすでに始まっている
            updateTime();
        }else{
            // Timer emits once after one second, and RepeatUntilDestroy resubscribes so it ticks
            // every second until cell_ad is destroyed.
            ad_timer = Observable.Timer(System.TimeSpan.FromMilliseconds(1000))
                .RepeatUntilDestroy(cell_ad)
                .Subscribe(_ =>
                {
                    updateTime();
                }
            );
        }
    }

    private void stopTimer() {
        if(ad_timer != null){
            ad_timer.Dispose();
            ad_timer = null;
        }
    }
    private void updateTime() {//タイマー
        // The saved keys are deleted so the next visit does not restore a finished cooldown.
        if(time <= 0){
            stopTimer();
            MyPlayerPrefs.DeleteKey("storeAD");
            MyPlayerPrefs.DeleteKey("refresh_time");
            cell_ad.GetComponent<ChgCoinCell>().label_num.GetComponent<Text>().text = "視聴可能";
        }else{
            // Decrements before formatting, so a tick at 61 displays "1:00".
            time--;
            int sec = time % 60;//秒
            int minit = time / 60 % 60;//分
            adTime = string.Format ("{0}:{1:D2}", minit , sec);
            cell_ad.GetComponent<ChgCoinCell>().label_num.GetComponent<Text>().text = adTime;
        }
    }
    #region helpbutton

    /**
     * 全てのviewに表示されるヘッダーです
     */
    private void set_header(string name) {
        headerLabel.GetComponent<Text>().text = name;
        appDelegate.LogScreen(name);
    }
    /**
     *ヘルプボタンの処理
     */
    private void baseHelpButton(string title, string message) {
        help_title = title;
        help_message = message;
    }
    #endregion
    #region BaseButtonmethod 共通のボタン処理
    public void baseBackButtonDidClicked() {
        Util.closeSE();
        // Normal mode leaves for HomeScene; add-on mode returns to the normal list instead.
        if(showMode == modeCategory.mode_nomal){
            appDelegate.LoadLevel2("HomeScene");            
        }else{
            //選択してたらもう一回ショップ一覧を出す
            showMode = modeCategory.mode_nomal;
            listArray.Clear();
            foreach(Transform child in scroll_contents.transform) {
                GameObject.Destroy(child.gameObject);
            }
            set_header("ショップ");
            baseHelpButton("ショップ", "ショップではストーリーモードでステージを解放したりリトライできるSPコインを購入できたり、SPコインを普通コインに換金することができます。");
            // Scroll position is reset before rebuilding and move_start animates the new rows. The
            // rebuild runs returnActive, which restarts the countdown from the saved values.
            scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
            set_tableview();
            scroll_view.GetComponent<ScrollViewAppear>().move_start(100);
        }
    }
    #endregion
    #region アドオン広告系
    private void chgSPcoinToNomalCoin(){
        SystemBean sys = sysClient.getAllData();
        // With no SP coins the row does nothing, and no alert is shown.
        if(sys.spcoin == 0){
            return;//使用できない
        }
        GeneralAlertView.show_alert2("SPコイン１枚を使用して通常コイン1000枚に換金しますか？").action_ok_click = (Dictionary<string, object> obj) =>
        {
            chkAmount();
        };
    }
    private void chkAmount(){
        // The balance is read again when OK is pressed, so the check uses the value at that
        // moment.
        SystemBean sys = sysClient.getAllData();
        if(sys.spcoin >= 1){
            // Coin and SP coin are written as two separate updates.
            sysClient.updateCoin(sys.coin + 1000);
            sysClient.updateSpCoin(sys.spcoin - 1);
            Util.playSE("se_chgCoin");
            // Saving here lets the rebuilt ad row resume the countdown through returnActive.
            viewDidDisappear();//タイマーを止めて残り時間を保存、作り直したセルで再開
            foreach(Transform child in scroll_contents.transform) {
                GameObject.Destroy(child.gameObject);
            }
            set_tableview();            
        }else{
            GeneralAlertView.show_alert("SPコインが足りません");
        }
    }
    #endregion
    private void showMovieAD() {
        // Ignored while the cooldown is counting down.
        if(ad_timer != null){//残り時間を見ている時
            return;
        }
        if(AdfurikunMovieRewardUtility.instance.isPreparedMovieReward()) {
            Util.stopBGM();
            // BGM is stopped for playback and restored in AdsDidHide. This GameObject is passed to
            // the ad utility before playing.
            AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);
            AdfurikunMovieRewardUtility.instance.playMovieReward();
        }else{
            Debug.Log("広告の取得が未完了です。(もしくは通信が無い)");
        }
    }
    private void getAddonData(){
        //アドオン情報を取得
        showMode = modeCategory.mode_addon;
        listArray.Clear();
        AddonClient client = new AddonClient();
        // Replaces the cleared list with the rows returned for argument 1.
        listArray = client.getAllData(1);
        foreach(Transform child in scroll_contents.transform) {
            GameObject.Destroy(child.gameObject);
        }
        set_header("SPコイン購入");
        baseHelpButton("SPコイン購入", "SPコインを購入できます。\n買い過ぎたSPコインは払い戻しできませんのでご注意ください。\nまたアプリを削除した場合リセットされたコインも払い戻しはできません。");
        scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
        set_tableview();
        scroll_view.GetComponent<ScrollViewAppear>().move_start(100);
    }
    /****
     * 広告視聴後
     */
    private void MovieRewardCallback(ArrayList vars) {
        Debug.Log("MovieRewardCallback:kitayo");
        // vars[0] must box an int status and vars[1] and vars[2] strings, or these casts throw.
        // Only FinishedPlaying grants the reward, and only AdClose starts the cooldown.
        int state = (int)vars[0];
        string param1 = (string)vars[1];
        string param2 = (string)vars[2];
        switch( (AdfurikunMovieRewardUtility.ADF_MovieStatus)state) {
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
                AdsDidHide();
                break;
            default:
                Debug.Log("state:" + state);
                break;
        }
    }
    void AdsDidCompleteShow () {
        SystemBean sys = sysClient.getAllData();
        // Adds Model.STORE_ADSPCOIN to the stored balance, then rebuilds so the balance row shows
        // it.
        sys.spcoin = sys.spcoin + Model.STORE_ADSPCOIN;
        sysClient.updateSpCoin(sys.spcoin);
        foreach(Transform child in scroll_contents.transform) {
            GameObject.Destroy(child.gameObject);
        }
        set_tableview();
    }
    //広告閉じたとき
    void AdsDidHide () {
        // adTime is set to "30:00" here, but the label changes only when updateTime runs. The
        // cooldown restarts from the full Model.AD_TIME.
        Util.playBGM("mainBGM");
        Util.playSE("se_chgCoin");
        int sec = 0;//秒
        int minit = 30;//分
        adTime = string.Format ("{0}:{1:D2}", minit , sec);
        time = Model.AD_TIME;
        startTimer();
    }
}

/*
 * Shows the current character's stages as a scrolling list. It loads every stage from that
 * character's resource database and counts the unlocked ones, those with getFlg 1, into
 * releaseArray. It builds one cell per stage: unlocked cells show the description and open an
 * alert with score, date and rank, and locked cells show a placeholder and a "not released" alert.
 * Awake also asks appDelegate to show the banner ad. The back button returns to StageSelectScene,
 * and the share button posts the unlocked and total counts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class StageListViewController : MyMonoBehaviour {

    string help_message = string.Empty;
    string help_title = string.Empty;

    [SerializeField] GameObject scroll_contents;
    [SerializeField] GameObject image_background;
    [SerializeField] GameObject headerLabel;
    [SerializeField] GameObject scroll_view;

    // TABLE VIEW用change
    List<MSTstageBean> listArray;
    /// <summary>
    /// Subset of listArray with getFlg 1, used only for the count in the share text.
    /// </summary>
    List<MSTstageBean> releaseArray;
    AppDelegate appDelegate;

    void Awake() {
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        appDelegate.show_admob();
        viewDidLoad();
    }
    void Start() {
    }

    #region ライフサイクル
    void viewDidLoad() {
        set_header("ステージリスト");
        baseHelpButton("ステージリスト", "ステージリストでは各キャラクターのクリアしたステージの日付とスコアが記録されます。");
        // The background image file is chosen per character by Util.getCharaBG.
        string url = string.Format("{0}/{1}@2x.jpg", Model.BGDIR, Util.getCharaBG());
        appDelegate.get_image(url, image_background.GetComponent<Image>());
        MSTstageClient client = new MSTstageClient(Util.getCharaResourceDB());
        //シナリオだけ
        listArray = client.getStageListData();
        releaseArray = new List<MSTstageBean>();
        for(int i = 0; i < listArray.Count; i++){
            MSTstageBean bean = listArray[i];
            if(bean.getFlg == 1){
                releaseArray.Add(bean);
            }
        }
        set_tableview();
    }
    #endregion

    private void set_tableview(){
        // Cell index i equals the position in listArray, which didSelectRowAtIndexPath uses to
        // find the stage.
        for(int i = 0; i < listArray.Count; i++){
            GameObject cell_prefab = Resources.Load("Prefabs/SelectCell3") as GameObject;
            GameObject cell = GameObject.Instantiate(cell_prefab);
            SelectCell3 cell_script = cell.GetComponent<SelectCell3>();
            MSTstageBean bean = listArray[i];
            cell_script.index = i;    
            if(bean.getFlg == 1){
                cell_script.set_cell_image("menu_cell2@2x");
                cell_script.set_title(bean.descript);
                cell_script.set_locked_image(false);
            }else{
                cell_script.set_cell_image("menu_lockcell2@2x");
                cell_script.set_locked_image(true);
                cell_script.set_title("？？？？？？？？？？？？？？");
            }
            // The lambda ignores its own arguments and passes the captured cell's title and index.
            // cell_script is declared inside the loop, so each closure refers to its own cell.
            cell_script.action = (int section, int index) =>
            {
                didSelectRowAtIndexPath(cell_script.CellTitle.text, cell_script.index);
            };
            cell.transform.SetParent(scroll_contents.transform, false);
        }
    }
    private void didSelectRowAtIndexPath(string title, int index) {
        MSTstageBean bean = listArray[index];
        // The unlock flag is checked again on click, so locked rows only show the alert.
        if(bean.getFlg == 1){
            showAlert(bean);
        }else{//GETフラグがない
            GeneralAlertView.show_alert("このシナリオは解放されていません");
        }
    }
    private void showAlert(MSTstageBean bean) {
        Dictionary<string, string> dic= new Dictionary<string, string>();
        // Numeric score and rank are turned into strings because the dictionary holds only
        // strings.
        dic.Add("stageID", bean.descript);
        dic.Add("score", "" + bean.score);
        dic.Add("createDate", bean.createDate);
        dic.Add("rank", "" + bean.rank);
        GeneralAlertView.show_stageAlert(dic);
    }
    /// <summary>
    /// Shows whatever title and message baseHelpButton last stored.
    /// </summary>
    public void show_help(){
        Dictionary<string, string> dic= new Dictionary<string, string>();
        dic.Add("title", help_title);
        dic.Add("message", help_message);
        GeneralAlertView.show_Helpalert(dic);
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
        appDelegate.LoadLevel2("StageSelectScene");
    }
    //Twitterへ
    public void on_click_twitter() {
        Util.playSE("se_push");
        // With 3 of 10 stages unlocked the text reads "3 / 10" followed by the hashtag.
        string link_title = string.Format("【ステージリスト】\n{0} / {1} のシナリオを解放しました\n\n{2}", releaseArray.Count, listArray.Count, "#トーキングメモリーズ");
        SocialConnector.SocialConnector.Share(link_title, "https://share.example/app");
    }
    #endregion
}

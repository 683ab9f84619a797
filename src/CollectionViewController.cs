/*
 * Builds a scrollable list of talk entries for the current character and plays the matching voice
 * file when a row is tapped. Awake shows an ad and runs viewDidLoad. viewDidLoad sets the header
 * and help text, loads the background, gathers every FreeStageBean across all MSTfreeBean records
 * into listArray, and copies those with getFlg 3 into releaseArray. set_table_view then creates
 * one cell per listArray entry, so a cell's index is also its position in listArray, which
 * didSelectRowAtIndexPath depends on. OnDestroy removes the ad, and the back button stops any
 * playing voice before changing scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class CollectionViewController : MyMonoBehaviour 
{  
    [SerializeField] GameObject scroll_contents;  
    [SerializeField] GameObject image_background;
    [SerializeField] GameObject headerLabel;
    [SerializeField] GameObject scroll_view;
    /// <summary>
    /// Every talk entry in load order; cell indexes point directly into this list, so it must not
    /// be reordered after cells exist.
    /// </summary>
    private List<FreeStageBean> listArray;
    /// <summary>
    /// Subset of listArray whose getFlg is 3; only its count is read, in the share text.
    /// </summary>
    private List<FreeStageBean> releaseArray;
    private AppDelegate appDelegate;
    private SysFreeClient sysClient;
    private MSTfreeClient freeClient;

    /// <summary>
    /// Set by baseHelpButton during viewDidLoad and read later by show_help.
    /// </summary>
    private string help_message = string.Empty;
    private string help_title = string.Empty;

    void Awake(){
        // Needs an object named AppDelegate in the scene; the rest of the class uses this
        // reference, so it is assigned before viewDidLoad runs.
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        appDelegate.show_admob();
        viewDidLoad();
    }

    /// <summary>
    /// Removes the ad shown in Awake when the screen is torn down.
    /// </summary>
    void OnDestroy(){
        appDelegate.remove_admob();
    }

    private void Start (){
    }
	private void Update () {
	}

    private void viewDidLoad(){

        this.set_header ("ボイスコレクション");
        this.baseHelpButton ("ボイスコレクション", "トークモードで解放したボイスをいつでも聞くことができます。");

        string image_name = string.Format ("{0}/seitokai_dt@2x.jpg", Model.BGDIR);
        this.appDelegate.get_image (image_name, this.image_background.GetComponent<Image>());
        MSTfreeClient client = new MSTfreeClient ();
        List<MSTfreeBean> arrays = client.getData (Util.getCharaID());

        FreeStageClient freeClient = new FreeStageClient(Util.getCharaResourceDB());


        List<FreeStageBean> myArr = new List<FreeStageBean>();

        // Flattens the talk lists of each master record in order; for example, records with 3 and
        // 2 talks give five entries at indexes 0 to 4.
        for (int i = 0; i < arrays.Count; i++) {
            MSTfreeBean freeBean = arrays [i];

            List<FreeStageBean> talkArray = freeClient.getTalkListData(freeBean);

            foreach(FreeStageBean talkBean in talkArray){
              myArr.Add(talkBean);
            }
        }
        this.listArray = myArr;
        this.releaseArray = new List<FreeStageBean>();
        for (int i = 0; i < listArray.Count; i++) {
            FreeStageBean bean = listArray [i];
            // Only flag 3 counts as released for the share count.
            if (bean.getFlg == 3) {
                releaseArray.Add (bean);
            }
        }

        this.set_table_view();
    }

    private void set_table_view(){
        for (int i = 0; i < listArray.Count; i++) {
            GameObject prefab = Resources.Load ("Prefabs/SelectCell3")as GameObject;
            GameObject cellObject = GameObject.Instantiate (prefab);
            SelectCell3 script = cellObject.GetComponent<SelectCell3> ();
            script.index = i;
            FreeStageBean bean = listArray [i];
            string titleString = string.Format ("{0}{1}{2}", bean.value1, bean.value2, bean.value3);
            script.set_title (titleString);
            // Flags 0 and 1 show the lock image and hide the title, 2 keeps the title on a
            // locked-style cell, and any other value, including 3, gets the normal cell.
            switch (bean.getFlg) {
                //鍵マーク付いているやつ
            case  2:
                script.set_cell_image ("menu_lockcell2@2x");
                break;
            case 0:
            case 1:
                script.set_cell_image ("menu_lockcell2@2x");
                script.set_locked_image (true);
                script.set_title ("？？？？？？？");
                break;
                //通常時
            default:
                script.set_locked_image (false);
                script.set_cell_image ("menu_cell2@2x");
                break;
            }

            // The section argument is passed through but only index is used to pick the entry.
            script.action = (section,index)=> {
                didSelectRowAtIndexPath(section,index);
            };
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the scroll content.
            cellObject.transform.SetParent (scroll_contents.transform, false);
        }
    }


    private void didSelectRowAtIndexPath(int section,int index){
        // Any playing voice is stopped first, even when the new file turns out to be missing.
        if (appDelegate.is_voice_play ()) {
            appDelegate.voiceStop();
        }
        FreeStageBean bean = listArray [index];
        // The path has the form TALKVOICEDIR/character path/voicePath.mp3.
        string voicepath =string.Format ("{0}/{1}/{2}.mp3", Model.TALKVOICEDIR, Util.getCharaPath (),bean.voicePath);
        // A missing file is only logged, and the method returns without playing anything.
        if (System.IO.File.Exists (voicepath)) {

        } else {
          Debug.Log ("無いよ！！");
          return;
        }
        appDelegate.voicePlay (voicepath);
    }

    public void show_help(){
        var result = new Dictionary<string, string> {
            { "title", help_title},
            { "message", help_message }
        };
        GeneralAlertView.show_Helpalert (result);
    }
    private void set_header(string name){
        headerLabel.GetComponent<Text> ().text = name;
        // The header text doubles as the screen name passed to LogScreen.
        this.appDelegate.LogScreen(name);
    }
    private void baseHelpButton(string title,string message){
        help_title = title;
        help_message = message;
    }

    public void baseBackButtonDidClicked(){
        if(appDelegate.is_voice_play()){
            appDelegate.voiceStop();
        }
        Util.closeSE ();
        // The scene change goes through the FadeManager singleton rather than loading the scene
        // directly.
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TalkScene");
    }


    public void on_click_twitter(){
        Util.playSE ("se_push");
        // For example, 4 released entries out of 10 listed produce "4 / 10" in the shared text.
        string shareString = string.Format("【ボイスコレクション】\n{0} / {1} のシナリオを解放しました\n\n{2}",releaseArray.Count,listArray.Count, "#トーキングメモリーズ");
        SocialConnector.SocialConnector.Share(shareString, "https://goo.gl/WkWB6C");
    }

}

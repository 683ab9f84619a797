/*
 * Builds the CG gallery for the current character: it loads every CG entry, collects the unlocked
 * ones, and fills the scroll view with one cell per entry. A tap on a cell comes back through
 * didSelectRowAtIndexPath, which opens a detail view for an unlocked entry and an alert for a
 * locked one. Help text is stored at load and shown by show_help, and the share button posts the
 * unlocked-to-total count.
 */
using System;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// CG一覧 - MonoBehaviour
/// </summary>
public class CGListViewController : MyMonoBehaviour
{

    [SerializeField]
    private GameObject scroll_contents;
    /// @name UI部品
    /// @{

    [SerializeField]
    private GameObject image_background;

    [SerializeField]
    private GameObject headerLabel;

    [SerializeField]
    private GameObject scroll_view;

    /// @}
    /// @name メンバ変数
    /// CG情報一覧
    private List<MSTCGlistBean> listArray;

    /// CG情報一覧で獲得した情報
    private List<MSTCGlistBean> releaseArray;

    /// AppDelegate
    private AppDelegate appDelegate;

    /// @}

	private string help_message = "";
	private string help_title = "";

    private void Awake()
    {

        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();

        // An ad is shown while the list is open; OnDestroy below removes it.
        appDelegate.show_admob();

        viewDidLoad();
    }

    /// <summary>
    /// Removes the ad when the screen is torn down.
    /// </summary>
    private void OnDestroy()
    {
        appDelegate.remove_admob();
    }


    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// CG一覧の読み込み処理
    /// </summary>
    /// <remarks>
    /// <seealso cref="set_collection_view"/>
    /// </remarks>
    private void viewDidLoad()
    {
        set_header("CGリスト");
        
        baseHelpButton("CGリスト", "CGリストでは各キャラクターストーリーで解放されたイベントスチルが記録され、いつでも見ることができます");

        string bgName = string.Format("{0}/{1}@2x.jpg", Model.BGDIR, Util.getCharaBG());

        appDelegate.get_image(bgName, image_background.GetComponent<Image>());

        var cgClient = new MSTCGlistClient();

        listArray = cgClient.getAllData(Util.getCharaID());

        // Only this list's Count is used, by on_click_twitter.
        releaseArray = new List<MSTCGlistBean>();

        for (int i = 0; i < listArray.Count; i++)
        {
            MSTCGlistBean bean = listArray[i];
            // A getFlg of 1 marks an unlocked entry; any other value counts as locked.
            if (bean.getFlg == 1)
            {
                releaseArray.Add(bean);
            }
        }

        set_collection_view();
    }

    /// <summary>
    /// Set the collection view.
    /// </summary>
    void set_collection_view()
    {

        // Cells are made for locked entries too, in listArray order, so a cell's index is its
        // position in listArray.
        for (int i = 0; i < listArray.Count; i++)
        {
            GameObject prefab = Resources.Load("Prefabs/CGCell") as GameObject;

            GameObject instance = Instantiate(prefab);
            CGCell cell = instance.GetComponent<CGCell>();
            cell.index = i;

            MSTCGlistBean bean = listArray[i];

            if (bean.getFlg == 1)
            {
                string bgName = Model.BGDIR + "/" + bean.name + "@2x.jpg";
                appDelegate.get_image(bgName, cell.GetComponentInChildren<Image>());
            }
            else
            {
                // Locked cells show a shared placeholder sprite instead of the CG.
                cell.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Images/common/colock");
            }

            // section is never assigned here, so it stays 0; only index picks the entry.
            cell.action = (section,index) => {
                this.didSelectRowAtIndexPath(section,index);
            };
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            instance.transform.SetParent(scroll_contents.transform, false);

        }


    }




    private void didSelectRowAtIndexPath(int section,int index)
    {

        // The same getFlg test as in the list decides whether the tapped entry opens.
        MSTCGlistBean bean = listArray[index];


        if (bean.getFlg == 1)
        {

            // The detail view is parented to the scene's Canvas, not to the scroll content, so it
            // covers the whole list; bean is set before its Start reads it.
            GameObject canvas = GameObject.Find("Canvas");
            GameObject prefab = Resources.Load("Prefabs/CGDetailView") as GameObject;

            GameObject instance = Instantiate(prefab);
            CGDetailViewController controller = instance.GetComponent<CGDetailViewController>();
            controller.bean = bean;
            instance.transform.SetParent(canvas.transform, false);
        }
        else
        {
            GeneralAlertView.show_alert("このCGは解放されていません");
        }


    }

    /// <summary>
    /// Show the help.
    /// </summary>
	public void show_help()
	{

        Dictionary<string, string> dic = new Dictionary<string, string>
            {
                {
                    "title",help_title
                },
                {

                    "message",help_message
                },
            };
        GeneralAlertView.show_Helpalert(dic);
	}

    private void set_header(string name)
    {
        headerLabel.GetComponent<Text>().text = name;
        appDelegate.LogScreen(name);
    }

	private void baseHelpButton(string title , string message)
    {
        // The values are only stored here; show_help reads them when help is requested.
        help_title = title;
        help_message = message;
    }

    /// @name
    /// @{
    /// <summary>
    /// 戻るボタンが押された時の処理
    /// </summary>
    public void baseBackButtonDidClicked()
    {
        Util.closeSE();

        appDelegate.LoadLevel2("StageSelectScene");
    }
	public void on_click_twitter(){
		Util.playSE ("se_push");
		// With 3 of 10 entries unlocked the text reads "3 / 10".
		var text = string.Format("【CGコレクション】\n{0} / {1} のシナリオを解放しました\n\n{2}", releaseArray.Count, listArray.Count, "#トーキングメモリーズ");
		SocialConnector.SocialConnector.Share(text, "https://app.example/share" );

	}
    /// @}
}

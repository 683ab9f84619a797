/*
 * Drives a Unity screen that lists game modes and their stages as a scrolling list of instantiated
 * cell prefabs, using showCategory as a small state machine. Awake loads the top-level rows from
 * freeClient and builds cells. Tapping a cell calls didSelectRowAtIndexPath, which either rebuilds
 * the list for a deeper level, offers to spend coins to unlock a stage, or stores the chosen bean
 * and mode on appDelegate and asks for confirmation before game_start loads the play scene.
 * listArray and showCategory are shared state: every rebuild sets showCategory before
 * set_tableview, because the category decides which bean type each row is cast to.
 * baseBackButtonDidClicked walks the same levels in reverse.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeModeViewController : MyMonoBehaviour {

    [SerializeField]
    private GameObject scroll_contents;

    [SerializeField]
    private GameObject image_background;

    [SerializeField]
    private GameObject headerLabel;

    [SerializeField]
    private GameObject header_title;

    [SerializeField]
    private GameObject play_games;

    [SerializeField]
    private GameObject help_button;

    [SerializeField]
    private GameObject scroll_view;

    /// <summary>
    /// Rows behind the visible list, boxed as object: FreeStageBean under show_detail_talk and
    /// MSTfreeBean otherwise. It is cleared and refilled on every level change, and indexed by
    /// cell.index when a cell is tapped.
    /// </summary>
    private List<object> listArray;
    /// <summary>
    /// Current list level. It decides the prefab and cast used for each row in set_tableview and
    /// the branch taken on tap and on back.
    /// </summary>
    private listShow showCategory;

    /// <summary>
    /// Title given to locked cells. didSelectRowAtIndexPath refuses any tap whose shown title
    /// equals this string, so this title alone is what blocks a locked row.
    /// </summary>
    private const String NO_STAGE_NAME = "？？？？？？？？？";
    /// <summary>
    /// Help text shown by show_help; replaced through baseHelpButton whenever the level changes.
    /// </summary>
    private String help_message = string.Empty;
    private String help_title = string.Empty;

    
    private SysFreeClient sysClient;
    private MSTfreeClient freeClient;
    private const int alertTAG_COIN = 10;
    private const int alertTAG_SPCOIN = 20;
    private const int alertTAG_RESTORE = 30;
    private const int alertTAG_PLAYING = 40;


    /// <summary>
    /// List levels: show_nomal is the top mode list, show_detail_freesel the free-mode groups,
    /// show_detail1 a character's talk challenge list or score attack, show_detail_free the stages
    /// inside one free group, and show_detail_talk the talk lines of one stage.
    /// </summary>
    private enum listShow
    {
        show_nomal = 0,
        show_detail1 = 1,
        show_detail_talk = 2,
        show_detail_free = 3,
        show_detail_time = 4,
        show_detail_freesel = 5
    }

    private AppDelegate appDelegate;

    /// <summary>
    /// Looks up the AppDelegate object by name before viewDidLoad, because viewDidLoad already uses
    /// it to load the background image.
    /// </summary>
    void Awake()
    {
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();

        viewDidLoad();

    }

    // Use this for initialization
	void Start () {
	    viewWillAppear();
	    viewDidAppear();
	}

    /// <summary>
    /// Builds the top level: header and help text, background image, the two data clients, and the
    /// rows from freeClient.getData(0), then the cells in show_nomal mode.
    /// </summary>
    private void viewDidLoad() {
        set_header("ゲームモード");
        baseHelpButton("ゲームモード", "いつでも何度でもタイピングを練習することができます。クリアすればストーリーを解放できるコインをゲットできます。\n各ステージをクリアすると新たなステージも解放し、さらにストーリーモードを１度クリアしたら新しいゲームモードも追加されます。");

        String imgPath = String.Format("{0}/{1}@2x.jpg", Model.BGDIR, "seitokai_dt");

        appDelegate.get_image(imgPath, image_background.GetComponent<Image>());

        sysClient = new SysFreeClient();
        freeClient = new MSTfreeClient();

        listArray = new List<object>();

        foreach (object value in freeClient.getData(0)) {
            listArray.Add(value);
        }

        // Must be set before set_tableview, which reads it to choose the prefab and the cast for
        // each row.
        showCategory = listShow.show_nomal;
        set_tableview();
    }

    private void viewWillAppear() {}
    private void viewDidAppear() {}

    /// <summary>
    /// Creates one cell per listArray entry and parents it under scroll_contents. It never removes
    /// earlier cells, so every caller except viewDidLoad destroys the old children first. Each
    /// branch picks the prefab for the current level and marks locked rows with NO_STAGE_NAME.
    /// </summary>
    private void set_tableview()
    {
        for (int i = 0; i < listArray.Count; i++ )
        {
            if (showCategory == listShow.show_nomal)
            {
                GameObject prefab = Resources.Load("Prefabs/SelectCell") as GameObject;
                GameObject inst = Instantiate(prefab);

                SelectCell cell = inst.GetComponent<SelectCell>();
                cell.index = i;

                MSTfreeBean bean = (MSTfreeBean)listArray[i];

                // A getFlg of 0 means locked: the cell gets the lock image and the placeholder
                // title, and the title is what later stops selection.
                if (bean.getFlg == 0)
                {
                    cell.set_cell_image("menu_lockcell@2x");
                    cell.set_locked_image(true);
                    cell.set_title(NO_STAGE_NAME);
                }
                else
                {
                    cell.set_title(bean.name);
                    cell.set_locked_image(false);
                    cell.set_cell_image("menu_cell@2x");
                }

                // The lambda ignores its own arguments and reads cell.CellTitle.text and
                // cell.index at tap time. Selection therefore depends on the title actually
                // displayed.
                cell.action = (int section, int index) =>
                {
                    didSelectRowAtIndexPath(cell.CellTitle.text, cell.index);
                };

                // Passing false keeps the prefab's local layout inside the content container
                // instead of preserving its world position.
                inst.transform.SetParent(scroll_contents.transform, false);


            }
            else if (showCategory == listShow.show_detail_freesel)
            {
                GameObject prefab = Resources.Load("Prefabs/SelectCell3") as GameObject;
                GameObject inst = Instantiate(prefab);

                SelectCell3 cell = inst.GetComponent<SelectCell3>();
                cell.index = i;

				MSTfreeBean bean = (MSTfreeBean)listArray[i];

				// Unlocked rows here keep the prefab's default cell image; only locked rows
				// replace it.
				if(bean.getFlg == 0) {
					cell.set_cell_image("menu_lockcell2@2x");
				    cell.set_locked_image(true);
					cell.set_title(NO_STAGE_NAME);
				
				} else {
					cell.set_title(bean.name);
                    cell.set_locked_image(false);
				}

                cell.action = (int section, int index) =>
                {
                    didSelectRowAtIndexPath(cell.CellTitle.text, cell.index);
                };

                inst.transform.SetParent(scroll_contents.transform, false);

            }
            else if (showCategory == listShow.show_detail_talk)
            {
                GameObject prefab = Resources.Load("Prefabs/SelectCell3") as GameObject;
                GameObject inst = Instantiate(prefab);

                SelectCell3 cell = inst.GetComponent<SelectCell3>();
                cell.index = i;

                // Rows are FreeStageBean at this level, so the cast holds only when listArray was
                // filled by show_talkList.
                FreeStageBean bean = (FreeStageBean)listArray[i];

                // Joins value1, value2 and value3 with no separator. For example, "ab", "c" and ""
                // give "abc".
                String title = String.Format("{0}{1}{2}", bean.value1, bean.value2, bean.value3);

                // Here a row is open when getFlg is at least 1, whereas the other branches test
                // getFlg == 0 for locked.
                if (bean.getFlg >= 1)
                {


                    cell.set_title(title);
                    cell.set_locked_image(false);
                    cell.set_cell_image("menu_cell2@2x");

                }
                else
                {
                    cell.set_cell_image("menu_lockcell2@2x");
                    cell.set_locked_image(true);
                    cell.set_title(NO_STAGE_NAME);

                }

                cell.action = (int section, int index) =>
                {
                    didSelectRowAtIndexPath(cell.CellTitle.text ,cell.index);
                };

                inst.transform.SetParent(scroll_contents.transform, false);
            }
            else
            {

                // Every other level, which in this code means show_detail1 or show_detail_free,
                // uses the detailed cell with coin, level and miss icons.
                GameObject prefab = Resources.Load("Prefabs/SelectCell2") as GameObject;
                GameObject inst = Instantiate(prefab);

                SelectCell2 cell = inst.GetComponent<SelectCell2>();
                cell.index = i;

                MSTfreeBean bean = (MSTfreeBean)listArray[i];
                cell.set_title(bean.name);
                cell.set_locked_image(false);

                // Choosing the coin icon: with no cost it is hidden. With only useCoin it shows
                // the regular coin and that amount. With any nonzero useSPCoin it shows the SP
                // coin and its amount, even if useCoin is also set. For example, useCoin 0 and
                // useSPCoin 5 give the SP icon labelled 5.
                if (bean.useCoin == 0 && bean.useSPCoin == 0)
                {
                    cell.set_coin_visible(false);
                }
                else if (bean.useCoin != 0 && bean.useSPCoin == 0)
                {
                    cell.set_coin_visible(true);
                    cell.set_coin_image("menu_coin@2x");
                    cell.set_coin_label("" + bean.useCoin);
                }
                else
                {

                    cell.set_coin_visible(true);
                    cell.set_coin_image("menu_spcoin@2x");
                    cell.set_coin_label("" + bean.useSPCoin);
                }

                // The icons are picked by name: level 2 gives menu_lv2@2x and missCnt 3 gives
                // menu_miss3@2x. A missCnt of 0 falls back to the menu_miss1@2x image.
                cell.set_level_image("menu_lv" + bean.level + "@2x");

                if (bean.missCnt == 0)
                {
                    cell.set_miss_image("menu_miss1@2x");
                }
                else
                {
                    cell.set_miss_image("menu_miss" + bean.missCnt + "@2x");
                }

                if (showCategory == listShow.show_detail1 ||
                    showCategory == listShow.show_detail_talk ||
                    showCategory == listShow.show_detail_free)
                {
                    cell.set_title(bean.name);
                    // A locked stage with no cost gets the placeholder title and cannot be chosen.
                    // A locked stage with a single coin cost keeps its real name, so a tap still
                    // reaches the unlock prompt.
                    if(bean.getFlg == 0 && bean.useCoin == 0 && bean.useSPCoin == 0) {
                        cell.set_locked_image(true);
                        cell.set_title(NO_STAGE_NAME);
                        cell.set_cell_image("menu_lockcell2@2x");
                    } else if (bean.getFlg == 0 && bean.useCoin != 0 && bean.useSPCoin == 0)
                    {
                        cell.set_locked_image(true);
                        cell.set_cell_image("menu_lockcell2@2x");
                    }
                    else if (bean.getFlg == 0 && bean.useCoin == 0 && bean.useSPCoin != 0)
                    {
                        cell.set_locked_image(true);
                        cell.set_cell_image("menu_lockcell2@2x");
                    } else {
                        cell.set_cell_image("menu_cell2@2x");
                    }
                }
                
                inst.transform.SetParent(scroll_contents.transform, false);



                cell.action = (int section, int index) =>
                {
                    didSelectRowAtIndexPath(cell.CellTitle.text, cell.index);
                };
            }


        }

    }

    /// <summary>
    /// Handles a tap according to showCategory. index is the row's position in listArray at the
    /// time the cells were built, and locked rows are recognised only by their placeholder title.
    /// </summary>
    private void didSelectRowAtIndexPath(String title, int index) {

        Util.pushSE();

        if(title == NO_STAGE_NAME) {
            GeneralAlertView.show_alert("このステージは解放されていません");
            return;
        }

        if (showCategory == listShow.show_nomal)
        {

            // At the top level the row position picks the mode. Row 0 opens free mode (category
            // 1), row 1 opens the list for the current character ID, and any later row opens score
            // attack (category 3), which also shows the play_games leaderboard button.
            if (index == 0)
            {
                show_ModeSelect(1);
            }
            else if (index == 1)
            {
                show_ModeSelect(Util.getCharaID());
            }
            else
            {
                show_ModeSelect(3);
                play_games.SetActive(true);
            }
        }
        else if (showCategory == listShow.show_detail1 || showCategory == listShow.show_detail_freesel)
        {
            MSTfreeBean bean = (MSTfreeBean)listArray[index];

            // bean.category selects the action. 1 opens that free group's stages, 3 starts a timed
            // play after confirmation, and any other value is a talk stage that may first need
            // unlocking.
            if (bean.category == 1)
            {
                show_freeStage(bean);
                return;
            }
            else if (bean.category == 3)
            {
                // The mode and bean are stored on appDelegate before the confirm alert, because
                // game_start and the play scene read them from there.
                appDelegate.modeID = Model.PLAYINGMODE_TIME;
                appDelegate.freeBean = bean;
                GeneralAlertView.show_alert2("このステージをプレイしますか？").action_ok_click = (Dictionary<String, object> obj) => {
                    game_start(alertTAG_PLAYING);
                };
                return;
            }
            else
            {
                if (bean.useCoin != 0 || bean.useSPCoin == 0)
                {
                    // The unlock prompt appears only when chkStage returns false for the current
                    // character. Otherwise control falls through to show_talkList.
                    if (!sysClient.chkStage(Util.getCharaID(), bean.categoryNo, 0))
					{
                        //コイン
                        String str = String.Format(
                            "{0}\n\n消費コイン：{1}", "このステージはロックされています。\nコインを消費してステージを開放しますか？", bean.useCoin
                            );
                        // The bean is carried in the alert's dictionary under the key bean. The OK
                        // handler passes whatever comes back under that key to useCoin.
                        Dictionary<String, object> obj = new Dictionary<string, object>(){
                            {"message",str },
                            {"bean", bean}
                        };
                        GeneralAlertView.show_alert2_Dictionary(obj).action_ok_click =
                        (Dictionary<string, object> obj2) =>
                        {
                            useCoin((MSTfreeBean)obj2["bean"]);
                        };
                        return;

                    }
                } else if(bean.useCoin == 0 || bean.useSPCoin != 0) {

                    if(!sysClient.chkStage(Util.getCharaID(), bean.categoryNo, 0))
                    {
                        //SPコイン
                        String str = String.Format(
                            "{0}\n\n消費SPコイン：{1}", "このステージはロックされています。\nコインを消費してステージを開放しますか？", bean.useSPCoin
                            );
                        Dictionary<String, object> obj = new Dictionary<string, object>(){
                            {"message",str },
                            {"bean", bean}
                        };
                        GeneralAlertView.show_alert2_Dictionary(obj).action_ok_click =
                        (Dictionary<string, object> obj2) =>
                        {
                            useSPCoin((MSTfreeBean)obj2["bean"]);
                        };
                        return;
                    }
                }


                // Reached when the stage is already opened, or after a failed check produced no
                // prompt.
                show_talkList(bean);

            }
        }
        else {
            List<MSTfreeBean> categoryBeans = new List<MSTfreeBean>();
            MSTfreeBean bean;

            if (showCategory == listShow.show_detail_talk)
            {
                FreeStageBean freeStageBean = (FreeStageBean)listArray[index];

                // For a talk line, the stage's MSTfreeBean is looked up again by category number.
                // The 1-based line number goes into questionNo, so the third row sets 3;
                // game_start uses it to fetch that line's voice.
                categoryBeans = freeClient.getData2(Util.getCharaID(), freeStageBean.categoryNo);

                appDelegate.questionNo = index + 1;

                bean = firstObject<MSTfreeBean>(categoryBeans);
            } else {
                bean = (MSTfreeBean)listArray[index];
            }


            


            appDelegate.freeBean = bean;
            // Any level reaching this branch other than show_detail_free is treated as talk mode.
            // PLAYINGMODE_TALK is what makes game_start look for the voice file.
            appDelegate.modeID = showCategory == listShow.show_detail_free ? Model.PLAYINGMODE_FREE : Model.PLAYINGMODE_TALK;
            GeneralAlertView.show_alert2("このステージをプレイしますか？").action_ok_click = (Dictionary<String, object> obj) => {
                game_start(alertTAG_PLAYING);
            };
        }

    }

    /// <summary>
    /// Reads the current balance and shows an alert if it is below the cost. Otherwise it writes
    /// the reduced balance, records the stage with insertAddStage and rebuilds the current
    /// character's list. A balance of 120 and a cost of 50 leave 70; an equal balance and cost pass
    /// and leave 0.
    /// </summary>
    private void useCoin(MSTfreeBean bean)
    {
        SystemClient client = new SystemClient();
        SystemBean systemBean = client.getAllData();

        Boolean chkCoin = false;

        if (systemBean.coin < bean.useCoin)
        {
            Debug.Log("コイン不足");
            chkCoin = true;

        }

        if (chkCoin)
        {
            GeneralAlertView.show_alert("コインが足りません");
            return;
        }

        client.updateCoin(systemBean.coin - bean.useCoin);

        sysClient.insertAddStage(bean.categoryNo);
        show_ModeSelect(Util.getCharaID());

    }

    /// <summary>
    /// Same flow as useCoin, but against the spcoin balance and the useSPCoin cost, written through
    /// updateSpCoin.
    /// </summary>
    private void useSPCoin(MSTfreeBean bean)
    {
        SystemClient client = new SystemClient();
        SystemBean systemBean = client.getAllData();

        Boolean chkCoin = false;

        if (systemBean.spcoin < bean.useSPCoin)
        {
            Debug.Log("コイン不足");
            chkCoin = true;

        }

        if (chkCoin)
        {
            GeneralAlertView.show_alert("コインが足りません");
            return;
        }

        client.updateSpCoin(systemBean.spcoin - bean.useSPCoin);

        sysClient.insertAddStage(bean.categoryNo);
        show_ModeSelect(Util.getCharaID());

    }

    /// <summary>
    /// Switches to a second-level list. Category 1 becomes the free-mode groups
    /// (show_detail_freesel) and 3 is score attack. Any other value is treated as a character ID
    /// for the talk challenge list; both of these last two use show_detail1. The same value is
    /// passed to freeClient.getData to load the rows.
    /// </summary>
    private void show_ModeSelect(int category) {
        showCategory = listShow.show_detail1;

        string title, help;

        if (category == 1) {
            showCategory = listShow.show_detail_freesel;
            title = "フリーモード";
            help = "ランダムに出題される問題に挑戦していきます。見事ステージをクリアするとコインを獲得できます。";
			baseHiddenGameCenterButton();
        } else if (category == 3) {
            title = "スコアアタック";
            help = "スコアアタックモードではクリアスコアを世界中のプレイヤーと競うことができます。めざせ世界１位！";
            baseGameCenterButton();
        } else {
            title = "トークチャレンジ";
            help = "トークチャレンジモードをクリアするとトークモードで彼女がしゃべるボイスが増えていきます。全てクリアしてボイスをコンプリートしよう。";
            baseHiddenGameCenterButton();
        }

        set_header(title);
        baseHelpButton(title, help);

        // Every level change repeats the same sequence: replace the rows, destroy the old cells,
        // reset the scroll position, rebuild, then animate in.
        listArray.Clear();

        foreach (object value in freeClient.getData(category))
        {
            listArray.Add(value);
        }

        // Unity defers Destroy until the end of the frame, so destroying children while
        // enumerating them does not disturb the loop. Until then the new cells sit alongside the
        // old ones.
        IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Transform child = (Transform)enumerator.Current;
                Destroy(child.gameObject);
            }
        }
        finally
        {
        }


        // Resets the scroll view before the new cells are added, then animates them in with
        // move_start(100).
        scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
        set_tableview();
        baseHiddenButton();
        scroll_view.GetComponent<ScrollViewAppear>().move_start(100);
    }

    /// <summary>
    /// Opens the stages of one free-mode group. Rows come from freeClient.getData2 with 2 and the
    /// group's categoryNo, and the level becomes show_detail_free.
    /// </summary>
    private void show_freeStage(MSTfreeBean bean)
    {
        showCategory = listShow.show_detail_free;

        set_header(bean.name);

        listArray.Clear();

        foreach (object value in freeClient.getData2(2, bean.categoryNo))
        {
            listArray.Add(value);
        }

        IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Transform child = (Transform)enumerator.Current;
                Destroy(child.gameObject);
            }
        }
        finally
        {
        }


        scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
        set_tableview();
        baseHiddenButton();
        scroll_view.GetComponent<ScrollViewAppear>().move_start(100);


    }

    /// <summary>
    /// Lists the talk lines of a talk stage from the character's resource database. The rows are
    /// FreeStageBean, which set_tableview and didSelectRowAtIndexPath cast accordingly under
    /// show_detail_talk.
    /// </summary>
    private void show_talkList(MSTfreeBean bean) {
        showCategory = listShow.show_detail_talk;

        set_header(bean.name);

        listArray.Clear();


        FreeStageClient client = new FreeStageClient(Util.getCharaResourceDB());

        foreach (object value in client.getTalkListData(bean))
        {
            listArray.Add(value);
        }

        IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Transform child = (Transform)enumerator.Current;
                Destroy(child.gameObject);
            }
        }
        finally
        {
        }

        scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
        set_tableview();
        baseHiddenButton();
        scroll_view.GetComponent<ScrollViewAppear>().move_start(100);
    }
    /// <summary>
    /// Steps back one level. From the top level it goes to HomeScene; from the second level it
    /// returns to the mode list. A talk line list returns to the current character's list, and a
    /// free group's stages return to the free-mode groups. play_games is hidden on every back step,
    /// so it stays visible only while score attack is open.
    /// </summary>
    public void baseBackButtonDidClicked()
    {
        Util.closeSE();
        play_games.SetActive(false);

        if (showCategory == listShow.show_nomal)
        {
            appDelegate.LoadLevel2("HomeScene");

        }
        else if (showCategory == listShow.show_detail1 || showCategory == listShow.show_detail_freesel)
        {
            set_header("ゲームモード");
            baseHelpButton("ゲームモード", "いつでも何度でもタイピングを練習することができます。クリアすればストーリーを解放できるコインをゲットできます。\n各ステージをクリアすると新たなステージも解放し、さらにストーリーモードを１度クリアしたら新しいゲームモードも追加されます。");

            showCategory = listShow.show_nomal;

            listArray.Clear();

            foreach (object value in freeClient.getData(0))
            {
                listArray.Add(value);
            }

            IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Transform child = (Transform)enumerator.Current;
                    Destroy(child.gameObject);
                }
            }
            finally
            {
            }


            scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
            set_tableview();
            baseHiddenButton();
            scroll_view.GetComponent<ScrollViewAppear>().move_start(100);

        }
        else if (showCategory == listShow.show_detail_talk)
        {
            set_header("トークチャレンジ");
            baseHelpButton("トークチャレンジ", "トークチャレンジモードをクリアするとトークモードで彼女がしゃべるボイスが増えていきます。全てクリアしてボイスをコンプリートしよう。");

            showCategory = listShow.show_detail1;

            listArray.Clear();

            // Reloads with Util.getCharaID(), the same argument show_ModeSelect received when the
            // character's list was first opened from the top level.
            foreach (object value in freeClient.getData(Util.getCharaID()))
            {
                listArray.Add(value);
            }

            IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Transform child = (Transform)enumerator.Current;
                    Destroy(child.gameObject);
                }
            }
            finally
            {
            }

            scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
            set_tableview();
            baseHiddenButton();
            scroll_view.GetComponent<ScrollViewAppear>().move_start(100);

        }
        else if (showCategory == listShow.show_detail_free)
        {
            set_header("フリーモード");
            baseHelpButton("フリーモード", "ランダムに出題される問題に挑戦していきます。見事ステージをクリアするとコインを獲得できます。");

            showCategory = listShow.show_detail_freesel;

            listArray.Clear();

            foreach(object value in freeClient.getData(1))
            {
                listArray.Add(value);
            }

            IEnumerator enumerator = scroll_contents.transform.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Transform child = (Transform)enumerator.Current;
                    Destroy(child.gameObject);
                }
            }
            finally
            {
            }


            scroll_view.GetComponent<ScrollViewAppear>().set_init_pos();
            set_tableview();
            baseHiddenButton();
            scroll_view.GetComponent<ScrollViewAppear>().move_start(100);
        }

    }

	private void baseHiddenGameCenterButton(){}

	private void baseGameCenterButton(){}

    /// <summary>
    /// Deactivates the help button and title, sets the label text, then reactivates both. The
    /// header text is also passed to appDelegate.LogScreen as the screen name.
    /// </summary>
    private void set_header(String name) {
        help_button.SetActive(false);
        header_title.SetActive(false);
        headerLabel.GetComponent<Text>().text = name;
        header_title.SetActive(true);
        help_button.SetActive(true);
        appDelegate.LogScreen(name);
    }

    /// <summary>
    /// Only stores the text; show_help displays it when asked.
    /// </summary>
    private void baseHelpButton(String title, String message) {
        help_title = title;
        help_message = message;

    }

    private void baseHiddenButton()
    {

    }

    private void baseShowAnimation()
    {

    }

	//ゲームスタート
	private void game_start(int tag){

		// Only alertTAG_PLAYING starts a game. In talk mode the line's voice file must exist under
		// TALKVOICEDIR and the character path. If it is missing, it is downloaded first and the
		// scene loads from the download view's action instead of below.
		if (tag == FreeModeViewController.alertTAG_PLAYING) {

			Util.stopBGM();

			if(appDelegate.modeID == Model.PLAYINGMODE_TALK) {

				FreeStageClient client = new FreeStageClient(Util.getCharaResourceDB());

				// Finds the line using the stage bean's tbName and the questionNo stored at
				// selection.
				List<FreeStageBean> beanArray = client.getTalkData(appDelegate.freeBean.tbName, appDelegate.questionNo);

				FreeStageBean bean = firstObject<FreeStageBean>(beanArray);

                String dir = string.Format("{0}/{1}", Model.TALKVOICEDIR, Util.getCharaPath());

                // For example, a voicePath of v01 becomes dir/v01.mp3, the path checked just
                // below.
                String path = string.Format("{0}/{1}.mp3", dir, bean.voicePath);

                if (!File.Exists(path))
                {

                    // The download host depends on Model.DEBUG_FLG. The remote path mirrors the
                    // local layout under talk_download/ and the character path.
                    String baseUrl = Model.DEBUG_FLG ? "http://dev.voicehost.example/app/" : "https://app.voicehost.example/app/";

                    String url = String.Format("{0}{1}{2}/{3}.mp3", baseUrl, "talk_download/", Util.getCharaPath(), bean.voicePath);

                    var view = DownloadView.initWithUrl(url, dir, Model.DLTYPE_FILE);
                    // Without network an alert is shown and nothing loads; the created view is
                    // never shown.
                    if (!Util.canReachability())
                    {
                        Util.showAlert("通信エラー", "ネットワークに接続できませんでした。");
                        return;
                    }
                    view.action = () => {
                        appDelegate.remove_admob();
                        appDelegate.LoadLevel2("FreePlayScene");
                    };
                    view.show();
                    return;
                }
				

			}

            // Non-talk modes, and talk mode with the voice file already present, load the play
            // scene directly.
            appDelegate.remove_admob();

            appDelegate.LoadLevel2("FreePlayScene");

		}
	
	}

    public void DownloadViewDelegate_finish()
    {

    }



    public void DownloadViewDelegate_buttonClicked()
    {

    }

	/// <summary>
	/// Shows the title and message last stored by baseHelpButton.
	/// </summary>
	public void show_help(){
		Dictionary<String, String> Dic = new Dictionary<String, String>  {
			{"title",help_title},
			{"message",help_message}
		};

		GeneralAlertView.show_Helpalert (Dic);

	}

    /// <summary>
    /// Opens the leaderboard through appDelegate and shows an alert only when the callback reports
    /// failure.
    /// </summary>
    public void setup_playgames() {
        appDelegate.show_leaderboard((bool success) => {
            if (!success)
            {
                Util.showAlert("お知らせ", "Google Play Gamesへの接続を拒否されました。");

            }
        });
    }
}

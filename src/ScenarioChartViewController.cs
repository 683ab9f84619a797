/*
 * Builds a scrollable stage chart: on Awake it finds AppDelegate, loads chart rows from
 * MSTstageClient, sizes the scroll content from the grid extent, then for each stage draws
 * connector lines (setPoint) and a FrowButton (createView). A stage's x picks one of four columns
 * and its y a row, laid out downward as negative local y under scroll_contents. getFlg picks the
 * button's look: 0 and 1 show placeholder sprites with no click action, any other value shows the
 * stage image and an alert with name and description. The back button returns to StageSelectScene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScenarioChartViewController : MyMonoBehaviour
{


    [SerializeField]
    GameObject scroll_view;

    [SerializeField]
    GameObject scroll_contents;

    [SerializeField]
    GameObject header_label;

    [SerializeField]
    GameObject img_bg;

    /// <summary>
    /// Filled once in viewDidLoad; its order is the order buttons and lines are added to the
    /// content.
    /// </summary>
    List<MSTstageBean> stageAry;

    AppDelegate appDelegate;

 
    /// <summary>
    /// The chart is built in Awake, before Start; if no object named "AppDelegate" exists, Find
    /// returns null and GetComponent throws.
    /// </summary>
    void Awake()
    {
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        this.viewDidLoad();
    }

    void Start()
    {

    }

    private void viewDidLoad()
    {
        MSTstageClient stageClient = new MSTstageClient(Util.getCharaResourceDB());

        stageAry = stageClient.getStageChartData();
       
        int maxLineX = stageClient.getMaxLineX();
        int maxLineY = stageClient.getMaxLineY();
        // Each grid cell counts as 200 units; for example maxLineX 4 and maxLineY 10 give content
        // of 800 by 2000.
        scroll_contents.GetComponent<RectTransform>().sizeDelta = new Vector2(200 * maxLineX, 200*maxLineY);

        for (int i = 0; i < stageAry.Count; i++)
        {
            // Lines are added before the button of the same stage, so the later UI sibling, the
            // button, draws over the ends of its lines.
            setPoint(stageAry[i]);
            createView(stageAry[i]);
        }
    }

    /// <summary>
    /// Column origins are 50, 230, 410 and 590: each box is 140 wide with a 40 gap, so 50 + 140 +
    /// 40 = 230 and so on; any other x falls back to 50. Row y sits at -(180 * y), e.g. y 2 gives
    /// -360.
    /// </summary>
    private void createView(MSTstageBean bean)
    {
        int pointWidth = 140;
        int margin = 50;

        int line1 = margin + pointWidth + 40;
        int line2 = pointWidth + line1 + 40;
        int line3 = pointWidth + line2 + 40;

        int xpoint = 0;
        int ypoint = (pointWidth + 40) * bean.y;
      
        switch (bean.x)
        {
            case 1:
                xpoint = margin;
                break;
            case 2:
                xpoint = line1;
                break;
            case 3:
                xpoint = line2;
                break;
            case 4:
                xpoint = line3;
                break;
            default:
                xpoint = margin;
                break;

        }
        
        GameObject buttonObj = Resources.Load("Prefabs/FrowButton") as GameObject;
        GameObject _frowbutton = Instantiate(buttonObj);
        FrowButton frowbutton = _frowbutton.GetComponent<FrowButton>();
        // Position is set before SetParent with worldPositionStays false, so these values end up
        // as the local position under scroll_contents.
        _frowbutton.transform.localPosition = new Vector3(xpoint, -ypoint, -1);
        frowbutton.stageID = bean.stageID;
        frowbutton.name = bean.name;
        frowbutton.descript = bean.descript;
        _frowbutton.transform.SetParent(scroll_contents.transform, false);
        // Frame and action start cleared; only the stage equal to bean.nowstage gets the red frame
        // back.
        frowbutton.red_frame.SetActive(false);
        frowbutton.action = null;
        if (bean.stageID == bean.nowstage)
        {
            frowbutton.red_frame.SetActive(true);
        }


        if (bean.getFlg == 0)
        {
            frowbutton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/common/none_chart");
        }
        else if (bean.getFlg == 1)
        {
            frowbutton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/stage_select/none/" + bean.imgPath + "_none");
        }
        else
        {
            frowbutton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/stage_select/" + bean.imgPath);
            // The handler reads name and description from the FrowButton on the clicked object
            // passed as sender, not from bean.
            frowbutton.action = (sender) =>
            {
                FrowButton frowbutton_ = ((GameObject)sender).GetComponent<FrowButton>();
                string alertMessage = string.Format("{0}\n\n{1}", frowbutton_.name, frowbutton_.descript);
                GeneralAlertView.show_alert(alertMessage);
            };
        }


    }



    /// <summary>
    /// Uses the same column origins as createView. A vertical 4 by 128 line is placed at the box's
    /// centre x, e.g. 50 + 70 = 120 for column 1, when con1X equals x. Horizontal 4-high lines
    /// start at the box's right edge and reach the left edge of the con1X or con2X column; a con
    /// value of 0 draws none. An x outside 1 to 4 leaves all positions at 0.
    /// </summary>
    void setPoint(MSTstageBean bean)
    {
       
        int pointWidth = 140;
        int margin = 50;

        int line1 = margin + pointWidth +40;
        int line2 = pointWidth + line1 + 40;
        int line3 = pointWidth + line2 + 40;

        int mainXpoint = 0;
        int point1 = 0;
        int point2 = 0;

        
        // ypoint lies 140 below the row top, the box height; ypoint2 lies 70 below it, the box's
        // middle, where horizontal lines start.
        int ypoint = (pointWidth + 40) * bean.y + pointWidth;
        int ypoint2 = (pointWidth + 40) * bean.y + pointWidth/2;

        switch (bean.x)
        {
            case 1:
                mainXpoint = margin + (pointWidth / 2);
                point1 = margin;
                point2 = margin + pointWidth;
                break;
            case 2:
                mainXpoint = line1 + (pointWidth / 2);
                point1 = line1;
                point2 = line1 + pointWidth;
                break;
            case 3:
                mainXpoint = line2 + (pointWidth / 2);
                point1 = line2;
                point2 = line2 + pointWidth;
                break;
            case 4:
                mainXpoint = line3 + (pointWidth / 2);
                point1 = line3;
                point2 = line3 + pointWidth;
                break;
            default:
                break;
        }


        int con1point = 0;
        int con1ypoint = (pointWidth + 20) * bean.con1Y;
        int con1point2 = 0;
        switch (bean.con1X)
        {
            case 1:
                con1point = margin + (pointWidth / 2);
                con1point2 = margin;
                break;
            case 2:
                con1point = line1 + (pointWidth / 2);
                con1point2 = line1;
                break;
            case 3:
                con1point = line2 + (pointWidth / 2);
                con1point2 = line2;
                break;
            case 4:
                con1point = line3 + (pointWidth / 2);
                con1point2 = line3;
                break;
            default:
                break;
        }

        int con2point = 0;
        int con2point2 = 0;
        switch (bean.con2X)
        {
            case 1:
                con2point = margin + (pointWidth / 2);
                con2point2 = margin;
                break;
            case 2:
                con2point = line1 + (pointWidth / 2);
                con2point2 = line1;
                break;
            case 3:
                con2point = line2 + (pointWidth / 2);
                con2point2 = line2;
                break;
            case 4:
                con2point = line3 + (pointWidth / 2);
                con2point2 = line3;
                break;
            default:
                break;
        }

        //タテ線
        if (bean.x == bean.con1X) {
            GameObject prefabObj = Resources.Load("Prefabs/DrawLine") as GameObject;
            GameObject _line = Instantiate(prefabObj);
            _line.transform.SetParent(scroll_contents.transform, false);
            _line.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/common/tate_128");
            // With preserveAspect off the sprite stretches to exactly the sizeDelta set below.
            _line.GetComponent<Image>().preserveAspect = false;
            _line.transform.localPosition = new Vector3(mainXpoint, -ypoint, -1);
            _line.GetComponent<RectTransform>().sizeDelta = new Vector2(4, 128);
        }
        //con1ポイントの線
        if (bean.x != bean.con1X && bean.con1X != 0)
        {
            GameObject prefabObj = Resources.Load("Prefabs/DrawLine") as GameObject;
            GameObject _line = Instantiate(prefabObj);
            _line.transform.SetParent(scroll_contents.transform, false);
            _line.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/common/yoko_128");
            _line.transform.localPosition = new Vector3(point2, -ypoint2, -1);
            _line.GetComponent<Image>().preserveAspect = false;
            // Example: x 1 with con1X 3 starts at 50 + 140 = 190 and spans 410 - 190 = 220 units.
            _line.GetComponent<RectTransform>().sizeDelta = new Vector2(con1point2 - point2, 4);
        }

        //cont2ポイントの線
        if (bean.x != bean.con2X && bean.con2X != 0)
        {
            GameObject prefabObj = Resources.Load("Prefabs/DrawLine") as GameObject;
            GameObject _line = Instantiate(prefabObj);
            _line.transform.SetParent(scroll_contents.transform, false);
            _line.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/common/yoko_128");
            // Both horizontal lines share the same start point and differ only in width.
            _line.transform.localPosition = new Vector3(point2, -ypoint2, -1);
            _line.GetComponent<Image>().preserveAspect = false;
            _line.GetComponent<RectTransform>().sizeDelta = new Vector2(con2point2 - point2, 4);
        }

        Debug.Log("bean.x:" + bean.x + "   bean.con2X:" + bean.con2X + "   bean.con1X:" + bean.con1X);
    }

    public void baseBackButtonDidClicked()
    {
        // Util.closeSE runs before AppDelegate.LoadLevel2 switches to StageSelectScene.
        Util.closeSE();
        appDelegate.LoadLevel2("StageSelectScene");
    }



}

/*
 * Runs one typing round on a Unity screen: a question of up to three parts, each shown as text
 * with a kana reading that the player must type before a countdown bar empties. Awake and Start
 * drive viewDidLoad, viewWillAppear and viewDidAppear, and subclasses supply the virtual hooks
 * such as notification_start, typingMiss, continue_wait and the FinishViewDelegate callbacks. A
 * question is copied into baseBean by chgFreeBeanCoding or chgStageBeanCoding. typingStart then
 * splits the reading into questionArray and starts a 10 ms UniRx timer, and each keyboard change
 * flows through editingChanged, showText and chkText, which moves txtnumber forward on matches. A
 * finished part is graded by its remaining time and updates score, scoreDic and the rank bar; a
 * timeout goes through typing_miss, which can end the game through gameover or timeGameOver and
 * the FinishViewController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class BasePlayController : MyMonoBehaviour
{
    [SerializeField]
    GameObject view_status;                         // ステータス表示用ビュー
    [SerializeField]
    protected GameObject label_score;                   // スコア表示用ラベル
    [SerializeField]
    protected GameObject label_talkCount;               // 残りタイプ数表示用ラベル
    [SerializeField]
    GameObject img_missCount;                       // ミス残り表示用イメージ

    [SerializeField]
    protected GameObject view_input;                    // タイピング表示用ビュー
    [SerializeField]
    GameObject label_question;                      // 問題文表示用ラベル
	[SerializeField]
	GameObject label_question_kana;					// 問題文表示用(かな用)ラベル
    [SerializeField]
    GameObject label_input;                         // 入力文表示用ラベル

    [SerializeField]
    GameObject view_rank;                           // タイピングランク表示用ビュー
    [SerializeField]
    GameObject img_rankC;                           // ランクC用イメージ
    [SerializeField]
    GameObject img_rankB;                           // ランクB用イメージ
    [SerializeField]
    GameObject img_rankA;                           // ランクA用イメージ
    [SerializeField]
    GameObject img_rankS;                           // ランクS用イメージ

    [SerializeField]
    GameObject progress_lankView;                   // ランク進度表示用ビュー
    [SerializeField]
    GameObject progress_view;                       // プログレスバー表示用ビュー
    [SerializeField]
    protected GameObject img_bg;                        // 背景表示用イメージ
    [SerializeField]
    protected GameObject img_dummy;                     // 背景用ダミーイメージ
    [SerializeField]
    protected GameObject img_chara;                     // キャラクタ表示用イメージ
    [SerializeField]
    protected GameObject img_face;                      // 表情表示用イメージ
    [SerializeField]
    protected GameObject view_textArea;
    [SerializeField]
    protected GameObject msgLabel;
    [SerializeField]
    protected GameObject view_name;
    [SerializeField]
    protected GameObject label_name;
    [SerializeField]
    protected GameObject img_wait;
    [SerializeField]
    protected GameObject img_effect;
    [SerializeField]
    protected GameObject finish_view;               // ゲーム終了時のビュー
    [SerializeField]
    protected GameObject pauseButton;                   // ポーズボタン
    [SerializeField]
    GameObject effect_red_image;

    [SerializeField]
    GameObject keyboard_controller;
    /**
     * 
     * 
     *                      定数
     * 
     * 
     * */
    // タイピング時のジャッジメントタイプ
    enum judgment {
        judgment_miss,                                  // ミス
        judgment_bad,                                   // バッド
        judgment_good,                                  // グッド
        judgment_perfect                                // パーフェクト
    }

    // ランク 0:rankC 1:rankB 2:rankA 3:rankS
    protected enum rankFlg {
        /// <summary>
        /// setRankProgress picks these by score over maxScore: below 0.6 is rank_c, 0.6 up to 0.8
        /// is rank_b, 0.8 up to 1 is rank_a, and 1 or more is rank_s.
        /// </summary>
        rank_c,
        rank_b,
        rank_a,
        rank_s
    }

    /**
                     judgmentImageを表示するときに
                     引数を文字列型にするために
                     Dictionaryを用意する
    **/
    Dictionary<judgment, string> enumValueString = new Dictionary<judgment, string> {
        { judgment.judgment_miss, "miss" },
        { judgment.judgment_bad, "bad" },
        { judgment.judgment_good, "good" },
        { judgment.judgment_perfect, "perfect" }
    };
    /// <summary>
    /// Holds the display texts value1 to value3 and the typed readings sub1 to sub3 of the current
    /// question. It is replaced by chgFreeBeanCoding or chgStageBeanCoding and read by typingStart
    /// and chkText, so one of those two must run before typingStart.
    /// </summary>
    BasePlayBean baseBean;
    int modeID;             // モードID
    /// <summary>
    /// Set to 1, 2 or 3 in typingStart; nowNo then runs from 1 up to this value as each part is
    /// finished.
    /// </summary>
    int multiText;          // 問題数
    int nowNo;              // 現在の問題番号
    int maxMissCount;       // ミス最大数
    /// <summary>
    /// Subscription made by startTimer; stopTypingTimer disposes it and sets it back to null.
    /// </summary>
    IDisposable typing_timer;   // タイピング制限時間用タイマー
    float playTime;             // 制限時間
    /// <summary>
    /// Counts down in hundredths of playTime, one step per timer tick: a playTime of 3 starts this
    /// at 300.
    /// </summary>
    float time;                 // 制限時間計測用

    /// <summary>
    /// Starting tick count of the current part, kept so chkText can grade by the fraction of time
    /// left.
    /// </summary>
    float sv_DefTime;
    protected List<StageBean> allTextArray;       // タイピング用の問題文
    /// <summary>
    /// One entry per character of the reading being typed; txtnumber is the index of the next
    /// character the player must match.
    /// </summary>
    List<string> questionArray = new List<string>();   // 問題文 文字列分け
    List<string> inputArray = new List<string>();      // 入力情報
    /// <summary>
    /// Text already matched in the current part; showText puts it in front of the pending input,
    /// and setTyping_label and resignFirstResponder reset it.
    /// </summary>
    string okText;              // 削除ボタンで消していいテキスト
    int txtnumber = 0;

    /**
     * 
     * 
     *                      変数
     * 
     * 
     * */
    protected MSTtypingTimeClient typingTimeClient;
    protected MSTtypingTimeBean typingTimeBean;
    protected SystemClient systemClient;
    protected SystemBean systemBean;
    protected List<FreeStageBean> quizArray;
    /// <summary>
    /// Count of each judgment, keyed by the strings in enumValueString; typing_miss decrements
    /// entries to take back grades of parts that are discarded.
    /// </summary>
    protected Dictionary<string, int> scoreDic; // スコア用辞書

    /// <summary>
    /// "1" and "2" hold the judgment strings of parts 1 and 2 for typing_miss to undo; "miss"
    /// becomes "ON" after any miss and cuts good and perfect bonuses to 30 until clearTyping resets
    /// the dictionary.
    /// </summary>
    Dictionary<string, string> beforeDic;       // サウンド制御用の辞書

    protected rankFlg rank; // ランク              

    protected int score;            // 点数         NY
    protected int miss_count;       // ミス残り     NY
    protected int maxScore;
    protected int talk_count;       // 残りタイプ数  NY
    protected int quizNo;           // 問題番号      NY
    protected bool retryFlg;        // リトライフラグ NY
    protected bool missFlg;         // ミスしたかどうか NY
    protected bool typingFlg;       // タイピング中かどうか NY
    protected bool endFlg;          // ゲーム終了フラグ NY


    /// <summary>
    /// Full widths of the two bars, captured in viewDidLoad before their widths are set to zero;
    /// later widths are these scaled by a ratio.
    /// </summary>
    Vector2 progress_view_size;
    Vector2 progress_lank_size;

    protected AppDelegate appDelegate = null;

    private float m_scale_per = 1.0f;

    /// <summary>
    /// Scales the background, dummy and character images by appDelegate.m_scale_per on x and y
    /// while keeping each z, then runs viewDidLoad so its overrides finish before Start calls
    /// viewWillAppear.
    /// </summary>
    protected void Awake()
    {
        // A GameObject named "AppDelegate" with an AppDelegate component must be in the scene;
        // otherwise reading m_scale_per on the next line throws.
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        img_bg.transform.localScale = new Vector3(appDelegate.m_scale_per, appDelegate.m_scale_per, img_bg.transform.localScale.z);
        img_dummy.transform.localScale = new Vector3(appDelegate.m_scale_per, appDelegate.m_scale_per, img_dummy.transform.localScale.z);
        img_chara.transform.localScale = new Vector3(appDelegate.m_scale_per, appDelegate.m_scale_per, img_chara.transform.localScale.z);

        viewDidLoad();
    }

    protected void Start()
    {
        viewWillAppear();
        viewDidAppear();
    }

    protected virtual void viewDidLoad()
    {
        typingFlg = false;                                                                              // タイピングフラグを初期化 NY
        retryFlg = false;                                                                               // リトライフラグを初期化 NY
        // 連続タイプの画面大きさを保存 NY
        progress_view_size = progress_view.GetComponent<RectTransform>().sizeDelta;
        progress_lank_size = progress_lankView.GetComponent<RectTransform>().sizeDelta;
        // キャラ表示場所を初期化 NY
        img_chara.GetComponent<CanvasGroup>().alpha = 0;

        appDelegate.LogScreen("プレイ画面");
        // スコアを初期化 NY
        label_score.GetComponent<Text>().text = "" + score;
        // ランクプログレスバーを初期化 NY
        progress_lankView.GetComponent<RectTransform>().sizeDelta = new Vector2(0, progress_lankView.GetComponent<RectTransform>().sizeDelta.y);
        progress_lankView.GetComponent<Image>().color = new Color(0.0f, 0.69f, 0.95f, 1.0f);
        // ランク閾値を位置を計算 NY
        float img_width = img_rankC.GetComponent<RectTransform>().sizeDelta.x;
        float y = img_rankC.transform.localPosition.y;
        // progress_lank_size.x cancels out, so these come to 256, 384, 512 and 640, which are 0.4,
        // 0.6, 0.8 and 1.0 of 640; each marker is then shifted left by img_rankC's width.
        float rank_c = (((progress_lank_size.x/10)*4) *640) /(progress_lank_size.x) ;
        float rank_b = (((progress_lank_size.x/10)*6) *640) /(progress_lank_size.x) ;
        float rank_a = (((progress_lank_size.x/10)*8) *640) /(progress_lank_size.x) ;
        float rank_s = (((progress_lank_size.x/10)*10) *640) /(progress_lank_size.x) ;
        // ランク点数に応じてランク閾値を移動 NY
        img_rankC.transform.localPosition = new Vector3(rank_c-img_width, y);
        img_rankB.transform.localPosition = new Vector3(rank_b-img_width, y);
        img_rankA.transform.localPosition = new Vector3(rank_a-img_width, y);
        img_rankS.transform.localPosition = new Vector3(rank_s-img_width, y);

        // 点数表示場所を初期化 NY
        scoreDic = new Dictionary<string, int> { { "perfect", 0 }, { "good", 0 }, { "bad", 0 }, { "miss", 0 } };

        // サウンド管理用フラグ NY
        beforeDic = new Dictionary<string, string> { { "1", "nil" }, { "2", "nil" }, { "miss", "nil" } };

        // キーボードの入力遷移を設定 NY
        keyboard_controller.GetComponent<KeyboadController>().set_editingChanged(editingChanged);

        // タイピング表示初期化画面を初期化 NY
        view_input.SetActive(false);
        okText = "";
        label_input.GetComponent<Text>().text = "";
        inputArray.Clear();

        // プログレスバーを初期化 NY
        progress_view.GetComponent<RectTransform>().sizeDelta = new Vector2(0, progress_view.GetComponent<RectTransform>().sizeDelta.y);
        progress_view.GetComponent<Image>().color = new Color(0.92f, 0.74f, 0.16f, 1.0f);
    }

    /// <summary>
    /// Captures miss_count as maxMissCount, so miss_count must already hold the starting allowance
    /// here; FinishViewDelegate_Coin later restores miss_count to this value.
    /// </summary>
    protected virtual void viewWillAppear()
    {
        // ゲーム終了フラグを初期化 NY
        endFlg = false;
        // ミス最大数を反映
        maxMissCount = miss_count;
        // ミス残X数を初期化 NY
        setMissImage(miss_count);
    }

    protected virtual void viewDidAppear()
    {

    }

    /// <summary>
    /// Polls each frame: after the callback given to voicePlay sets is_audio_playing, this waits
    /// until appDelegate reports no voice playing, clears the flag and calls audio_completion once.
    /// </summary>
    void Update()
    {
        if( is_audio_playing && !appDelegate.is_voice_play() )
        {
            is_audio_playing = false;
            audio_completion();
        }
    }

    protected virtual void notification_start() { }

    protected virtual void typingMiss() { }

    public virtual void notification_retry(int notification) { }

    protected virtual void continue_wait() { }

    protected void setTalk_count()
    {
        label_talkCount.GetComponent<Text>().text = "" + talk_count;
    }

    /// <summary>
    /// Both converters copy the three display and reading pairs into a fresh baseBean, so
    /// typingStart reads the same fields whatever the source bean type.
    /// </summary>
    protected void chgFreeBeanCoding(FreeStageBean freebean)
    {

        baseBean = new BasePlayBean();

        baseBean.value1 = freebean.value1;
        baseBean.value2 = freebean.value2;
        baseBean.value3 = freebean.value3;

        baseBean.sub1 = freebean.sub1;
        baseBean.sub2 = freebean.sub2;
        baseBean.sub3 = freebean.sub3;
    }

    protected void chgStageBeanCoding(StageBean stagebean)
    {

        baseBean = new BasePlayBean();

        baseBean.value1 = stagebean.value1;
        baseBean.value2 = stagebean.value2;
        baseBean.value3 = stagebean.value3;

        baseBean.sub1 = stagebean.sub1;
        baseBean.sub2 = stagebean.sub2;
        baseBean.sub3 = stagebean.sub3;
    }

    /*
     *   プレイのモード種を設定
     *   1:種目選択画面下のタイピング
     *   2:ストーリー画面下のタイピング
     *   3:タイムアタック
     *   4:眉毛貯金
     */ 
    protected void setPlayingMode(int mode)
    {
        // Compared against modeId values in typing_miss and gameover to choose the stage path,
        // time attack ending and the game-over panel.
        modeID = mode;
    }

    protected void setHiddenStatusView()
    {
        view_status.SetActive(false);
    }

    protected void setTextArea()
    {
        view_name.SetActive(true);
        view_textArea.SetActive(true);
        label_name.GetComponent<Text>().text = "";
    }

    protected void setPauseButton()
    {
        pauseButton.SetActive(true);
    }

    public virtual void basePauseButtonDidClicked()
    {

    }

    protected void hiddenPauseButton()
    {
        pauseButton.SetActive(false);
    }

    /// <summary>
    /// Loads a sprite named after the count, for example 3 gives
    /// "Images/typing/header/typing_hd_m3"; Resources.Load returns null for a missing sprite, which
    /// leaves the image blank.
    /// </summary>
    protected void setMissImage(int count)
    {
        string spriteName = "typing_hd_m" + count;
        img_missCount.GetComponent<Image>().sprite = Resources.Load("Images/typing/header/" + spriteName, typeof(Sprite)) as Sprite;                                          // ミス残り回数の画像を表示
    }

    protected void setRankProgress(int nowscore)
    {
        // Example: maxScore 600 and nowscore 450 give 0.75, so the bar is three quarters of its
        // saved width and rank becomes rank_b; a ratio above 1 makes the bar wider than its saved
        // size.
        float ratio = (float)nowscore / maxScore;
        Vector2 realView = progress_lankView.GetComponent<RectTransform>().sizeDelta;
        progress_lankView.GetComponent<RectTransform>().sizeDelta =
            new Vector2(progress_lank_size.x * ratio, realView.y);
        if (ratio >= 1d)
        {
            rank = rankFlg.rank_s;
        }
        else if (ratio >= 0.8 && ratio < 1d)
        {
            rank = rankFlg.rank_a;
        }
        else if (ratio >= 0.6 && ratio < 0.8)
        {
            rank = rankFlg.rank_b;
        }
        else
        {
            rank = rankFlg.rank_c;
        }
    }

    /*
     *   判定のイメージ表示
     *   judgmentID 判定ID
     */

    protected void show_judgmentImage(string judgmentID)
    {

        String imageName;
        // Only a miss plays a sound and sets the "miss" flag that lowers later bonuses; any id
        // that is not miss, bad or good shows the perfect image.
        if (judgmentID == "miss")
        {
            appDelegate.sePlay("se_miss");
            imageName = "typing_miss@2x";
            beforeDic["miss"] = "ON";
        }
        else if (judgmentID == "bad")
        {
            imageName = "typing_bad@2x";
        }
        else if (judgmentID == "good")
        {
            imageName = "typing_good@2x";
        }
        else
        {
            imageName = "typing_perfect@2x";
        }

        // Records the grade of part 1 or part 2 while that part is current, so typing_miss can
        // subtract it if a later part times out; part 3 and the last part of a two-part question
        // are not recorded.
        if (nowNo == 1 && multiText == 2)
        {
            beforeDic["1"] = judgmentID;
        }
        else if (nowNo == 1 && multiText == 3)
        {
            beforeDic["1"] = judgmentID;
        }
        else if (nowNo == 2 && multiText == 3)
        {
            beforeDic["2"] = judgmentID;
        }

        // judgmentID must be one of the four scoreDic keys, since the indexer throws for any other
        // string.
        var count = scoreDic[judgmentID];
        scoreDic[judgmentID] = count + 1;
        img_effect.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        img_effect.GetComponent<Image>().sprite = Resources.Load("Images/typing/lang/" + imageName, typeof(Sprite)) as Sprite;                                              // 判定画像を表示
        img_effect.SetActive(true);
        // First tween fades the image in over 0.3 s while moving it from 20 units below its start
        // up to the start.
        Vector2 pos = img_effect.transform.localPosition;
        LeanTween.value(this.gameObject, (float value) => {
            img_effect.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
            img_effect.transform.localPosition = new Vector3(pos.x,pos.y - (1.0f-value) * 20.0f);
        }, 0.0f, 1.0f, 0.3f).setEaseInOutQuart().setOnComplete(()=>{
                // Second tween fades it out over 0.2 s while it rises another 20 units, then hides
                // it and puts it back at the start position so the next judgment begins there.
                pos = img_effect.transform.localPosition;
                LeanTween.value(this.gameObject, (float value) => {
                    img_effect.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f - value);
                    img_effect.transform.localPosition = new Vector3(pos.x,pos.y - (1.0f-value) * 20.0f + 20.0f);
                }, 0.0f, 1.0f, 0.2f).setEaseOutQuart().setOnComplete(()=>{
                    img_effect.SetActive(false);
                    img_effect.transform.localPosition = pos;
                });
            });
    }

    /*
     *   制限時間の設定
     *   テキスト文字数に合わせて入力可能時間を設定
     */


    protected void setTypingTime(string txt)
    {
        // Picks the limit by reading length: 10 or more characters use time1, 7 to 9 use time2, 5
        // or 6 use time3, fewer use time4; for example an 8-character reading with time2 of 3
        // gives time and sv_DefTime of 300.
        int longMin = 10;
        int middleMin = 7;
        int shortMin = 5;

        if (txt.Length >= longMin)
        {
            playTime = typingTimeBean.time1;
        }
        else if (txt.Length >= middleMin && txt.Length < longMin)
        {
            playTime = typingTimeBean.time2;
        }
        else if (txt.Length >= shortMin && txt.Length < middleMin)
        {
            playTime = typingTimeBean.time3;
        }
        else
        {
            playTime = typingTimeBean.time4;
        }

        time = playTime * 100;

        sv_DefTime = time;

    }

    /*
     *   制限時間プログレスバーの初期化
     *   サイズを設定しタイマー起動
     */

    protected void startTimer()
    {
        // The bar width is time over playTime*100, so it starts full right after setTypingTime and
        // shrinks as ticks pass.
        progress_view.GetComponent<RectTransform>().sizeDelta =
            new Vector2(progress_view_size.x * (time / (playTime * 100)), progress_view_size.y);

        // Fires every 10 ms until this GameObject is destroyed or the subscription is disposed;
        // each tick takes one step off time.
        typing_timer = Observable.Timer(System.TimeSpan.FromMilliseconds(10))
                                        .RepeatUntilDestroy(this.gameObject)
                                       .Subscribe(_ =>
                                       {
                                           update_typingTimer();
                                       });
    }

    /// <summary>
    /// Disposes the running tick subscription and clears the field; a second call does nothing.
    /// </summary>
    protected void stopTypingTimer()
    {
        if (typing_timer != null)
        {
            typing_timer.Dispose();
            typing_timer = null;
        }
    }

    /*
     *   制限時間プログレスバー更新
     *   制限時間計測を0.01秒ごとにアップデートしプログレスバー更新
     */

    protected void update_typingTimer()
    {
        // The check is strictly below zero, so a limit of 300 is stepped down to -1 before the
        // tick that times out.
        if (time < 0.0f)
        {
            // 制限時間切れの場合
            stopTypingTimer();
            typing_miss();
        }
        else
        {
            time -= 1;
            progress_view.GetComponent<RectTransform>().sizeDelta =
                new Vector2(progress_view_size.x * (time / (playTime * 100)), progress_view_size.y);
        }
    }

    /// <summary>
    /// Shows the red overlay and shakes it diagonally by 10 units in five 0.05 s moves, about 0.25
    /// s in all, ending at its start position and hidden again.
    /// </summary>
    private void missAnimation()
    {
        effect_red_image.SetActive(true);

        Vector3 pos = effect_red_image.transform.localPosition;
        LeanTween.moveLocal(effect_red_image, new Vector3(pos.x - 10, pos.y - 10), 0.05f).setOnComplete(() =>
        {
            LeanTween.moveLocal(effect_red_image, new Vector3(pos.x + 10, pos.y + 10), 0.05f).setOnComplete(() =>
            {
                LeanTween.moveLocal(effect_red_image, new Vector3(pos.x - 10, pos.y - 10), 0.05f).setOnComplete(() =>
                {
                    LeanTween.moveLocal(effect_red_image, new Vector3(pos.x + 10, pos.y + 10), 0.05f).setOnComplete(() =>
                    {
                        LeanTween.moveLocal(effect_red_image, new Vector3(pos.x, pos.y), 0.05f).setOnComplete(() =>
                        {
                            effect_red_image.SetActive(false);
                        });
                    });
                });
            });
        });

    }

    /*
     *   タイプ制限時間が過ぎた場合
     *   ミス画像を表示させミス残り回数を減らし
     *   残り回数が0の場合はゲームオーバー
     */

    protected void typing_miss()
    {
        // Timeout path: costs one miss, shows the miss judgment, takes back earlier part grades,
        // subtracts 200 points, then either ends the game at zero misses left or hands control to
        // typingMiss or notification_start.
        missAnimation();
        // ミスフラグ,タイピングフラグ設定
        missFlg = true;
        typingFlg = false;
        // ミス残りをデクリメントしミス回数表示更新
        miss_count -= 1;

        setMissImage(miss_count);

        // ミスの判定表示
        show_judgmentImage(enumValueString[judgment.judgment_miss]);

        // 2つ以上ある場合はmissの時点で1つ引いた文を取ってくる
        if (multiText != 1 && nowNo != 1)
        {
            // On part 2 one finished part is given back to talk_count and its grade removed; on
            // part 3 both earlier parts are. Example: part 3 times out after parts graded good and
            // perfect, so talk_count rises by 2 and both counts drop by one.
            if (nowNo == 2)
            {
                talk_count += 1;
                String firstJudgment = beforeDic["1"];
                var firstCount = scoreDic[firstJudgment];
                scoreDic[firstJudgment] = firstCount - 1;
            }
            else
            {
                talk_count += 2;
                String firstJudgment = beforeDic["1"];
                var firstCount = scoreDic[firstJudgment];
                scoreDic[firstJudgment] = firstCount - 1;
                String secondJudgment = beforeDic["2"];
                var secondCount = scoreDic[secondJudgment];
                scoreDic[secondJudgment] = secondCount - 1;
            }

            // 残りタイプ回数に引かれた文字数を足して更新
            label_talkCount.GetComponent<Text>().text = "" + talk_count;
        }

        // The rank bar is updated from the score before it is raised to zero, so a negative value
        // reaches setRankProgress.
        score = score - 200;
        setRankProgress(score);
        if (score<0)
        {
            score = 0;
        }
        label_score.GetComponent<Text>().text = "" + score;
        // ミス残りが0ならゲームオーバー画像表示
        if (miss_count == 0)
        {
            // The timer, input view and keyboard are shut down before any ending screen, so no
            // further ticks or keystrokes reach the round.
            stopTypingTimer();
            view_input.SetActive(false);
            resignFirstResponder();

            // Time attack ends through the time-up screen and returns so gameover is not also
            // shown.
            if (modeID == (int)modeId.timeattack)
            {
                timeGameOver();
                return;
            }
            gameover();
        }
        else
        {
            view_input.SetActive(false);
            resignFirstResponder();
            // モードで場合分け
            if (modeID == (int)modeId.stage)
            {
                // Stage mode goes to the typingMiss hook; all other modes restart through
                // notification_start.
                typingMiss();
            }
            else
            {
                this.notification_start();
            }
        }
    }


    /*
     *   タイピングの表示場所に問題文と入力枠を追加
     */

    void setTyping_label(String question, String kana)
    {
        // Resets progress for a new part: txtnumber and okText go to zero and empty, both question
        // labels are replaced, and the input view fades in over 0.3 s while shrinking from 1.2 to
        // normal scale.
        txtnumber = 0;
        // 消せるテキストを初期化
        okText = "";
        // 問題文を設定
        label_question.GetComponent<Text>().text = question;
        label_question_kana.GetComponent<Text>().text = kana;
        // 入力文を初期化
        label_input.GetComponent<Text>().text = "";

        view_input.SetActive(true);
        view_input.GetComponent<CanvasGroup>().alpha = 0.0f;
        LeanTween.value(this.gameObject, (float value) => {
            view_input.GetComponent<CanvasGroup>().alpha = value;
            view_input.transform.localScale = new Vector3(1.2f - 0.2f * value, 1.2f - 0.2f * value, 1.0f);
        }, 0.0f, 1.0f, 0.3f).setEaseInQuart();
    }

    /*
     *   タイピングの挙動開始
     *   テキストの分類,制限時間の設定
     *   プログレスバーの初期化、ラベルの変更
     *   テキスト入力枠の追加
     */

    protected void typingStart()
    {
        // Starts part 1 of the question held in baseBean: marks typing as active, shows value1
        // with its reading sub1, builds questionArray from sub1, opens the keyboard and starts the
        // countdown.
        view_input.SetActive(true);
        typingFlg = true;
        nowNo = 1;

        // 問題数ごとに変更
        if (baseBean.value3.Length != 0)
        {
            // Chosen from the highest non-empty display text, so a non-empty value3 makes three
            // parts even if value2 is empty.
            multiText = 3;
        }
        else if (baseBean.value2.Length != 0)
        {
            multiText = 2;
        }
        else
        {
            multiText = 1;
        }

        setTyping_label(baseBean.value1, baseBean.sub1);
        // 1文字ずつ文章を分ける
        questionArray = splitCharacterEvery(1, baseBean.sub1);

        // setTypingTime must run before startTimer, because startTimer sizes the bar from time and
        // playTime.
        becomeFirstResponder();
        // タイピングの自動消滅時間調整処理 NY
        setTypingTime(baseBean.sub1);

        // タイピング制限時間バー設定 NY
        startTimer();

    }

    /*
     *   キーボードの入力が変更された際に呼ばれる
     *   @txt:Stringinput
     *   現在までの入力文字列をラベルにセットする
     */
    void showText(string txt)
    {
        // The label shows the matched text plus the pending piece, and the same pending piece is
        // checked; after a match chkText calls showText with an empty string, which ends the chain
        // because empty text never matches.
        label_input.GetComponent<Text>().text = okText + inputSubText(txt);
        chkText(inputSubText(txt));
    }

    /*
     *   文字列の後ろからlen文字数を取ってくる
     */
    public static string Right(string str, int len)
    {

        // Returns the last len characters: Right("abcdef", 2) gives "ef", a string no longer than
        // len comes back whole, and null gives an empty string.
        if (str == null)
        {
            return string.Empty;
        }

        if (str.Length <= len)
        {
            return str;
        }

        return str.Substring(str.Length - len, len);
    }

    string inputSubText(string txt)
    {
        Debug.Log("inputSubText:" + txt);

        // Splits the keyboard text into one-character pieces; an empty text gives an empty list
        // and an empty result.
        inputArray.Clear();

        inputArray = splitCharacterEvery2(1, txt);
        if (inputArray.Count == 0)
        {
            return "";
        }
        // With KEYBOARD_CONTROLLER at 0 the result comes from lastObject applied to the
        // one-character pieces; with any other value the whole text is passed on unchanged.
        if (MyPlayerPrefs.GetInt("KEYBOARD_CONTROLLER", 0) == 0)
        {
            return this.lastObject<String>(inputArray);
        }
        else
        {
            return txt;
        }
    }

    /// <summary>
    /// This matches txt character by character against questionChars starting at pos. txtnumber moves
    /// forward only when every character matches. The empty string never matches.
    /// </summary>
    bool check_array(string txt, List<string> questionChars, int pos)
    {
        if (txt.Length == 0)
        {
            return false;
        }
        else if (txt.Length == 1)
        {
            // A single character only matches the question character at pos, and a miss leaves
            // txtnumber where it was.
            if (questionChars[pos] == txt)
            {
                txtnumber++;
                return true;
            }
        }
        else
        {
            // Counts matching characters from pos, stopping short at the end of the question; for
            // reading "かきく", pos 1 and input "きく" both match and txtnumber goes from 1 to 3.
            int matched = 0;
            for (int j = 0; j < txt.Length; j++)
            {
                string typedChar = txt.Substring(j, 1);

                if (pos + j < questionChars.Count && questionChars[pos + j] == typedChar)
                {
                    matched++;
                }
            }

            if (matched == txt.Length)
            {
                txtnumber = txtnumber + matched;
                return true;
            }
        }

        return false;

    }
    void chkText(string txt)
    {
        // Checks a pending input piece against the reading. On a match it colours the typed part
        // of the reading, adds one point per call, and when the part is finished grades it, moves
        // to the next part or closes the question, then clears the keyboard for the next input.
        if (txt == null)
        {
            return;
        }

        // 空ならチェックしない
        if (txt == " ")
        {
            // A single space is ignored; textFieldDidBeginEditing sends one through showText.
            return ;
        }

        if (check_array(txt, questionArray, txtnumber))
        {
            // Old colour tags are removed first so they never count toward the length; reading
            // "あいう" with txtnumber 2 becomes "<color=red>あい</color>う".
            string kana = label_question_kana.GetComponent<Text>().text;
            kana = kana.Replace("<color=red>", "").Replace("</color>", "");
            kana = "<color=red>" + kana.Substring(0,txtnumber) + "</color>" + ((txtnumber >= kana.Length) ? "" : kana.Substring(txtnumber));
            label_question_kana.GetComponent<Text>().text = kana;

            okText = string.Format("{0}{1}", okText, txt);

            // 点数のインクリメント
            score = score + 1;
            label_score.GetComponent<Text>().text = "" + score;

            if (txtnumber == questionArray.Count)
            {
                
                // 入力時間が0.25以下
                if( (time/100f) < (sv_DefTime/100f) / 4f )
                {
                    // Grading uses time left, not time spent: with sv_DefTime 300, finishing at 60
                    // ticks left is below 75 and counts as bad, 120 left is below 150 and counts
                    // as good, and 200 left counts as perfect.
                    show_judgmentImage(enumValueString[judgment.judgment_bad]);
                    score = score + 30;// bad
                }
                // 入力時間が0.5以下
                else if( (time/100f) < (sv_DefTime/100f) / 2f )
                {
                    show_judgmentImage(enumValueString[judgment.judgment_good]);

                    // After any miss in this question the good and perfect bonuses drop to 30, the
                    // same as bad.
                    if (beforeDic["miss"] == "ON")
                    {
                        score = score + 30;
                    }
                    else
                    {
                        score = score + 100;
                    }

                }
                else
                {
                    show_judgmentImage(enumValueString[judgment.judgment_perfect]);

                    if (beforeDic["miss"] == "ON")
                    {
                        score = score + 30;
                    }
                    else
                    {
                        score = score + 300;
                    }

                }
                label_score.GetComponent<Text>().text = "" + score;
                // ランクプログレスバーの値 NY
                setRankProgress(score);
                // 残りタイプ回数を減らす
                talk_count = talk_count - 1;
                label_talkCount.GetComponent<Text>().text = "" + talk_count;

                // 最後の問題の場合
                if (nowNo == multiText)
                {
                    // Last part done: the timer stops, the keyboard closes and clearTyping moves
                    // on to the next question.
                    stopTypingTimer();
                    view_input.SetActive(false);
                    resignFirstResponder();
                    clearTyping();
                    return;
                }
                else
                {
                    // The running timer subscription is kept; setTypingTime just resets time and
                    // sv_DefTime to the next part's limit.
                    nowNo = nowNo + 1;

                    if (nowNo == 2)
                    {
                        setTypingTime(baseBean.sub2);
                        setTyping_label(baseBean.value2, baseBean.sub2);
                        questionArray = splitCharacterEvery(1, baseBean.sub2);
                    }
                    else
                    {
                        setTypingTime(baseBean.sub3);
                        setTyping_label(baseBean.value3, baseBean.sub3);
                        questionArray = splitCharacterEvery(1, baseBean.sub3);
                    }

                }
            }

            // ソフトキーからの入力
            keyboard_controller.GetComponent<KeyboadController>().clear_text();
            // When the sw_light setting is off the keyboard object is activated again after being
            // cleared.
            if(!MyPlayerPrefs.GetBool("sw_light",false))
            {
                becomeFirstResponder();
            }

            // Refreshes the input label to show only okText and lets the empty-input check end the
            // recursion.
            showText("");
        }

    }

    /*
     *   質問文を分類用
     *   @number: 分類する文字数
     *   @txt: 分類用のテキスト
     */
    protected List<String> splitCharacterEvery(int number, String txt)
    {

        // Cuts txt into pieces of number characters with any shorter remainder last: number 2 and
        // "abc" give "ab" and "c"; an empty string gives an empty list and null throws.
        List<String> strList = new List<string>();

        String subTxt = txt;

        while (subTxt.Length > 0)
        {
            if (subTxt.Length < number)
            {
                strList.Add(subTxt);
                subTxt = subTxt.Remove(0, subTxt.Length);
            }
            else
            {
                strList.Add(subTxt.Substring(0, number));
                subTxt = subTxt.Remove(0, number);
            }
        }

        return strList;
    }

    /*
     *   入力文章を分類用
     *   @number: 分類する文字数
     *   @txt: 分類用のテキスト
     */
    protected List<String> splitCharacterEvery2(int number, String txt)
    {

        // Same chunking as splitCharacterEvery, used for keyboard input in inputSubText.
        List<String> strList = new List<string>();

        String subTxt = txt;

        while (subTxt.Length > 0)
        {
            if (subTxt.Length < number)
            {
                strList.Add(subTxt);
                subTxt = subTxt.Remove(0, subTxt.Length);
            }
            else
            {
                strList.Add(subTxt.Substring(0, number));
                subTxt = subTxt.Remove(0, number);
            }
        }

        return strList;
    }

    /*
     *   キーボードから入力がされた時に呼ばれる
     *   @text:Stringinput
     *   下記のshowText に引数を送る
     */
    void editingChanged(String text)
    {
        // Keyboard callback registered in viewDidLoad; every change in the keyboard text enters
        // the check here.
        Debug.Log("editingChanged:" + text);

        showText(text);
    }

    void textFieldDidBeginEditing()
    {
        // Ignored after the game has ended, so no input is checked once endFlg is set.
        if (!endFlg)
        {
            showText(" ");
        }
    }

    /*
     *   テキストの消化
     *   入力テキスト消化
     *   1文ずつ進める場合は一旦タイピングヴューを表示せずゲーム再開
     */
    protected void clearTyping()
    {
        // Ends the current question: stops typing, resets the part-grade and miss flags, advances
        // quizNo and asks the subclass for the next question through notification_start.
        typingFlg = false;
        // サウンド用フラグを初期化 NY
        beforeDic = new Dictionary<string, string> { { "1", "nil" }, { "2", "nil" }, { "miss", "nil" } };
        quizNo = quizNo + 1;
        this.notification_start();
    }

    /*
     *   ゲームのStage制覇(クリア処理)
     *   
     */

    protected void stageClear()
    {
        // Stops the music, hides the pause button, marks the game ended and shows the clear screen
        // with panel code 0 after one second.
        appDelegate.bgmStop();

        hiddenPauseButton();

        endFlg = true;
        FinishViewController controller = finish_view.GetComponent<FinishViewController>();
        controller.init(this, 0);
        Observable.Timer(System.TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            controller.showClear(modeID);            
        });
    }

    /*
     *   ゲームオーバー画面
     *   
     */

    protected void gameover()
    {
        appDelegate.bgmStop();
        endFlg = true;
        bool adFlg = MyPlayerPrefs.GetBool("m_ad_finish",false);
        int panelCode = 4;

        // Reloads system data here; FinishViewDelegate_Coin later spends a coin from this
        // systemBean.
        systemBean = systemClient.getAllData();

        // One coin or more with the ad flag gives panel 1, coins without it give 2, no coins with
        // it give 3, and no coins without it stays 4.
        if (systemBean.spcoin >= 1 && adFlg == true)      // スターコインを消費しリトライ&広告視聴
        {
            panelCode = 1;
        }else if (systemBean.spcoin >= 1 && adFlg == false)  // 広告スキップ&チャレンジ
        {
            panelCode = 2;
        }
        else if (systemBean.spcoin < 1 && adFlg == true) // 広告視聴
        {
            panelCode = 3;
        }

        // Talk and time attack modes always use panel 4, whatever the coin and ad state.
        if (modeID == (int)modeId.talk || modeID == (int)modeId.timeattack)           // タイムアタック用画面
        {
            panelCode = 4;
        }

        FinishViewController controller = finish_view.GetComponent<FinishViewController>();
        controller.init(this, panelCode);
        // The game-over screen appears one second after init, on a UniRx timer.
        Observable.Timer(System.TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            controller.showGameOver();
        });

    }

    /*
     *   タイムアップ画面
     *   
     */

    protected void timeGameOver()
    {
        // Time-up ending: stops music, marks the game ended and shows the time-up screen with
        // panel code 5 after one second.
        appDelegate.bgmStop();
        endFlg = true;
        FinishViewController controller = finish_view.GetComponent<FinishViewController>();
        controller.init(this, 5);
        Observable.Timer(System.TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
        {
            controller.showTimeGameOver();
        });

    }

    public virtual void FinishViewDelegate_Ad()
    {

    }

    public virtual void FinishViewDelegate_Coin()
    {
        // Continue for a coin: refills misses to the level captured in viewWillAppear, spends one
        // coin from the systemBean read in gameover, and lets the subclass resume through
        // continue_wait.
        miss_count = maxMissCount;
        missFlg = false;
        setMissImage(miss_count);
        // スターコインの数を削減 NY
        systemClient.updateSpCoin(systemBean.spcoin - 1);
        continue_wait();
    }

    protected void bgmPlay()        // 前回のシーンのBGMが止まらないようにする NY
    {
        // Calls appDelegate.bgmPlay without a path only while is_bgm_play reports true.
        if(appDelegate.is_bgm_play( ) )
        {
            appDelegate.bgmPlay();
        }
    }

    protected void bgmPlay(string path)     // 前回のシーンのBGMが止まらないようにする NY
    {
        // Stops any playing music first so only the new track at volume 0.7 plays.
        if(appDelegate.is_bgm_play( ) )
        {
            appDelegate.bgmStop();
        }
        appDelegate.bgmPlay(path, 0.7f);
    }

    protected void sePlay(string path)     // 再生中のSEを止めてから再生する NY
    {
        // Stops any playing effect before starting the new one at volume 0.7.
        if(appDelegate.is_se_play() )
        {
            appDelegate.seStop();
        }
        appDelegate.sePlay(path, 0.7f);
    }

    protected void voicePlay(string path) // NY
    {
        // Stops a playing voice first; the callback passed to voicePlay only sets
        // is_audio_playing, and Update calls audio_completion once the voice has stopped.
        if (appDelegate.is_voice_play())
        {
            appDelegate.voiceStop();
        }
        appDelegate.voicePlay(path, () => {  
            is_audio_playing = true;
        }
        );

    }

    /// <summary>
    /// Set by the voicePlay callback and cleared by Update when it calls audio_completion.
    /// </summary>
    bool is_audio_playing = false;
    protected virtual void audio_completion()
    {
        Debug.Log("appDelegate.is_voice_play" + appDelegate.is_voice_play());
    }

    public virtual void FinishViewDelegate_gameOver()
    {

    }

    public virtual void FinishViewDelegate_Dismiss() { }

    protected void becomeFirstResponder()
    {
        // Activating the keyboard object is what lets typed text reach editingChanged again.
        keyboard_controller.SetActive(true);
    }

    protected void resignFirstResponder()
    {
        // Resets match progress along with hiding and clearing the keyboard, so the next part or
        // retry starts from the first character.
        okText = "";
        txtnumber = 0;
        keyboard_controller.SetActive(false);
        keyboard_controller.GetComponent<KeyboadController>().clear_text();
    }
}

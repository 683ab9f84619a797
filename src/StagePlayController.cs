/*
 * Plays a story stage from a per-stage CSV script: each row names a command in its first column,
 * and the controller runs the rows one at a time. start() reads the row at scriptLine and hands it
 * to a handler. Instant commands advance and call start() again at once. Animated ones advance
 * from a LeanTween completion callback. Text rows stop and wait for a tap, or for the voice to
 * finish, before the next row. tapFlg is shared by all handlers and decides whether a tap may
 * advance. Pause, continue, retry and skip paths reset these fields and then re-enter the same
 * start() loop.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StagePlayController : BasePlayController
{
    private StageBean stageBean;
    private MSTstageBean mstStageBean;
    /// <summary>
    /// Delay in milliseconds between typewriter ticks; each tick reveals one more character.
    /// </summary>
    private const float TEXT_SPEED = 20.0f;
    /// <summary>
    /// Index into allTextArray of the row being played; handlers advance it before calling start()
    /// again.
    /// </summary>
    private int scriptLine;
    /// <summary>
    /// Set true only when the current row may be advanced by a tap; every animated handler clears
    /// it until its tween ends.
    /// </summary>
    private bool tapFlg;
    /// <summary>
    /// Number of typing prompts the script holds, kept even when skip mode zeroes talk_count; used
    /// for maxScore and the result data.
    /// </summary>
    private int take_talk_count;

    /// <summary>
    /// Length of the prefix the typewriter timer will show on its next tick.
    /// </summary>
    private int text_length;
    /// <summary>
    /// True once a face has been shown after the last CLRCHARA; later LDFACE rows then swap the
    /// image without a fade-in.
    /// </summary>
    private bool flg_face;

    /// <summary>
    /// Subscription for the typewriter timer; disposed and nulled when the whole string is shown.
    /// </summary>
    private IDisposable text_time;
    /// <summary>
    /// Repeating subscription that pulses the wait indicator after a line finishes; stopWaitTimer
    /// disposes it.
    /// </summary>
    private IDisposable wait_timer;

    [SerializeField] private GameObject roleLabel;
    [SerializeField] private GameObject edrole_title_label;

    [SerializeField] private GameObject start_image;

    [SerializeField] private GameObject continue_view;
    [SerializeField] private GameObject continue_button;

    protected override void viewDidLoad()
    {
        base.viewDidLoad();
		Debug.Log("viewDidLoad");
        // loadingCSV must run before maxScore is computed, because it sets take_talk_count; a
        // script with 5 typing prompts gives 5 * 300 = 1500.
        setPlayingMode((int)(modeId.stage));

        setTextArea();
        systemClient = new SystemClient();
        systemBean = systemClient.getAllData();

        mstStageBean = appDelegate.stageBean;

        typingTimeClient = new MSTtypingTimeClient();
        typingTimeBean = typingTimeClient.getAllData(mstStageBean.level);

        stageBean = new StageBean();

        allTextArray = loadingCSV(mstStageBean.stageID);

        scriptLine = 0;
        score = 0;
        maxScore = (take_talk_count * 300);
        setRankProgress(0);

        // In skip mode the score carried over from the skipped stage is restored instead of
        // starting at zero.
        if (appDelegate.skipFlg)
        {
            score = appDelegate.skip_score;
            setRankProgress(score);
            label_score.GetComponent<Text>().text = string.Empty + score;
        }
        miss_count = appDelegate.stageBean.missCnt;
        view_textArea.SetActive(true);
        view_textArea.GetComponent<CanvasGroup>().alpha = 1;
        view_name.SetActive(false);
        // A stage whose master miss count is zero starts at rank S and hides the status view.
        if (mstStageBean.missCnt == 0 )
        {
            //HIDDEN
            rank = rankFlg.rank_s;
            setHiddenStatusView();
            setPauseButton();
        }else
        {
			setPauseButton();
        }

        // Stage IDs starting with "E" are endings: the status view and the pause button are both
        // hidden.
        if (mstStageBean.stageID.StartsWith("E") == true)
        {
            Debug.Log("ending");
            //HIDDEN
            setHiddenStatusView();
            hiddenPauseButton();
        }
        else
        {
            Debug.Log("false");


            if (mstStageBean.missCnt == 0)
            {
                //HIDDEN
                rank = rankFlg.rank_s;
                setHiddenStatusView();
                setPauseButton();
            }
            else
            {
                setPauseButton();
            }


        }

    }

    protected override void viewWillAppear()
    {
        base.viewWillAppear();
        Debug.Log("viewWillAppear");

    }

    protected override void viewDidAppear()
    {
        base.viewDidAppear();
        Debug.Log("viewDidAppear");
        // A pending retry rebuilds the play state first and then clears the flag, so it runs once
        // per retry request.
        if (appDelegate.playdata != null)
        {
            if (appDelegate.playdata.retry == true)
            {
                notification_retry();
                appDelegate.playdata.retry = false;
            }
        }

        if (retryFlg == false)
        {
            start();
        }


    }

    /// <summary>
    /// Advances playback on a tap. Taps are ignored after the end, while a voice is playing, and
    /// while typing input is active. After a miss, the same row is replayed without moving
    /// scriptLine; otherwise the next row is started.
    /// </summary>
    public void touchesBegan()
    {
        if (endFlg == true) { return; }
        if (appDelegate.is_voice_play() == true) { return; }

        if (typingFlg == true)
        {
            return;
        }
        if (missFlg == true && tapFlg == true)
        {
            missFlg = false;
            start();
        }else
        {
            if (tapFlg == true)
            {
                scriptLine = scriptLine + 1;
                start();
            }


        }
    }

    /// <summary>
    /// Opens the pause view. Typing input and its timer are suspended, and tapFlg is cleared so
    /// taps cannot advance the script behind the overlay. Closing the view destroys the object
    /// tagged PAUSEVIEW_TAG, restores taps, and restarts the typing timer if typing was active.
    /// </summary>
    public override void basePauseButtonDidClicked()
    {
        base.basePauseButtonDidClicked();

		if (typingFlg == true)
		{
			resignFirstResponder();
			stopTypingTimer();
		}
        tapFlg = false;
		GameObject parentObj = GameObject.Find("Canvas");
        GameObject prefab = (GameObject)Resources.Load("Prefabs/PauseView");
        GameObject instObj = Instantiate(prefab);
        instObj.transform.SetParent(parentObj.gameObject.transform, false);
        PauseView pauseView = instObj.GetComponent<PauseView>();
        pauseView.SkipButton.onClick.AddListener(() =>
        {
            // Pattern 1 asks whether to skip this stage; pattern 2 asks whether to quit, warning
            // that spent coins are not refunded.
            showPauseAlert(1, "このステージをスキップして次のステージをプレイしますか？");
        });

		pauseView.FinishButton.onClick.AddListener(() =>
		{
			showPauseAlert(2, "ゲームを終了しますか？\n消費したコインは戻りません");
		});

		pauseView.CloseButton.onClick.AddListener(() =>
		{
			GameObject obj = GameObject.FindGameObjectWithTag("PAUSEVIEW_TAG");
			if (obj != null)
			{
				GameObject.Destroy(obj);
			}

			tapFlg = true;
			if (typingFlg == true)
			{
				becomeFirstResponder();
				startTimer();
			}

		});
        Util.playSE("se_push3");
        instObj.SetActive(true);

    }


    

    /// <summary>
    /// Shows a yes/no confirmation. Yes with pattern 1 closes the pause view and clears the stage;
    /// stageClear runs only if the pause view was found. Yes with any other pattern stops the BGM
    /// and goes to the game-over path. No only closes the alert.
    /// </summary>
    private void showPauseAlert(int pattern, string title)
    {
		AlertViewOptions options = new AlertViewOptions();
		options.okButtonTitle = "はい";
		options.okbuttonDelegate = () =>
		{
            if(pattern == 1){
				GameObject obj = GameObject.FindGameObjectWithTag("PAUSEVIEW_TAG");
				if (obj != null)
				{
					GameObject.Destroy(obj);
                    stageClear();
				}
                
            }else{
                appDelegate.bgmStop();
				FinishViewDelegate_gameOver();
            }
		};
		options.cancelButtonTitle = "いいえ";
		AlertViewController.Show("WARNING", title, options);
    }

    /// <summary>
    /// Reads STORYDIR/charaPath/stageID/script.csv into StageBean rows and returns null when the
    /// file is absent. Lines that split into one field, such as blank lines, are dropped. Any
    /// longer line must have at least seven comma-separated fields, since indexes 0 to 6 are read.
    /// Fields are split on raw commas, so a value cannot contain a comma.
    /// </summary>
    private List<StageBean> loadingCSV(string csvFileName)
    {
        string csvPath = string.Format("{0}/{1}/{2}/script.csv", Model.STORYDIR, Util.getCharaPath(), csvFileName);

        if (File.Exists(csvPath))
        {
            string csvData = File.ReadAllText(csvPath);
            StringReader reader = new StringReader(csvData);

            var csvDatas = new List<Dictionary<string, string>>();

            while (reader.Peek() > -1)
            {
                string textData = reader.ReadLine();
                string[] colValues = textData.Split(new Char[] { ',' });

                if (colValues.Length > 1)
                {
                    var data = new Dictionary<string, string>
                    {
                        {"script", colValues[0]},
                        {"value1", colValues[1]},
                        {"value2", colValues[2]},
                        {"value3", colValues[3]},
                        {"sub1", colValues[4]},
                        {"sub2", colValues[5]},
                        {"sub3", colValues[6]},
                    };

                    csvDatas.Add(data);

                }

            }
            talk_count = 0;
            take_talk_count = 0;
            var listData = new List<StageBean>();
            for (int playIndex = 0; playIndex < csvDatas.Count; playIndex++)
            {
                Dictionary<string, string> data = csvDatas[playIndex];


                // Skips the header row, whose first column is the literal "script".
                if (data["script"] == "script") { continue; }


                // Each TYPING row counts one prompt, plus one for each non-empty value2 and
                // value3. For example, value1 and value2 filled with value3 empty adds 2.
                if (data["script"] == "TYPING")
                {
                    talk_count = talk_count + 1;
                    if (data["value2"].Length != 0)
                    {
                        talk_count = talk_count + 1;
                    }

                    if (data["value3"].Length != 0)
                    {
                        talk_count = talk_count + 1;
                    }

                }

                StageBean bean = new StageBean();
                bean.script = data["script"];
                bean.value1 = data["value1"];
                bean.value2 = data["value2"];
                bean.value3 = data["value3"];
                bean.sub1 = data["sub1"];
                bean.sub2 = data["sub2"];
                bean.sub3 = data["sub3"];
                listData.Add(bean);

                // Each row is also passed to load_cache, so images are registered while the list
                // is built.
                load_cache(bean);
            }
            take_talk_count = talk_count;
            // In skip mode the displayed count is zeroed, but take_talk_count keeps the real total
            // for scoring.
            if (appDelegate.skipFlg)
            {
                talk_count = 0;
            }
            setTalk_count();
            return listData;
        }else
        {
            return null;
        }




    }

    /// <summary>
    /// Builds the same image paths that ldBg, ldSubBG, ldChara and ldFace later pass to get_image,
    /// and hands each to appDelegate.set_image before playback. The character folder is "siori" or
    /// "ayano" when value1 starts with that name, and "risa" for everything else.
    /// </summary>
    private void load_cache(StageBean bean)
    {
        string charaString = "risa";
        if (bean.value1.StartsWith("siori")) 
        {
            charaString = "siori";
        } else if (bean.value1.StartsWith("ayano"))
        {
            charaString = "ayano";
        }

        if (bean.script == "LDBG")
        {
			// An LDBG row with an empty value1 uses the built-in black frame during playback, so
			// no file path is registered for it.
			if (bean.value1 == string.Empty)
			{

				return;
			}
			string path = Model.BGDIR + "/" + bean.value1 + "@2x.jpg";
			appDelegate.set_image(path);

        }
        else if (bean.script == "LDSUBBG")
        {
			string path = Model.BGDIR + "/" + bean.value1 + "@2x.jpg";
			appDelegate.set_image(path);
        }else if (bean.script == "LDCHARA")
        {
			string path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, charaString, bean.value1);
			appDelegate.set_image(path);
        }
		else if (bean.script == "LDFACE")
		{
			string path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, charaString, bean.value1);
			appDelegate.set_image(path);
		}
    }

    protected override void notification_start()
    {
        // Moves past the current row, for example a STTYPING row, before resuming.
        scriptLine = scriptLine + 1;
        start();
    }

    /// <summary>
    /// Dispatches the row at scriptLine. Handlers for instant commands call start() recursively, so
    /// a run of load and clear rows executes in one call chain until a text, typing or animated row
    /// is reached. Unknown command names match no case, and playback stops on that row.
    /// </summary>
    private void start()
    {
        // Clearing retryFlg here means only the first start() after a continue sees it set.
        if (retryFlg == true)
        {
            retryFlg = false;
        }

        // Running past the last row logs an error and stops; nothing is advanced further.
        if ((allTextArray.Count - 1) < scriptLine)
        {
            Debug.Log("ERROR!!!!");

            return;
        }

        stageBean = allTextArray[scriptLine];

        switch (stageBean.script)
        {
            case "TEXT":
                view_textArea.GetComponent<CanvasGroup>().alpha = 1;
                view_name.SetActive(false);
                show_text(stageBean.value1);
                break;

            case "V_TEXT":
                view_textArea.GetComponent<CanvasGroup>().alpha = 1;
                view_name.SetActive(true);
                label_name.GetComponent<Text>().text = stageBean.value2;
                // A speaker name of "$name" is replaced with the player's name from the system
                // data.
                if(stageBean.value2 == "$name"){
                    label_name.GetComponent<Text>().text = systemBean.name;
                }

                string value1 = string.Empty + stageBean.value1;
                show_text(value1);
                break;

            case "TYPING":
                // In skip mode typing prompts are passed over entirely and the next row is played.
                if (appDelegate.skipFlg == true)
                {
                    scriptLine = scriptLine + 1;
                    start();
                    break;
                }
                chgStageBeanCoding(stageBean);
                typingStart();

                break;

            case "LDBGM":
                playBgm();
                break;

            case "LDBG":
                ldBg();
                break;

			case "LDSUBBG":
				ldSubBG();
				break;


            case "LDCHARA":
                ldChara();
                break;

			case "LDFACE":
				ldFace();
				break;

            case "CLRBG":
                clrBg();
                break;

            case "CLRBGM":
                clrBgm();
                break;

            case "CHGMODE":
                chgMode();
                break;

            case "CLRCHARA":
                clrChara();
                break;

            case "EDROLE":
                edrole();
                break;

            // This row fades the credits out and hides them.
            case "CLREDROLE":
                clredrole();
                break;

            case "STTYPING":
                control_sttyping();
                break;

            case "EDTYPING":
                control_edtyping();
                break;

            case "END":
                control_end();
                break;

            case "ENDING":
                control_ending();
                break;

            case "INSCG":
                control_insCg(stageBean.value1);
                break;

            case "VERSION":
                control_version(stageBean.value1);
                break;





        }
    }

    /// <summary>
    /// Stops any BGM already playing before starting the track named in value1, then advances at
    /// once without waiting for audio.
    /// </summary>
    private void playBgm()
    {
        if (appDelegate.is_bgm_play() == true)
        {
            appDelegate.bgmStop();
        }

        string path = stageBean.value1;
        bgmPlay(path);
        scriptLine = scriptLine + 1;
        start();
    }

    /// <summary>
    /// Hides the character layer (alpha 0) and loads the new image into it. No fade-in happens
    /// here: the layer becomes visible through the next LDFACE fade.
    /// </summary>
    private void ldChara()
    {
        tapFlg = false;
        img_chara.GetComponent<CanvasGroup>().alpha = 0;
        string charaString = "risa";
        if (stageBean.value1.StartsWith("siori"))
        {
            charaString = "siori";
        }else if (stageBean.value1.StartsWith("ayano"))
        {
            charaString = "ayano";
        }

        string path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, charaString, stageBean.value1);
        Debug.Log("path" + path);
        appDelegate.get_image(path, img_chara.GetComponent<Image>());
        scriptLine = scriptLine + 1;
        start();

    }

	/// <summary>
	/// The first face after a clear fades the character layer from 0 to 1 over 0.5 s before
	/// advancing. Later faces only swap the face image and advance at once.
	/// </summary>
	private void ldFace()
	{
		tapFlg = false;
        string charaString = "risa";
        if (stageBean.value1.StartsWith("siori"))
        {
            charaString = "siori";
        }else if (stageBean.value1.StartsWith("ayano"))
        {
            charaString = "ayano";
        }

        string path = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, charaString, stageBean.value1);
		Debug.Log("path" + path);
        if (flg_face == true)
        {
            appDelegate.get_image(path, img_face.GetComponent<Image>());
			tapFlg = true;
			scriptLine = scriptLine + 1;
			start();
        }else
        {
			appDelegate.get_image(path, img_face.GetComponent<Image>());

			LeanTween.value(gameObject, (float value) =>
			{
            img_chara.GetComponent<CanvasGroup>().alpha = value;
			}, 0.0f, 1.0f, 0.5f)
			.setEaseInSine().setOnComplete(() =>
			{
				flg_face = true;
				tapFlg = true;
				scriptLine = scriptLine + 1;
				start();
			});
			
        }
	}

    /// <summary>
    /// Sets the background fully transparent, loads the image, or the black frame when value1 is
    /// empty, then fades it in over 0.3 s before advancing.
    /// </summary>
    private void ldBg()
    {
        tapFlg = false;
        img_bg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        if (stageBean.value1 == string.Empty)
        {
            img_bg.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/black_frame");
        } else
        {
            string path = Model.BGDIR + "/" + stageBean.value1 + "@2x.jpg";
            appDelegate.get_image(path, img_bg.GetComponent<Image>());
        }

        LeanTween.value(gameObject, (float value) =>
        {
            img_bg.GetComponent<Image>().color = new Color(1, 1, 1, value);
        }, 0.0f, 1.0f, 0.3f)
        .setEaseInSine().setOnComplete(() =>
        {
            tapFlg = true;
            scriptLine = scriptLine + 1;
            start();

        });





    }

    /// <summary>
    /// Fades the background alpha from 1 to 0 over 0.3 s, then advances; the sprite itself is left
    /// in place.
    /// </summary>
    private void clrBg()
    {
        tapFlg = false;
        LeanTween.value(gameObject, (float value) =>
        {
            img_bg.GetComponent<Image>().color = new Color(1, 1, 1, value);
        }, 1.0f, 0.0f, 0.3f)
        .setEaseInSine().setOnComplete(() =>
        {
            tapFlg = true;
            scriptLine = scriptLine + 1;
            start();

        });

    }

	/// <summary>
	/// Shows value1 on the dummy overlay, fading it in over 0.7 s. When the fade ends the overlay
	/// is deactivated and the next row starts.
	/// </summary>
	private void ldSubBG()
	{
		tapFlg = false;
		string path = Model.BGDIR + "/" + stageBean.value1 + "@2x.jpg";
        img_dummy.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        img_dummy.SetActive(true);
		appDelegate.get_image(path, img_dummy.GetComponent<Image>());


        LeanTween.value(gameObject, (float value) =>
        {
            img_dummy.GetComponent<Image>().color = new Color(1, 1, 1, value);
        }, 0.0f, 1.0f, 0.7f)
        .setEaseInSine().setOnComplete(() =>
        {
            img_dummy.SetActive(false);
			tapFlg = true;
			scriptLine = scriptLine + 1;
			start();
        });

	}

    private void clrBgm()
    {
        appDelegate.bgmStop();
        scriptLine = scriptLine + 1;
        start();
    }

    /// <summary>
    /// Swaps the text frame sprite: "nomal" picks the default frame, and any other value v picks
    /// story_textFrame_v@2x. A 0.5 s delay with taps blocked follows before advancing.
    /// </summary>
    private void chgMode()
    {
        tapFlg = false;

        if (stageBean.value1 == "nomal")
        {
            string path = "story_textFrame@2x";
            view_textArea.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/story/" + path);

        }
        else
        {
            string path = "story_textFrame_" + stageBean.value1 + "@2x";
            view_textArea.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/story/" + path);
        }


        LeanTween.delayedCall(0.5f, () =>
        {
            tapFlg = true;
            scriptLine = scriptLine + 1;
            start();
        });



    }

    /// <summary>
    /// Resets flg_face so the next LDFACE fades the character in again, then fades the character
    /// layer out over 0.5 s.
    /// </summary>
    private void clrChara()
    {
        tapFlg = false;
        flg_face = false;
        LeanTween.value(gameObject, (float value) =>
        {
            img_chara.GetComponent<CanvasGroup>().alpha = value;
        }, 1.0f, 0.0f, 0.5f)
            .setEaseInOutQuart().setOnComplete(() =>
            {
                tapFlg = true;
                scriptLine = scriptLine + 1;
                start();
            });
    }

    /// <summary>
    /// Shows credits: value2 is the title, and value3 plus sub1 to sub3 form a four-line body.
    /// "black" in value1 selects black text with a white shadow; anything else selects white text
    /// with a black shadow. Both start at alpha 0 and fade in over 1 s.
    /// </summary>
    private void edrole()
    {
        var color = stageBean.value1;

        if (color == "black")
		{
            edrole_title_label.GetComponent<Text>().color = new Color(0, 0, 0, 0);
			roleLabel.GetComponent<Text>().color = new Color(0, 0, 0, 0);
            edrole_title_label.GetComponent<Shadow>().effectColor = new Color(1, 1, 1, 0);
            roleLabel.GetComponent<Shadow>().effectColor = new Color(1, 1, 1, 0);
        }
		else
        {
            edrole_title_label.GetComponent<Text>().color = new Color(1, 1, 1, 0);
            edrole_title_label.GetComponent<Shadow>().effectColor = new Color(0, 0, 0, 0);
            roleLabel.GetComponent<Text>().color = new Color(1, 1, 1, 0);
            roleLabel.GetComponent<Shadow>().effectColor = new Color(0, 0, 0, 0);
        }


        edrole_title_label.GetComponent<Text>().text = stageBean.value2;
        edrole_title_label.SetActive(true);
        roleLabel.GetComponent<Text>().text = string.Format("{0}\n{1}\n{2}\n{3}", stageBean.value3,stageBean.sub1, stageBean.sub2,stageBean.sub3);
        roleLabel.SetActive(true);

        LeanTween.value(gameObject, (float value) =>
        {

            if (color == "black")
			{
				edrole_title_label.GetComponent<Text>().color = new Color(0, 0, 0, value);
				edrole_title_label.GetComponent<Shadow>().effectColor = new Color(1, 1, 1, value);
				roleLabel.GetComponent<Text>().color = new Color(0, 0, 0, value);
				roleLabel.GetComponent<Shadow>().effectColor = new Color(1,1, 1, value);
			}
			else
			{
				edrole_title_label.GetComponent<Text>().color = new Color(1, 1, 1, value);
				edrole_title_label.GetComponent<Shadow>().effectColor = new Color(0,0, 0, value);
				roleLabel.GetComponent<Text>().color = new Color(1, 1, 1, value);
				roleLabel.GetComponent<Shadow>().effectColor = new Color(0,0, 0, value);
			}


        }, 0.0f, 1.0f, 1).setOnComplete(() =>
        {

        });

        // The next row starts immediately, so the credit fade-in runs alongside the following
        // rows.
        scriptLine = scriptLine + 1;
        start();

    }

    private void clredrole()
    {
        var color = stageBean.value1;
        LeanTween.value(gameObject, (float value) =>
        {
			if (color == "black")
			{
				edrole_title_label.GetComponent<Text>().color = new Color(0, 0, 0, value);
				roleLabel.GetComponent<Text>().color = new Color(0, 0, 0, value);
                edrole_title_label.GetComponent<Shadow>().effectColor = new Color(1,1, 1, value);
				roleLabel.GetComponent<Shadow>().effectColor = new Color(1, 1, 1, value);
			}
			else
			{
				edrole_title_label.GetComponent<Text>().color = new Color(1, 1, 1, value);
				roleLabel.GetComponent<Text>().color = new Color(1, 1, 1, value);
				edrole_title_label.GetComponent<Shadow>().effectColor = new Color(0,0, 0, value);
				roleLabel.GetComponent<Shadow>().effectColor = new Color(8,8, 8, value);
			}


        }, 1.0f, 0.0f, 1).setOnComplete(() =>
        {
			edrole_title_label.SetActive(false);
			roleLabel.SetActive(false);
        });

        // The next row starts immediately, so the labels are deactivated only when the 1 s
        // fade-out completes.
        scriptLine = scriptLine + 1;
        start();

    }

    /// <summary>
    /// Shows the typing start banner; the banner's completion callback advances to the next row.
    /// Skip mode passes the row straight through.
    /// </summary>
    private void control_sttyping()
    {
        //SKIP時
        if (appDelegate.skipFlg == true)
        {
            scriptLine = scriptLine + 1;
            start();
            return;
        }
        tapFlg = false;
        show_typingStart();
    }

    /// <summary>
    /// Leaving a typing section hides the pause button and continues with the next row at once.
    /// </summary>
    private void control_edtyping()
    {
        hiddenPauseButton();
        tapFlg = false;
        scriptLine = scriptLine + 1;
        start();

    }

    /// <summary>
    /// Records value1 through CGlistClient and continues with the next row.
    /// </summary>
    private void control_insCg(string value)
    {
        CGlistClient client = new CGlistClient();
        client.insertData(value);
        scriptLine = scriptLine + 1;
        start();
    }

    /// <summary>
    /// Stops BGM, fades the text area out over 0.3 s, and clears the stage when the fade ends. Taps
    /// stay blocked so nothing can advance meanwhile.
    /// </summary>
    private void control_end()
    {
        tapFlg = false;
        if (appDelegate.is_bgm_play() == true)
        {
            appDelegate.bgmStop();
        }
        LeanTween.value(gameObject, (float value) =>
        {
            view_textArea.GetComponent<CanvasGroup>().alpha = value;
        }, 1.0f, 0.0f, 0.3f).setOnComplete(() => { 

            stageClear();

        });

    }

    /// <summary>
    /// Fades the character and text out over 0.7 s, scaling from their current alphas. For example,
    /// a text alpha of 0.8 runs down to 0 as 0.8 * value. Ending is then scheduled with no further
    /// row advance.
    /// </summary>
    private void control_ending()
    {
        tapFlg = false;

        float _img_chara_alpha = img_chara.GetComponent<CanvasGroup>().alpha;
        float _text_alpha = view_textArea.GetComponent<CanvasGroup>().alpha;

		LeanTween.value(gameObject, (float value) =>
		{
			img_chara.GetComponent<CanvasGroup>().alpha = (_img_chara_alpha * value);
			view_textArea.GetComponent<CanvasGroup>().alpha = (_text_alpha * value);
		}, 1.0f, 0.0f, 0.7f).setOnComplete(() => {

		});

        LeanTween.value(gameObject, (float value) =>
		{

		}, 1.0f, 0.0f, 1.7f).setOnComplete(() => {
			
		});


        if (appDelegate.is_bgm_play() == true)
        {
            appDelegate.bgmStop();
        }
        Ending();
    }

    /// <summary>
    /// Slides the start banner in from past the right edge over 0.7 s. It then grows from scale 1
    /// to 2 while fading to transparent over another 0.7 s. Background taps are disabled until both
    /// tweens end. After a continue, retryFlg keeps scriptLine unchanged, so the current typing row
    /// is replayed.
    /// </summary>
    private void show_typingStart()
    {
        img_bg.GetComponent<Button>().interactable = false;
        Vector3 pos = start_image.transform.localPosition;
        // Places the banner half its width beyond the screen's right edge, as the starting point
        // of the slide.
        start_image.transform.localPosition = new Vector3(Screen.width + start_image.GetComponent<RectTransform>().sizeDelta.x * 0.5f,pos.y,pos.z);
        start_image.SetActive(true);

        LeanTween.value(gameObject, (float value) => {
            start_image.transform.localPosition = new Vector3(pos.x + (Screen.width * value),pos.y,pos.z);
        },1.0f,0.0f,0.7f).setEaseOutQuad().setOnComplete(()=>{
			LeanTween.value(this.gameObject, (float value) => {
				
				start_image.GetComponent<RectTransform>().localScale =
					new Vector2(1 + (1 - value), 1 + (1 - value));
				start_image.GetComponent<Image>().color = new Color(1, 1, 1, value);

			}, 1.0f, 0.0f, 0.7f).setEaseOutQuad().setOnComplete(() => {
				start_image.SetActive(false);
				img_bg.GetComponent<Button>().interactable = true;
                if (retryFlg == false)
                {
					scriptLine = scriptLine + 1;
				}
				start();
			});
        });




    }

    /// <summary>
    /// Stores the script version string for this stage ID in the character's system database, then
    /// advances.
    /// </summary>
    private void control_version(string verstr)
    {
        Debug.Log("VERION: " + verstr);
        ScriptVersionClient client = new ScriptVersionClient(Util.getCharaSystemDB());
        client.insertScriptData(mstStageBean.stageID, verstr);
        scriptLine = scriptLine + 1;
        start();
    }

    /// <summary>
    /// Typewriter display. About every TEXT_SPEED ms the label shows name.Substring(0, text_length)
    /// and the length grows by one. For "abc" the ticks show "", "a", "ab", "abc", and the fifth
    /// tick, with text_length 4 &gt; 3, stops the timer. "$name" is replaced before counting.
    /// </summary>
    private void show_text(string text)
    {
        tapFlg = false;
        img_wait.SetActive(true);
        stopWaitTimer();
        var name = text.Replace("$name", systemBean.name);

        // V_TEXT rows with a voice file named in value3 play STORYDIR/charaPath/stageID/value3.mp3
        // while the text types out. A missing file is only logged.
        if (stageBean.script == "V_TEXT" && stageBean.value3.Length != 0)
        {
            string path = string.Format("{0}/{1}/{2}/{3}.mp3", Model.STORYDIR, Util.getCharaPath(), mstStageBean.stageID, stageBean.value3);

            if (!File.Exists(path))
            {
                Debug.Log("無いよ！！");
            }
            voicePlay(path);
        }

        // RepeatUntilDestroy resubscribes the one-shot timer, so ticks keep coming until the
        // subscription is disposed or the object is destroyed.
        text_length = 0;
        text_time = Observable.Timer(TimeSpan.FromMilliseconds(TEXT_SPEED))
               .RepeatUntilDestroy(this.gameObject)
               .Subscribe(_ =>
               {
                   if (text_length > name.Length)
                   {
                       text_time.Dispose();
                       text_time = null;

                       //ポップアップビューが重なっていたら動作させない。
                       GameObject obj = GameObject.FindGameObjectWithTag("POPVIEW_TAG");
                       if (obj == null)
                       {
                           tapFlg = true;
                       }

                       // With no voice playing, the wait indicator pulses every 1.5 s until the
                       // next line calls stopWaitTimer. With a voice, advancing is left to
                       // audio_completion.
                       if (appDelegate.is_voice_play() == false)
                       {
                           wait_timer = Observable.Timer(TimeSpan.FromMilliseconds(1500))
                                            .RepeatUntilDestroy(this.gameObject)
                                            .Subscribe(time =>
                                            {
                                                waitTimer();
                                            });
                       }

                   }
                   else
                   {
                       msgLabel.GetComponent<Text>().text = name.Substring(0, text_length);
                       text_length++;
                   }

               });
    }

    /// <summary>
    /// One pulse of the wait indicator: fades in over 0.4 s, then out over 0.3 s.
    /// </summary>
    private void waitTimer()
    {
		LeanTween.value(gameObject, (float value) =>
		{
			img_wait.GetComponent<Image>().color = 
            new Color(1, 1, 1, value);
		}, 0.0f, 1.0f, 0.4f).setOnComplete(() =>
		{
			LeanTween.value(gameObject, (float value) =>
			   {
				   img_wait.GetComponent<Image>().color = 
                   new Color(1, 1, 1, value);
			   }, 1.0f, 0.0f, 0.3f);
		});



    }
    private void stopWaitTimer()
    {
        if (wait_timer != null)
        {
            wait_timer.Dispose();
            wait_timer = null;

        }

    }

    /// <summary>
    /// Plays a miss voice and types the miss message with the same per-tick scheme as show_text.
    /// When the message is fully shown, tapFlg is set, and touchesBegan can then replay the current
    /// row.
    /// </summary>
    protected override void typingMiss()
    {
        base.typingMiss();
        string message = Util.getTypingMissVoiceStr();
        string path = string.Format("{0}/{1}.mp3", Model.VOICEDIR, Util.getTypingMiss());
        voicePlay(path);
        text_length = 0;
        text_time = Observable.Timer(TimeSpan.FromMilliseconds(TEXT_SPEED))
               .RepeatUntilDestroy(this.gameObject)
               .Subscribe(_ =>
               {
                   if (text_length > message.Length)
                   {
                       if (text_time != null)
                       {
                           text_time.Dispose();
                           text_time = null;
                       }

                       tapFlg = true;
                   }
                   else if (message.Length >= text_length)
                   {
                       msgLabel.GetComponent<Text>().text = message.Substring(0, text_length);
                       text_length++;
                   }
                   else
                   {
                       if (text_time != null)
                       {
                           text_time.Dispose();
                           text_time = null;
                       }

                   }

               });


    }

    /// <summary>
    /// Stores the stage ID on appDelegate, then loads EndingScene after 2 s, leaving time for the
    /// 0.7 s fades started in control_ending.
    /// </summary>
    private void Ending()
    {
        appDelegate.stageID = mstStageBean.stageID;

		
		Observable.Timer(TimeSpan.FromMilliseconds(2000))
		.Subscribe(time =>
		{
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("EndingScene");
		});
    }


    /// <summary>
    /// Packages score, prompt total, score breakdown, rank and a display name into StagePlayData
    /// for the result scene. The character layer is hidden before the scene change.
    /// </summary>
    public override void FinishViewDelegate_Dismiss()
    {
        base.FinishViewDelegate_Dismiss();
        img_chara.GetComponent<CanvasGroup>().alpha = 0f;
		StagePlayData playdata = new StagePlayData();
        playdata.stageID = mstStageBean.stageID;
        playdata.score = score;
        playdata.talkCount = take_talk_count;
        playdata.scoreDic = scoreDic;
        playdata.rank = (int)rank;
        playdata.modeID = (int)modeId.stage;
        playdata.stageName = string.Format("ストーリーモード【{0}{1}】", mstStageBean.name,mstStageBean.descript);

        appDelegate.SetStagedata(playdata);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageResultScene");
    }

    /// <summary>
    /// Removes the temporary retry keys from MyPlayerPrefs when a retry was pending, then returns
    /// to HomeScene.
    /// </summary>
    public override void FinishViewDelegate_gameOver()
    {
        base.FinishViewDelegate_gameOver();

		if (MyPlayerPrefs.GetBool("tmp_retryFlg", false) == true)
		{
			MyPlayerPrefs.DeleteKey("tmp_retryFlg");
			MyPlayerPrefs.DeleteKey("tmp_score");
		}

		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
    }

    /// <summary>
    /// Enters the continue state: retryFlg makes the next banner replay the current row instead of
    /// advancing. The click listener removes itself, so each continue_wait adds exactly one handler
    /// that runs at most once. The banner starts 700 ms after the click.
    /// </summary>
    protected override void continue_wait()
    {
        base.continue_wait();
        retryFlg = true;
        endFlg = false;
        bgmPlay();
        continue_view.SetActive(true);

        continue_button.GetComponent<Button>().onClick.AddListener(() =>
        {
            continue_button.GetComponent<Button>().onClick.RemoveAllListeners();
            continue_view.SetActive(false);

            Observable.Timer(TimeSpan.FromMilliseconds(700))
            .Subscribe(time =>
            {
                show_typingStart();
            });

        });
    }

	/// <summary>
	/// Called when a voice ends. It does nothing while a popup tagged POPVIEW_TAG is open. A V_TEXT
	/// line auto-advances; for any other row only taps are re-enabled.
	/// </summary>
	protected override void audio_completion()
	{
		base.audio_completion();
        Debug.Log("base.audio_completion();");
        GameObject obj = GameObject.FindGameObjectWithTag("POPVIEW_TAG");
        if (obj != null)
        {
            return;
        }
        if (stageBean.script == "V_TEXT")
        {
			scriptLine = scriptLine + 1;
			start();
        }else
        {
            tapFlg = true;
        }

	}

    //コンティニュー通知
    protected void notification_retry()
	{
		appDelegate.skipFlg = false;
        // This value is replaced by the loadingCSV call below, which recomputes talk_count from
        // the script now that skipFlg is false. maxScore and the count label therefore use the
        // script's prompt count.
        talk_count = appDelegate.playdata.talkCount;
        view_input.SetActive(false);
        typingFlg = false;
        tapFlg = true;
        endFlg = false;
        flg_face = false;
        miss_count = appDelegate.stageBean.missCnt;
        pauseButton.SetActive(true);
        msgLabel.GetComponent<Text>().text = string.Empty;
		allTextArray = loadingCSV(mstStageBean.stageID);
		// Playback restarts from the first row, with the score carried over from the earlier play
		// and the score breakdown reset to zero.
		scriptLine = 0;
		maxScore = talk_count * 300;
		score = appDelegate.playdata.score;
		setRankProgress(score);
		label_score.GetComponent<Text>().text = string.Empty + score;
		label_talkCount.GetComponent<Text>().text = string.Empty + talk_count;
		scoreDic = new Dictionary<string, int>()
		{
			{"perfect",0},//作成時
			{"good",0},//作成時
			{"bad",0},//作成時
			{"miss",0},//作成時
		};
	}

    /// <summary>
    /// Builds the stage result view directly under Canvas without any play data.
    /// </summary>
    private void debug()
    {
        GameObject prefab = Resources.Load("Prefabs/StageResultView") as GameObject;
	GameObject instObj = Instantiate(prefab);
	GameObject parentObj = GameObject.Find("Canvas");
	instObj.transform.SetParent(parentObj.transform, false);
    }

	/// <summary>
	/// Clears the voice cache held by appDelegate when this controller is destroyed.
	/// </summary>
	private void OnDestroy()
	{
        appDelegate.voice_cache_clear();
	}

}

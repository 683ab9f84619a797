/*
 * Runs the home screen. Awake scales the background and character to the app delegate's scale,
 * registers the ad plugin, opens the current character's local database and loads its images. It
 * then either locks the buttons and starts the tutorial on first launch, or, once the tutorial is
 * done, starts a 15-second idle-voice timer. Each tap goes through touchesBegan, which advances
 * the tutorial or shows a heart and plays a voice. Update polls the AudioSource, and when a clip
 * ends, audio_completion either opens the review or ad prompt or restarts the idle timer. The
 * fields voicePattern, tapVoiceCount and waitVoiceTimer are shared state that ties the voice,
 * prompt and timer code together.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using SmartLocalization;
using UniRx;

public class HomeViewController : MyMonoBehaviour {

	[SerializeField] GameObject inner_adView;					//内部ad
	[SerializeField] GameObject imb_adView;						//i-mobile ad
	[SerializeField] GameObject imb_prImg;						//ドットPR画像
	[SerializeField] GameObject view_status;					//スターiconview
	[SerializeField] GameObject label_coin;						//コイン枚数
	[SerializeField] GameObject label_spCoin;					//プレ枚数
	[SerializeField] GameObject btn_free;						//フリーボタン
	[SerializeField] GameObject btn_story;						//ストーリーボタン
	[SerializeField] GameObject btn_store;						//ストアボタン
	[SerializeField] GameObject btn_menu;                       //メニューボタン
	[SerializeField] GameObject btn_talkmode;					//話しかけボタン
	[SerializeField] GameObject view_footer;					//フッターview
	[SerializeField] GameObject img_newStoryFrame;				//新規ストーリー木枠
	[SerializeField] GameObject label_newStoryName;				//新規ストーリー名
	[SerializeField] GameObject collection_view;				//description表示領域
	[SerializeField] GameObject view_voiceFrame;				//キャラクターボイス用木枠
	[SerializeField] GameObject text_voice;						//キャラクターボイステキスト
	[SerializeField] GameObject img_bg;							//BG表示領域
	[SerializeField] GameObject img_chara;						//CHARA表示領域
	[SerializeField] GameObject img_face;						//FACE表示領域
	[SerializeField] GameObject btn_leftChara;					//左キャラチェンジボタン
	[SerializeField] GameObject btn_rightChara;					//右キャラチェンジボタン
	[SerializeField] GameObject talk_view;						//お話しキャンセル時処理View
	[SerializeField] Text debug_release_button;
	
	/// <summary>
	/// Either normal or talk mode. viewWillAppear saves positions and plays the intro fade only in
	/// normal mode, and viewDidAppear slides the UI back when it finds talk mode.
	/// </summary>
	private modeType mode;
	/// <summary>
	/// Both mode switches set this to true, and only the end of the return-to-normal tween clears
	/// it; touchesBegan ignores taps while it is true.
	/// </summary>
	private bool modeChg_touchFlg = false;
	/// <summary>
	/// setInitialPosition fills these with world positions; chgTalkMode overwrites them with local
	/// positions, which chgNomalMode then lerps back to.
	/// </summary>
	private Vector3 p_view_fotter;
	private Vector3 p_view_status;
	private Vector3 p_btn_menu;
	private Vector3 p_btn_store;
	
	/// <summary>
	/// Mirrors the result of systemClient.chkEDflg(), set together with the talk button's
	/// visibility.
	/// </summary>
	private bool noneEDFlg = false;
	/// <summary>
	/// Index of the tutorial page on screen; it starts at 0 on first launch and each tap adds one
	/// until page 5 ends the tutorial.
	/// </summary>
	private int tutoNo = 0;
	/// <summary>
	/// Subscription of the repeating idle-voice timer, with null meaning stopped; callers test for
	/// null before starting it so that only one subscription runs.
	/// </summary>
	private IDisposable waitVoiceTimer;
	private IDisposable anime_timer;
	
	/// <summary>
	/// Counts ordinary tap voices between prompts. voicePattern is 0 for a normal voice, 1 when the
	/// review voice is playing and 2 when the ad voice is playing, and audio_completion reads it
	/// when the clip ends.
	/// </summary>
	private int tapVoiceCount = 0;
	private int voicePattern = 0;
	/// <summary>
	/// Set true by imobileSdkAdsSpotDidReady; until then tapVoiceSelect can never take the ad-voice
	/// branch.
	/// </summary>
	private bool instADFlg;
	private float m_scale_per = 1.0f;
	float newstory_fx;
	float newstory_fy;
	float newstory_sx;
	float newstory_sy;
	
	private SystemClient systemClient;
	private Local_homeClient localHomeClient;
	
	/// <summary>
	/// Tutorial page objects; tuto_btn, tuto_pic and tuto_msg are indexed by page number 0 to 4.
	/// </summary>
	[SerializeField] GameObject tutoView;											//tuto用画面
	[SerializeField] GameObject[] tuto_btn;
	[SerializeField] GameObject[] tuto_pic;
	[SerializeField] GameObject[] tuto_msg;
	[SerializeField] GameObject tuto_label_newStoryName;							//new_story右用
	[SerializeField] GameObject tuto_label_coin;									//コイン数右用
	[SerializeField] GameObject tuto_label_spCoin;									//プレミアムコイン数右用
	
	GameObject canvas;														//親Canvas
	[SerializeField] GameObject particle_system;
	AppDelegate appDelegate;												//Appdelegate

	void Awake()
	{
		// Both objects are looked up by name, so the scene must contain a "Canvas" and an
		// "AppDelegate" with that component, or the next lines fail.
		canvas = GameObject.Find("Canvas");
		appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
		img_bg.transform.localScale = new Vector3(appDelegate.m_scale_per,appDelegate.m_scale_per,img_bg.transform.localScale.z);
		img_chara.transform.localScale = new Vector3(appDelegate.m_scale_per,appDelegate.m_scale_per,img_chara.transform.localScale.z);
		
		appDelegate.set_home_image();
		appDelegate.show_admob();
		// Update only calls audio_completion after voicePlay sets this to true.
		is_audio_playing = false;
		// The character starts fully transparent so that showObjectAnimation can fade it in.
		img_chara.GetComponent<CanvasGroup>().alpha = 0.0f;
		viewDidLoad();

		if ( debug_release_button != null && debug_release_button.IsActive ()) {
			debug_release_button.text = Model.DEBUG_FLG ? "Debug" : "Release";
		}
	}
	/// <summary>
	/// Start runs after Awake has finished viewDidLoad, so the appear steps always see the loaded
	/// database and the initialised mode.
	/// </summary>
	void Start()
	{
		viewWillAppear();
		viewDidAppear();
	}
	/// <summary>
	/// Removes the ad shown in Awake when the screen is torn down.
	/// </summary>
	void OnDestroy()
	{
		appDelegate.remove_admob();
	}

	bool is_audio_playing;
	/// <summary>
	/// The AudioSource has no end-of-clip callback here, so each frame checks whether the clip
	/// started by voicePlay has stopped. The flag is cleared first, so audio_completion runs once
	/// per clip.
	/// </summary>
	void Update()
	{
		if( is_audio_playing ) {
			AudioSource au = GetComponent<AudioSource>();
			if( au.isPlaying == false ) {
				is_audio_playing = false;
				this.audio_completion();
			}
		}
	}

	void showInformationAlert()
	{
		// alertFlg is consumed once: the alert version is saved and the flag cleared before
		// showing the dialog, whose OK button opens alerturl.
		if(appDelegate.alertFlg) {
			MyPlayerPrefs.SetString("key_localalert",appDelegate.alertversion);
			appDelegate.alertFlg = false;
			AlertViewOptions opt = new AlertViewOptions();
			opt.okButtonTitle		= "はい";
			opt.cancelButtonTitle	= "キャンセル";
			opt.okbuttonDelegate = delegate() {
				Application.OpenURL(appDelegate.alerturl);
			};
			AlertViewController.Show(null,appDelegate.alertmsg,opt);
		}
	}
	
	void footerLayout()
	{
		
	}
	
	//VC: viewdidload属性
	private void viewDidLoad()
	{
		// The ad plugin gets this GameObject's name as its observer; the full-screen spot
		// registered here is the one showAdnetAlert later shows.
		appDelegate.LogScreen("ホーム画面");
		IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);
		IMobileSdkAdsUnityPlugin.registerFullScreen("YOUR_IMOBILE_PUBLISHER_ID", "YOUR_IMOBILE_MEDIA_ID", "YOUR_IMOBILE_SPOT_ID");
		IMobileSdkAdsUnityPlugin.start("YOUR_IMOBILE_SPOT_ID");

		// Must exist before Start calls viewWillAppear, which reads the coin counts through it.
		systemClient = new SystemClient();

		//ローカルdb取得
		setCharaDB();
		// setCharaDB runs first because every voice choice reads localHomeClient.
		setCharaButton();
		
		//モード初期化
		mode = modeType.nomalMode;
		tapVoiceCount = 0;
		setCharaImage();
		// On first launch, all navigation and character buttons are disabled and tutorial page 0
		// is shown; only showTutorialView(5) enables them again.
		if(MyPlayerPrefs.GetInt("initialFlg") == Model.INITIAL_NO1) {
			//noneスタートの場合、フリーストーリーボタンタップ制御
			btn_free.GetComponent<Button>().enabled = false;
			btn_menu.GetComponent<Button>().enabled = false;
			btn_story.GetComponent<Button>().enabled = false;
			btn_store.GetComponent<Button>().enabled = false;
			btn_leftChara.GetComponent<Button>().enabled = false;
			btn_rightChara.GetComponent<Button>().enabled = false;
			btn_free.GetComponent<Button>().enabled = false;
			tutoNo = 0;
			showTutorialView(tutoNo);
		}
		
		// INITIAL_NO5 marks a finished tutorial; showTutorialView saves it at the end of the
		// tutorial.
		if(MyPlayerPrefs.GetInt("initialFlg") == Model.INITIAL_NO5) {
			showInformationAlert();
		}

		//BGM鳴らす
		Util.playBGM("mainBGM");
		setCharaBg();
	}
	
	private void viewWillAppear()
	{
		// The tutorial overlay has its own copies of the coin labels, so they are filled from the
		// main labels after these are set.
		SystemBean systemBean = systemClient.getAllData();
		label_coin.GetComponent<Text>().text = string.Format("{0}", systemBean.coin);
		label_spCoin.GetComponent<Text>().text = string.Format("{0}", systemBean.spcoin);

		tuto_label_coin.GetComponent<Text>().text = label_coin.GetComponent<Text>().text;
		tuto_label_spCoin.GetComponent<Text>().text = label_spCoin.GetComponent<Text>().text;
		getNewStoryName();		

		//ストーリーステージの有無を確認
		if(systemClient.chkEDflg()) {
			btn_talkmode.SetActive(true);
			noneEDFlg = true;
		} else {
			btn_talkmode.SetActive(false);
			noneEDFlg = false;
		}

		
		//トークモードでない場合 初期位置取得＆動きつける
		if(mode == modeType.nomalMode) {
			setInitialPosition();
			showObjectAnimation();
		}
	}
	
	/// <summary>
	/// When returning in talk mode, the BGM restarts and the hidden UI slides back; the idle timer
	/// starts only once the tutorial is complete.
	/// </summary>
	public void viewDidAppear() {
		if(mode == modeType.talkMode) {
			//BGM鳴らす
			Util.playBGM("mainBGM");
			chgNomalMode();
		}
		if(MyPlayerPrefs.GetInt("initialFlg") == Model.INITIAL_NO5) {
			startWaitVoiceTimer();
		}
	}
	
	/// <summary>
	/// Stops any voice and the idle timer so that neither keeps running once the screen is hidden.
	/// </summary>
	private void viewDidDisappear() {
		if(GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().Stop();
		}
		stopWaitVoiceTimer();
	}

	/// <summary>
	/// Page 5 ends the tutorial: it hides the overlay, enables the buttons again and saves
	/// INITIAL_NO5 so that touchesBegan stops taking the tutorial branch. For pages 0 to 4, a tap
	/// moving from page 2 to 3 hides the objects at index 2 and shows those at index 3. The null
	/// checks cover empty slots only, so each array needs at least five entries.
	/// </summary>
	private void showTutorialView(int tutoNum) {
		if(tutoNum == 5) {
			tutoView.SetActive(false);
			btn_free.GetComponent<Button>().enabled = true;
			btn_menu.GetComponent<Button>().enabled = true;
			btn_story.GetComponent<Button>().enabled = true;
			btn_store.GetComponent<Button>().enabled = true;
			btn_leftChara.GetComponent<Button>().enabled = true;
			btn_rightChara.GetComponent<Button>().enabled = true;
			MyPlayerPrefs.SetInt("initialFlg",Model.INITIAL_NO5);
		} else {
			tutoView.SetActive(true);
			img_bg.GetComponent<Button>().interactable = false;
			if((tutoNum-1)>= 0) {
				tuto_btn[tutoNum-1].SetActive(false);
				tuto_pic[tutoNum-1].SetActive(false);
				tuto_msg[tutoNum-1].SetActive(false);

			}
			if(tuto_btn[tutoNum] != null) {
				tuto_btn[tutoNum].SetActive(true);
			}
			if(tuto_pic[tutoNum] != null) {
				tuto_pic[tutoNum].SetActive(true);
			}
			if(tuto_msg[tutoNum] != null) {
				tuto_msg[tutoNum].SetActive(true);
			}
			// The background button stays non-interactable for 100 ms after each page change.
			Observable.Timer(TimeSpan.FromMilliseconds(100)).Subscribe(_ => img_bg.GetComponent<Button>().interactable = true);
		}
	}
	
	//一定時間で会話開始
	void startWaitVoiceTimer()
	{
		// The timer fires after 15000 ms, and RepeatUntilDestroy subscribes it again, so an idle
		// voice (row 1) plays every 15 s until the timer is disposed or this object is destroyed.
		waitVoiceTimer = Observable.Timer(TimeSpan.FromMilliseconds(15000)).RepeatUntilDestroy(this.gameObject).Subscribe(_ => {
			waitVoiceSelect();
		});
	}
	void stopWaitVoiceTimer()
	{
		if(waitVoiceTimer != null) {
			waitVoiceTimer.Dispose();
			waitVoiceTimer = null;
		}
	}



	private void anime_object()
	{
	}
	

	/// <summary>
	/// Over 0.4 s, the alpha goes from 0 to 1 while the local x moves from -10 to 0, for example to
	/// -5 at value 0.5.
	/// </summary>
	private void showObjectAnimation()
	{
		LeanTween.value(this.gameObject, (float value)=>{
			img_chara.GetComponent<CanvasGroup>().alpha = value;
			img_chara.GetComponent<RectTransform>().localPosition = new Vector3((-1.0f + value) * 10.0f , 0 );
		},0.0f,1.0f,0.4f).setEaseInOutQuart().setOnComplete(()=>{
		});
		
	}
	
	private void setInitialPosition()
	{
		p_view_status = view_status.transform.position;
		p_view_fotter = view_footer.transform.position;
		p_btn_menu = btn_menu.transform.position;
		p_btn_store = btn_store.transform.position;
	}

	/// <summary>
	/// Row 1 of the character's local table holds the idle voice, and row 2 holds the tap voice.
	/// </summary>
	private void waitVoiceSelect()
	{
		Local_homeBean localHomeBean = localHomeClient.getData(1);
		playVoice(localHomeBean.filePath);
	}
	
	/// <summary>
	/// The review branch is checked first. It needs the counter to equal REVIEWALERT_COUNT exactly
	/// and the review not yet accepted, and it resets the counter and sets pattern 1. Otherwise,
	/// once the counter reaches ADALERT_COUNT and an ad is ready, it plays the ad voice with
	/// pattern 2. All other taps add one to the counter and play a row-2 voice.
	/// </summary>
	private void tapVoiceSelect()
	{
		if(tapVoiceCount == Model.REVIEWALERT_COUNT && MyPlayerPrefs.GetBool("reviewalert_flg",false) == false) {
			//タップ3回アプリレビュー音声
			tapVoiceCount = 0;
			voicePattern = 1;
			string voiceName = string.Format( "{0}_review", Util.getCharaPath());
			playVoice(voiceName);
			return;

		} else if(tapVoiceCount >= Model.ADALERT_COUNT && instADFlg == true) {
			tapVoiceCount = 0;
			voicePattern = 2;
			string voiceName = string.Format("{0}_adnet",Util.getCharaPath());
			playVoice(voiceName);

		} else {
			tapVoiceCount++;
			Local_homeBean localHomeBean = localHomeClient.getData(2);
			playVoice(localHomeBean.filePath);
		}
	}
	
	
	
	/// <summary>
	/// The idle timer is stopped before playback so it can't start a second voice; audio_completion
	/// restarts it when the clip ends.
	/// </summary>
	private void playVoice(string voicePath)
	{
		Debug.Log("waitVoiceTimer");
		if(waitVoiceTimer != null) {
			stopWaitVoiceTimer();
		}
		voicePlay(voicePath);
	}

	/// <summary>
	/// OK acts only while voicePattern is still 1. It saves reviewalert_flg, so tapVoiceSelect
	/// never picks the review voice again. Cancel resets the pattern and restarts the idle timer.
	/// </summary>
	private void showReviewAlert()
	{
		GeneralAlertView v = GeneralAlertView.show_alert2_withCancel(
			"アプリレビューのおねがい\n\n"+
			"今後の参考にこのアプリのご意見をお願いします。"
			);
		v.action_ok_click = delegate( System.Collections.Generic.Dictionary<string, object> obj) {
			if(voicePattern == 1) {
				voicePattern = 0;
				MyPlayerPrefs.SetBool("reviewalert_flg",true);
					Application.OpenURL("https://review.example/app");
				}
		};
		v.action_cancel_click = delegate( System.Collections.Generic.Dictionary<string, object> obj) {
			voicePattern = 0;
			if(waitVoiceTimer == null) {
				startWaitVoiceTimer();
			}
		};
	}
	
	/// <summary>
	/// Shows the full-screen ad registered in viewDidLoad, then returns to normal voices and
	/// restarts the idle timer if it is stopped.
	/// </summary>
	private void showAdnetAlert()
	{
		IMobileSdkAdsUnityPlugin.show("YOUR_IMOBILE_SPOT_ID");
		voicePattern = 0;
		if(waitVoiceTimer == null) {
			startWaitVoiceTimer();
		}
	}
	
	
	//モード変更ボタン押下
	public void action_chgTalkmode() {
		chgTalkMode();
	}
	
	//トークモードに切り替え
	private void chgTalkMode()
	{
		// modeChg_touchFlg is not cleared here, so taps stay blocked until TalkScene loads.
		mode = modeType.talkMode;
		modeChg_touchFlg = true;
		
		Util.stopBGM();
		
		p_view_fotter = view_footer.transform.localPosition;
		p_view_status = view_status.transform.localPosition;
		p_btn_menu = btn_menu.transform.localPosition;
		p_btn_store = btn_store.transform.localPosition;
		
		// Over 0.2 s, the footer lerps to just below the canvas: with a canvas 1136 high and a
		// footer 100 high, its y ends at -568 - 50 = -618. The status view's y moves from the top
		// edge up by half its height. The menu and store buttons' x moves left past the canvas
		// edge by half their width. TalkScene loads when the tween completes.
		LeanTween.value(this.gameObject, (float value)=>{
			view_footer.transform.localPosition = Vector3.Lerp(p_view_fotter, new Vector3(p_view_fotter.x, -1 * canvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f - view_footer.GetComponent<RectTransform>().sizeDelta.y * 0.5f, p_view_fotter.z), value);
			
			view_status.transform.localPosition = new Vector3(p_view_status.x, canvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f + view_status.GetComponent<RectTransform>().sizeDelta.y * 0.5f * (value), p_view_status.z);
			
			btn_menu.transform.localPosition = new Vector3(-1 * canvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f - btn_menu.GetComponent<RectTransform>().sizeDelta.x * 0.5f * value, p_btn_menu.y, p_btn_menu.z);
			
			btn_store.transform.localPosition = new Vector3(-1 * canvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f - btn_store.GetComponent<RectTransform>().sizeDelta.x * 0.5f * value, p_btn_store.y, p_btn_store.z);

		},0,1,0.2f).setEaseInOutQuart().setOnComplete(()=>{
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TalkScene");
		});
	}
	
	//通常モードに切り替え
	private void chgNomalMode()
	{
		mode = modeType.nomalMode;
		modeChg_touchFlg = true;
		
		// Snapshots the current, off-screen positions. After a 0.2 s delay, they lerp back to the
		// saved p_ positions over 0.2 s, and then taps are allowed again.
		Vector3 n_view_fotter = view_footer.transform.localPosition;
		Vector3 n_view_status = view_status.transform.localPosition;
		Vector3 n_btn_menu = btn_menu.transform.localPosition;
		Vector3 n_btn_store = btn_store.transform.localPosition;
		
		LeanTween.delayedCall(0.2f, () => {
			LeanTween.value(this.gameObject, (float value)=>{
				view_footer.transform.localPosition = Vector3.Lerp(n_view_fotter, p_view_fotter, value);
				view_status.transform.localPosition = Vector3.Lerp(n_view_status, p_view_status, value);
				btn_menu.transform.localPosition = Vector3.Lerp(n_btn_menu, p_btn_menu, value);
				btn_store.transform.localPosition = Vector3.Lerp(n_btn_store, p_btn_store, value);
			},0,1,0.2f).setEaseInOutQuart().setOnComplete(()=>{
				modeChg_touchFlg = false;
			});
		});
	}
	
	//Voice再生
	private void voicePlay(string filename)
	{
		// Voices depend on the "sw_bgm" setting. An early return leaves is_audio_playing false, so
		// Update never calls audio_completion for this request.
		if(MyPlayerPrefs.GetBool("sw_bgm") == false) {
			return;
		}
		
		// A clip that is already playing is never interrupted; the new request is dropped.
		if(GetComponent<AudioSource>().isPlaying == true) {
			return;
		}
		
		GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sound/voice/homeVoice/" + filename);
		GetComponent<AudioSource>().Play();
		is_audio_playing = true;
	}

	/// <summary>
	/// Chooses what follows a voice from voicePattern: pattern 1 opens the review prompt, pattern 2
	/// shows the ad, and otherwise the idle timer restarts if it is stopped.
	/// </summary>
	void audio_completion() {
		is_audio_playing = false;
		if(voicePattern == 1) {
			showReviewAlert();
		} else if(voicePattern == 2) {
			showAdnetAlert();
		} else if(waitVoiceTimer == null) {
			startWaitVoiceTimer();
		}
	}
	
	public void action_freeButtonClicked()
	{
		Util.pushSE();
		appDelegate.LoadLevel2("FreeModeScene");
	}
	
	public void action_shopButtonClicked()
	{
		Util.pushSE();
		appDelegate.LoadLevel2("ShopScene");
	}
	
	//キャラ左へ
	public void action_chgChara_left()
	{
		if(GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().Stop();
		}

		// The index is not clamped here; it stays in range only because setCharaButton hides the
		// left button at index 0 and the right button at the last index.
		int chara_no = MyPlayerPrefs.GetInt("charamode",0);

		chara_no--;

		MyPlayerPrefs.SetInt("charamode",chara_no);

		chgCharaSetting(1);

	}
	
	//キャラ右へ
	public void action_chgChara_right()
	{
		if(GetComponent<AudioSource>().isPlaying) {
			GetComponent<AudioSource>().Stop();
		}

		int chara_no = MyPlayerPrefs.GetInt("charamode",0);

		chara_no++;

		MyPlayerPrefs.SetInt("charamode",chara_no);
		
		chgCharaSetting(2);
	}
	
	/// <summary>
	/// The database is reloaded first because the story name and later voices read the new
	/// character's data. A move of 1 slides the new character in from the left, and any other value
	/// slides it in from the right.
	/// </summary>
	private void chgCharaSetting(int move)
	{
		Util.pushSE();
		setCharaDB();
		getNewStoryName();
		setCharaBg();
		setCharaImage();
		setCharaButton();
		chgCharaAction(move);
	}
	
	//ストーリーボタン押下
	public void action_StoryButtonClicked()
	{
		Util.pushSE();
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene");
	}
	
	//メニューボタン押下
	public void action_MenuButtonClicked()
	{
		Util.pushSE();
		appDelegate.LoadLevel2("MenuScene");
	}

	//デバッグボタン押下
	public void action_DebugButtonClicked()
	{
		Util.pushSE();
		appDelegate.LoadLevel2("DebugScene");
	}

	/**
	  ***	キャラクター切り替えボタン設定
	 */
	private void setCharaButton()
	{
		// With three characters: index 0 shows only the right button, using index 1's "_right"
		// sprite; index 2 shows only the left button, using index 1's "_left" sprite; index 1
		// shows both. At index 0, entry 1 is read, so the list needs at least two entries.
		int no = MyPlayerPrefs.GetInt("charamode",0);
		
		List<CharaListDic> arrayList = Util.get_charalist_dic();

		CharaListDic c_dic;

		if( no == 0 ) {
			btn_leftChara.SetActive(false);
			btn_rightChara.SetActive(true);
			c_dic = arrayList[no+1];
			string strPath = string.Format("{0}_right", c_dic.path);
			btn_rightChara.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/chgchara/" + strPath);
		} else if(no == (arrayList.Count- 1)) {
			btn_leftChara.SetActive(true);
			btn_rightChara.SetActive(false);
			c_dic = arrayList[no-1];
			string strPath = string.Format("{0}_left", c_dic.path);
			btn_leftChara.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/chgchara/" + strPath);
		} else {
			btn_leftChara.SetActive(true);
			btn_rightChara.SetActive(true);
			int l_no = no - 1;
			int r_no = no + 1;
			c_dic = arrayList[l_no];
			string strPath = string.Format("{0}_left", c_dic.path);
			btn_leftChara.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/chgchara/" + strPath);
			c_dic = arrayList[r_no];
			strPath = string.Format("{0}_right", c_dic.path);
			btn_rightChara.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/chgchara/" + strPath);
		}
	}
	
	//ローカルDBインスタンス設定
	private void setCharaDB()
	{
		localHomeClient = new Local_homeClient(Util.getCharaResourceDB());
	}
	
	//次回ストーリー名設定
	private void getNewStoryName()
	{
		// The next stage ID comes from the character's system database, and its name comes from
		// the resource database; both labels show that name.
		tmpStageClient tmpClient = new tmpStageClient(Util.getCharaSystemDB());	//ローカルTmpClient初期化
		string sid = tmpClient.getNextStageID();														//現在進行中のステージID取得
		MSTstageClient sClient = new MSTstageClient(Util.getCharaResourceDB());								//ローカルstageClient初期化
		MSTstageBean sBean = sClient.getSelectData(sid);
		label_newStoryName.GetComponent<Text>().text = sBean.name;
		tuto_label_newStoryName.GetComponent<Text>().text = sBean.name;
	}
	
	//BG設定
	private void setCharaBg()
	{
		string strPath = string.Format("{0}/{1}@2x.jpg",Model.BGDIR, Util.getCharaBG());
		appDelegate.get_image(strPath,img_bg.GetComponent<Image>());
	}

	//キャラ設定
	private void setCharaImage()
	{
		// The body and face are separate images in the same character folder, loaded into
		// img_chara and img_face.
		string strPath = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaBody());
		appDelegate.get_image(strPath,img_chara.GetComponent<Image>());
		strPath = string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaFace());
		appDelegate.get_image(strPath,img_face.GetComponent<Image>());
	}

	//キャラ変更時、入れ替わり描写
	private void chgCharaAction(int move)
	{
		// Alpha is reset to 0 so that the new character fades in as it slides.
		img_chara.GetComponent<CanvasGroup>().alpha = 0.0f;

		if(move == 1) {
			LeanTween.value(this.gameObject, (float value)=>{
				// Only the local x is animated, from ±100 to 0; the local y and z stay.
				img_chara.transform.localPosition = new Vector3(-100 * (1 - value), img_chara.transform.localPosition.y, img_chara.transform.localPosition.z);
				img_face.transform.localPosition = new Vector3(-100 * (1 - value), img_face.transform.localPosition.y, img_face.transform.localPosition.z);
				img_chara.GetComponent<CanvasGroup>().alpha = (value);
			},0.0f,1.0f,0.2f).setEaseInOutQuart().setOnComplete(()=>{
			});
		} else {
			LeanTween.value(this.gameObject, (float value)=>{
				img_chara.transform.localPosition = new Vector3(100 * (1 - value), img_chara.transform.localPosition.y, img_chara.transform.localPosition.z);
				img_face.transform.localPosition = new Vector3(100 * (1 - value), img_face.transform.localPosition.y, img_face.transform.localPosition.z);	
				img_chara.GetComponent<CanvasGroup>().alpha = (value);
			},0.0f,1.0f,0.2f).setEaseInOutQuart().setOnComplete(()=>{
			});
		}
	}
	
	//タッチ開始
	public void touchesBegan()
	{
		// Until the tutorial is saved as finished, every tap only advances a page.
		if(MyPlayerPrefs.GetInt("initialFlg") != Model.INITIAL_NO5) {
			tutoNo++;
			showTutorialView(tutoNo);
			return;
		}
		
		//モード変更中に×
		if(modeChg_touchFlg == true) {
			return;
		}

		//再生中でなければ表示
		if(GetComponent<AudioSource>().isPlaying == false) {
			// The heart and voice run only while no clip is playing. The mouse position is
			// converted through the main camera, so a scene without a camera tagged MainCamera
			// fails here.
			Vector3 tapPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			showHeart(tapPosition);
			tapVoiceSelect();
		}
	}

	public void showHeart(Vector3 location)
	{
		//タップした場所にparticleオブジェクトを移動
		particle_system.transform.position = new Vector3(location.x,location.y, particle_system.transform.position.z);
		particle_system.GetComponent<ParticleSystem>().Play();
	}
	
	private void heartStop() {
	}

	private void imobileSdkAdsSpotDidReady(string value) {
		// The ad-voice branch of tapVoiceSelect depends on this flag.
		instADFlg = true;
	}
	
	// 広告が表示された時に呼ばれます
	private void imobileSdkAdsSpotDidShow(string value) {
	}
	
	// 広告がクリックされた時に呼ばれます
	private void imobileSdkAdsSpotDidClick(string value) {
	}
	
	//overlayまたはinterstitial広告がクローズした時に呼ばれます。
	private void imobileSdkAdsSpotDidClose(string value) {
	}
	
	//広告のロードが失敗しました時に呼ばれます
	private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason) {
	}

	private enum modeType {
		nomalMode = 0,
		talkMode = 1,
	}
}

/*
 * Runs the talk screen. Loading draws the background and character, registers the full-screen ad
 * spot, and sizes a progress bar from the counts of completed and released talk voices. A tap
 * while no voice plays shows a heart and plays the first playable voice. If that voice had not
 * been played before, it is marked and the bar refreshes. Once the ad spot is ready, a tap after
 * three voice taps plays a local clip instead, and Update polls the AudioSource so the ad shows
 * when that clip ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TalkViewController : MyMonoBehaviour {

    [SerializeField]
    private GameObject img_bg;

    [SerializeField]
    private GameObject img_chara;

    [SerializeField]
    private GameObject img_face;

    [SerializeField]
    private GameObject particle_system;

    [SerializeField]
    private GameObject view_voicerelease;

    [SerializeField]
    private GameObject btn_back;

    [SerializeField]
    private GameObject btn_collection;

    [SerializeField]
    private GameObject label_voicerelease;

    [SerializeField]
    private GameObject progress_voicerelease;

		[SerializeField]
		private GameObject btn_help;

		public GameObject collection_view;


		private bool modeChg_touchFlg;
		private Vector3 p_view_voicerelease;
		private Vector3 p_btn_back;
		private Vector3 p_btn_collection;
		private List<SysFreeBean> getListArray;
		/// <summary>
		/// Voice taps since the last ad clip; it is reset to 0 only when the ad clip plays.
		/// </summary>
		private int tapVoiceCount;
		/// <summary>
		/// Set to 1 while the ad clip plays, so audio_completion shows the ad; it is reset to 0
		/// afterwards.
		/// </summary>
		private int voicePattern;

		/// <summary>
		/// Set by imobileSdkAdsSpotDidReady; until then the ad clip cannot play and tapVoiceCount
		/// keeps counting.
		/// </summary>
		private bool instADFlg;

		private SysFreeClient sysFreeClient;
		private MSTfreeClient freeClient;
		private FreeStageClient voiceClient;
		/// <summary>
		/// Full bar size, captured before the first updateProgress, so every later width scales
		/// from the original rather than the last shrunken one.
		/// </summary>
		private Vector2 progress_size;
		public AppDelegate appDelegate;

		private void Awake(){
				appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
				// viewDidLoad runs in Awake, so the images, clients and bar are ready before
				// Start.
				viewDidLoad ();
		}

		// Use this for initialization
		void Start () {
				viewWillAppear ();
				viewDidAppear ();
		}

		/// <summary>
		/// AudioSource gives no end-of-clip callback, so Update polls isPlaying while this flag is
		/// set.
		/// </summary>
		private bool is_audio_playing = false;
	
		// Update is called once per frame
		void Update () {
				if (is_audio_playing) {
						AudioSource c_audioSource = GetComponent<AudioSource> ();
						if (!c_audioSource.isPlaying) {
								//Mediaが再生中ではない
								is_audio_playing = false;
								audio_completion ();
								
						}     
				}
		}

		private void showAdnetAlert(){
			IMobileSdkAdsUnityPlugin.show("YOUR_SPOT_ID");
		}
	
		private void viewDidLoad()
		{
		Util.playBGM ("talkBGM");
				appDelegate.LogScreen("トーク画面");
				this.tapVoiceCount = 0;

		IMobileSdkAdsUnityPlugin.addObserver (this.gameObject.name);
		IMobileSdkAdsUnityPlugin.registerFullScreen ("YOUR_PUBLISHER_ID", "YOUR_MEDIA_ID", "YOUR_SPOT_ID");
		IMobileSdkAdsUnityPlugin.start ("YOUR_SPOT_ID");
		
				string filepath = string.Format("{0}/{1}@2x.jpg",Model.BGDIR,Util.getCharaBG());
				appDelegate.get_image(filepath,img_bg.GetComponent<Image>());

				filepath = string.Format("{0}/{1}/{2}@2x.png",Model.CHARADIR,Util.getCharaPath(),Util.getCharaBody());
				appDelegate.get_image(filepath,img_chara.GetComponent<Image>());

				filepath = string.Format("{0}/{1}/{2}@2x.png",Model.CHARADIR,Util.getCharaPath(),Util.getCharaFace());
				appDelegate.get_image(filepath,img_face.GetComponent<Image>());


		voiceClient = new FreeStageClient (Util.getCharaResourceDB());
				sysFreeClient = new SysFreeClient ();
				freeClient = new MSTfreeClient ();


				// 演出用ゲージ初期化

				progress_size = this.progress_voicerelease.GetComponent<RectTransform>().sizeDelta;
				// Fixed bar color given as 0–255 components scaled to the 0–1 range Color expects.
				this.progress_voicerelease.GetComponent<Image>().color = new Color(232/255.0f,176/255.0f,7/255.0f);

				updateProgress();

				this.modeChg_touchFlg = false;
					
						
		}

		private void viewWillAppear()
		{
		}


		private void viewDidAppear()
		{

		}

		private void hiddenObject()
		{
				// Moves the panel to y equal to minus half the screen height minus its own height,
				// below the bottom edge, over 0.2 seconds.
				LeanTween.moveLocal(this.view_voicerelease,new Vector3(this.view_voicerelease.GetComponent<RectTransform>().localPosition.x,-Screen.height*0.5f - this.view_voicerelease.GetComponent<RectTransform>().sizeDelta.y,this.view_voicerelease.GetComponent<RectTransform>().localPosition.z),0.2f);

				btn_back.GetComponent<ButtonAnimeSet>().shrink_scale(0.15f,0.1f,null);
				btn_collection.GetComponent<ButtonAnimeSet>().shrink_scale(0.15f,0.1f,null);
			// Only the help button's shrink callback loads HomeScene, so the scene switch waits
			// for that animation.
			btn_help.GetComponent<ButtonAnimeSet> ().shrink_scale (0.15f, 0.1f, delegate {
				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
			});
		}

		private void updateProgress()
		{
				//  リリースされた会話check
				List<MSTfreeBean> list =  this.freeClient.getData(Util.getCharaID());
				FreeStageClient freeStageClient = new FreeStageClient(Util.getCharaResourceDB());
				List<FreeStageBean> freeStageList_all = new List<FreeStageBean>();

				List<FreeStageBean> freeStageList_compleate = new List<FreeStageBean>();
				List<FreeStageBean> freeStageList_released = new List<FreeStageBean>();

				for(int i = 0;i<list.Count;i++){
						MSTfreeBean categoryBean = list[i];
						List<FreeStageBean> freeStageList = freeStageClient.getTalkListData(categoryBean);

						foreach(FreeStageBean bean in freeStageList){
								freeStageList_all.Add(bean);
						}
						

						for(int j = 0;j < freeStageList.Count;j++){
								FreeStageBean freeBean = freeStageList[j];

								
								// getFlg 3 counts as both completed and released, getFlg 2 as
								// released only; other values count only toward the total.
								if(freeBean.getFlg == 3 ){
										freeStageList_compleate.Add(freeBean);
										freeStageList_released.Add(freeBean);
								}
								
								if(freeBean.getFlg == 2){
										freeStageList_released.Add(freeBean);
								}
						}

				}

				// Example: 4 completed of 10 released, with 25 in all, gives a bar 0.4 of full
				// width and a label showing 4 / 10 with 25 as the maximum. No released voices
				// gives an empty bar instead of dividing by zero.
				float value = freeStageList_released.Count == 0 ? 0f : (float)freeStageList_compleate.Count/(float)freeStageList_released.Count;
				this.progress_voicerelease.GetComponent<RectTransform>().sizeDelta = new Vector2(this.progress_size.x*value,this.progress_size.y);

				label_voicerelease.GetComponent<Text>().text = string.Format("{0} / {1}（最大{2}）",freeStageList_compleate.Count,freeStageList_released.Count,freeStageList_all.Count);
				
		}

		public void showHeart(Vector3 location)
		{
				particle_system.transform.position = new Vector3(location.x,location.y,particle_system.transform.position.z);
				particle_system.GetComponent<ParticleSystem>().Play();
		}

		private void talkVoice(){


				getListArray = sysFreeClient.getVoiceData();
				//再生するボイスはない
				if (this.getListArray.Count == 0) {
						errorAlert();
						return;
				}
				
				// The tap position is converted from screen to world coordinates; showHeart keeps
				// the particle system's own depth.
				Vector3 location = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				this.showHeart(location);

				// Example with the ad ready: taps one to three play voices and raise the count to
				// 3, and the fourth plays the ad clip and resets the count.
				if (this.tapVoiceCount >= 3 && this.instADFlg)
				{
						this.tapVoiceCount = 0;
						this.voicePattern = 1;
						string filename = string.Format("{0}_adnet",Util.getCharaPath());
						this.localPlay(filename);							
				}
				else
				{

				this.tapVoiceCount += 1;
				// Only the first playable voice is looked up, through its category's table name
				// and stage number.
				SysFreeBean bean = this.firstObject(getListArray);

				
				MSTfreeBean freeBean = freeClient.getData(Util.getCharaID(),bean.categoryNo);
				List<FreeStageBean> list = voiceClient.getTalkData(freeBean.tbName,bean.stageNo);
				FreeStageBean voiceBean = this.firstObject(list);

				string path = string.Format("{0}/{1}/{2}.mp3",Model.TALKVOICEDIR,Util.getCharaPath(),voiceBean.voicePath);
				UnityEngine.Debug.Log(path);
				appDelegate.voicePlay(path);

						


						// すでに再生済みだったらリターン
						if (sysFreeClient.chkTalkVoice(Util.getCharaID(), bean.categoryNo, bean.stageNo))
						{
								return;
						}
						//UpdateStatusflg
						sysFreeClient.updTalkData(bean.categoryNo,bean.stageNo);


						// The bar is refreshed only when a voice has just been marked as played.
						updateProgress ();
				}
		}

		private void errorAlert()
		{
				GeneralAlertView.show_alert ("再生できるボイスがありません。\nチャレンジモードをクリアしてボイスを増やしてね");
		}

		private void localPlay(string filename)
		{
				if (GetComponent<AudioSource>().isPlaying) {
						is_audio_playing = false;
						GetComponent<AudioSource> ().Stop ();    
				}

				GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sound/voice/homeVoice/" + filename);
				GetComponent<AudioSource>().Play();
				// Set after Play, so later Update frames watch this clip until it ends.
				is_audio_playing = true;
		}

		private void audio_completion()
		{
				is_audio_playing = false;
				
				// Only the ad clip (voicePattern 1) leads to the ad; a finished voice does nothing
				// more.
				if(this.voicePattern == 1)
				{
						this.voicePattern = 0;
						this.showAdnetAlert();
						return;
				}
		}

		public void touchesBegan()
		{
				UnityEngine.Debug.Log ("kitayo");
				// Taps are ignored while modeChg_touchFlg is set or while appDelegate reports a
				// voice playing.
				if (this.modeChg_touchFlg)
				{
						return;
				}


				if(!appDelegate.is_voice_play()){
						talkVoice();
				}


		}
	
		public void action_help(){
				Util.playSE("se_push3");

				Dictionary <string,string>message = new Dictionary <string,string>(){
						{"title","トークモード"},
						{"message","トークチャレンジモードでクリアしたボイスをしゃべらすことができます。\n彼女をタップしてボイスを集めよう。めざせコンプリート！"}
				};
				
				GeneralAlertView.show_Helpalert (message);
		}

		public void action_back(){

				Util.stopBGM ();
		hiddenObject ();
		}

		public void action_collection(){


				Util.playSE("se_push3");
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("CollectionScene");
		}
	

		/// <summary>
		/// Among the ad callbacks, only the ready event has an effect: it enables the ad clip in
		/// talkVoice.
		/// </summary>
		private void imobileSdkAdsSpotDidReady(string value)
		{
				this.instADFlg = true;

		}
		
		private void imobileSdkAdsSpotDidShow(string value)
		{
		}
		
		private void imobileSdkAdsSpotDidClick(string value)
		{
		}
		
		private void imobileSdkAdsSpotDidClose(string value)
		{
		}
		
		private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason)
		{
		}
}

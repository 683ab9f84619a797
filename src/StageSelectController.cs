/*
 * Builds the story stage list from the stored stage rows. The first row becomes the detailed cell
 * wired to action_stage, and every later row a cell that only shows a refusal alert. Tapping the
 * first stage refuses it if it has a stored score and asks for coins when it is paid and not yet
 * gotten. Otherwise it confirms play, or for a stage with a master high score offers a 1000-coin
 * skip that carries that score over. A server version, fetched while the list is built, decides in
 * startStage whether the stage's zip is downloaded again before the play scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System;
using System.IO;
using System.Collections.Generic;

using UniRx;
using UnityEngine.SceneManagement;

public class StageSelectController : MyMonoBehaviour,DownloadViewListener
{


    [SerializeField]
    private GameObject scroll_contents;

		[SerializeField]
		private GameObject image_background;

		/// <summary>
		/// All stored stage rows, read once in Awake; set_tableview makes index 0 the playable
		/// stage.
		/// </summary>
		private List<tmpStageBean>stageArray;
		private	MSTstageClient mstClient;
		private	tmpStageClient tmpStageClient;
		private	tmpStageBean tmpStageBean;


		/// <summary>
		/// Server script version for the first stage; it is null until the request answers and
		/// stays null on failure or when offline.
		/// </summary>
		private string nowVersion;
		private AppDelegate appDelegate;

		private void Awake(){
				appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
				appDelegate.show_admob ();

				mstClient = new MSTstageClient (Util.getCharaResourceDB());
				tmpStageClient = new tmpStageClient (Util.getCharaSystemDB());
				stageArray  = tmpStageClient.getAllData ();


				string filepath = string.Format("{0}/{1}@2x.jpg",Model.BGDIR,"rh_entrance");
				appDelegate.get_image(filepath,image_background.GetComponent<Image>());

		}

		public void show_help(){
				Dictionary <string,string>message = new Dictionary <string,string>(){
						{"title","ストーリーモード"},
						{"message","あなたと彼女を駆け巡る物語を楽しむことができます。ストーリーはクリアランクで変化していきます。最高の結末か、はたまた最悪の結末か、それを握るのはあなたの指にかかってきます！"}
				};

				GeneralAlertView.show_Helpalert (message);
		}

		// Use this for initialization
		void Start () {
				set_tableview ();
		}

		void Update () {
		}
	

	

		private void set_tableview()
    {
			UnityEngine.Debug.Log (("kitayo" + stageArray.Count));

				for (int i = 0;i< stageArray.Count;i++) {
						// Only the first row gets the detailed cell that calls action_stage; the
						// rest are built from StageReleaseCell.
						if(i==0){
								GameObject prefab = Resources.Load("Prefabs/SelectNewCell") as GameObject;  
								GameObject cellObject = GameObject.Instantiate(prefab); 

								StageNewCell cell = cellObject.GetComponent<StageNewCell>();
								cell.index = i;
								tmpStageBean = stageArray[0];
								MSTstageBean areaBean = mstClient.getSelectData(tmpStageBean.stageID);

								cell.set_title(areaBean.descript);
								cell.set_coin("" + areaBean.coin);
								cell.set_image(areaBean.imgPath);
								cell.set_levelimage("story_lv" + areaBean.level + "@2x");
								cell.set_missimage("story_miss" + areaBean.missCnt + "@2x");

								cell.action = delegate(int section, int index){
										this.action_stage(0);


								};
								// A getFlg of 1 or a coin cost of 0 shows a cost of 0. This
								// matches action_stage, which asks for coins only when coin is
								// nonzero and getFlg is 0.
								if(areaBean.getFlg == 1 || areaBean.coin == 0){
										cell.set_coin("0");
								}

								// Reset before the request, so startStage skips the version
								// comparison unless this request answers.
								nowVersion = null;
								if(Util.canReachability()){
										ApiGetScriptVersion(areaBean.stageID);
								}

								cellObject.transform.SetParent(scroll_contents.transform,false);
						}else{
								GameObject prefab = Resources.Load("Prefabs/StageReleaseCell") as GameObject;  
								GameObject cellObject = GameObject.Instantiate(prefab); 
								cellObject.transform.SetParent(scroll_contents.transform,false);

								StageReleaseCell cell = cellObject.GetComponent<StageReleaseCell>();
								cell.index = i;
								tmpStageBean = stageArray[i];
								MSTstageBean areaBean = mstClient.getSelectData(tmpStageBean.stageID);
								cell.set_title(areaBean.descript);
								cellObject.transform.SetParent(scroll_contents.transform,false);

								cell.action = delegate(int section, int index){
								
										GeneralAlertView.show_alert ("過去のステージはプレイできません");
								};
						}

				}
		
		}


		public void baseBackButtonDidClicked(){
				Util.closeSE ();
				appDelegate.LoadLevel2 ("HomeScene");

		}

		void action_stage(int sender){
			
				tmpStageBean = stageArray [sender];
				MSTstageBean mstBean = mstClient.getSelectData (tmpStageBean.stageID);

				// A nonzero stored score on the row refuses play with the same alert the later
				// rows show.
				if (tmpStageBean.score != 0) {
						GeneralAlertView.show_alert ("過去のステージはプレイできません");
						return;
				}


				// Payment is needed only when the stage costs coins and getFlg is 0; useCoin
				// deducts the coins and starts the stage.
				if (mstBean.coin != 0 && mstBean.getFlg == 0) {
						GeneralAlertView alert = GeneralAlertView.show_alert2 ("このストーリーを解放するにはコインが " + mstBean.coin + " 必要です");
						alert.action_ok_click = delegate(Dictionary <string,object> obj) {
								this.useCoin(mstBean);
						};

						return;
				}



				// A zero master score gives a plain confirmation; otherwise the rank and high
				// score are shown with a skip option.
				if (mstBean.score == 0) {
						GeneralAlertView alert = GeneralAlertView.show_alert2 ("このステージをプレイしますか？");
						alert.action_ok_click = delegate(Dictionary <string,object> obj) {
								this.startStage (mstBean,false);
						};
				} else {
			
						string rank = "--";
						// Rank points map back to letters; a value that matches no RANKPOINT
						// constant shows --.
						switch (mstBean.rank) {
						case Model.RANKPOINT_S:
								rank = "S";
								break;
						case Model.RANKPOINT_A:
								rank = "A";
								break;
						case Model.RANKPOINT_B:
								rank = "B";
								break;
						case Model.RANKPOINT_C:
								rank = "C";
								break;	
						default:
								rank = "--";
								break;	
						}
						
				// The format string holds a literal backslash-n, which the next line turns into a
				// newline. For rank A and score 850, the text ends with the rank line, a line
				// break, then 850.
				string message = string.Format ("{0}ランク　　：{1}" + "\\nハイスコア：{2}", "このステージをプレイしますか？\nこのステージは１度クリアしています。\nハイスコアを引き継いでタイピングをスキップすることもできます。\n\n", rank, mstBean.score);
				message = message.Replace ("\\n", "\n");
				GeneralAlertView alert = GeneralAlertView.show_alert3_withSkip (message);
						alert.action_ok_click = delegate(Dictionary <string, object> obj) {
								this.startStage (mstBean,false);
						};			
						alert.action_skip_click = delegate(Dictionary <string, object> obj) {
								UnityEngine.Debug.Log("スキップボタン押下");
							
								// Coins are re-read from storage; a skip costs 1000 coins,
								// deducted before startStage runs with skipFlg true.
								var systemClient = new SystemClient();
								SystemBean fileBean = systemClient.getAllData();
								bool isInvalidAccess = false;

								if(fileBean.coin < 1000){
										isInvalidAccess = true;
								}
								
								if(isInvalidAccess){
										GeneralAlertView.show_alert ("コインが足りません");
										
								}else{
									systemClient.updateCoin(fileBean.coin - 1000);
									this.startStage (mstBean,true);
								}

						};
				}				
		}

		private void ApiGetScriptVersion(string stageID){

				string baseurl;
				if (Model.DEBUG_FLG) {
						baseurl = "http://dev.story-server.example/lovetyping/";
				} else {
						baseurl = "https://app.story-server.example/lovetyping/";
				}

				string url = string.Format ("{0}{1}{2}/{3}", baseurl,"html/json/",Util.getCharaPath(),"getScript.php?stageID="+stageID);


				// Runs asynchronously: the body is parsed as a JSON array and the version field of
				// the element firstObject returns is stored. Errors are only logged and leave
				// nowVersion null.
				ObservableWWW.Get (url).Subscribe ((body) => { 

						UnityEngine.Debug.Log ("json:" + body);

						List<System.Object> list = MiniJSON.Json.Deserialize (body) as List<System.Object>;
						Dictionary<string,System.Object> dict = firstObject (list) as Dictionary<string,System.Object>;
						this.nowVersion = dict ["version"].ToString ();
						
					
			}, (Exception ex) => {
			
						UnityEngine.Debug.LogException (ex);

					
			});
				
				
		}



	
		private void startStage(MSTstageBean bean,bool skipFlg){
				
				Util.stopBGM ();
				// The stage row is inserted and the appDelegate fields are set before the download
				// check, so they are in place on every path below, including the offline return.
				tmpStageClient stageClient = new tmpStageClient (Util.getCharaSystemDB());
				stageClient.insertStage (bean.stageID);
				appDelegate.stageBean = bean;
				appDelegate.modeID = Model.PLAYINGMODE_STORY;
				appDelegate.skipFlg = skipFlg;


				if (skipFlg) {
						appDelegate.skip_score = bean.score;
				}


				// A new download is forced only when a local version row exists, the server
				// version has arrived and the two differ.
				bool isNewDownload = false;
				//バージョンチェック
			
				if (Util.canReachability ()) {
						ScriptVersionClient verClient = new ScriptVersionClient (Util.getCharaSystemDB());
						ScriptVersionBean verBean = verClient.getStageListData (bean.stageID);
						// Compared only once the server has answered with its version.
						if (verBean != null && this.nowVersion != null) {
								UnityEngine.Debug.Log ("バージョン -> " + verBean.version);
								UnityEngine.Debug.Log ("Rバージョン -> " + this.nowVersion);

								if (verBean.version != this.nowVersion) {
										isNewDownload = true;
								}
						}
				}
			
		string root_dirpath = Model.STORYDIR + "/" + Util.getCharaPath();

				string stagedir = root_dirpath + "/" + bean.stageID;
		
				
				// A missing stage folder or a changed version downloads the zip into the character
				// folder; otherwise the play scene loads at once through the method the download
				// view also calls.
				if (!Directory.Exists (stagedir) || isNewDownload) {
					

						string baseurl;
						if (Model.DEBUG_FLG) {
								baseurl = "http://dev.story-server.example/lovetyping/";
						} else {
								baseurl = "https://app.story-server.example/lovetyping/";
						}

						string url = string.Format ("{0}{1}{2}/{3}.zip", baseurl,"stage_download/",Util.getCharaPath(),bean.stageID);
						DownloadView view = DownloadView.initWithUrl (url, root_dirpath, Model.DLTYPE_ZIP);
						view.listener = this;

						// The view is created before this check but is shown only when the network
						// is reachable.
						if(!Util.canReachability()){
								Util.showAlert ("通信エラー", "ネットワークに接続できませんでした。");
								return;
						}
						
						view.show ();
						
				} else {
						this.DownloadViewDelegate_buttonClicked ();
				}
		}


		/// <summary>
		/// Called as the DownloadViewListener callback and directly from startStage; it hides the
		/// ad before loading the play scene.
		/// </summary>
		public void DownloadViewDelegate_buttonClicked()
		{
				UnityEngine.Debug.Log ("DownloadViewDelegate_buttonClicked");
			appDelegate.remove_admob();
				appDelegate.LoadLevel("StagePlayScene");
		}
		
		
		public void DownloadViewDelegate_finish()
		{
				UnityEngine.Debug.Log ("DownloadViewDelegate_finish");
		}


		private void useCoin(MSTstageBean bean){
				var systemClient = new SystemClient();
				SystemBean fileBean = systemClient.getAllData();
				bool isInvalidAccess = false;

				// Same check as the skip path, using the stage's own coin cost; holding exactly
				// that many coins is enough.
				if(fileBean.coin < bean.coin){
						isInvalidAccess = true;
				}
				
				if(isInvalidAccess){
						GeneralAlertView.show_alert ("コインが足りません");
						
				}else{
					systemClient.updateCoin(fileBean.coin - bean.coin);
					this.startStage (bean,false);
				}
		}



		/// <summary>
		/// Each navigation button plays a sound and hides the ad before loading its scene.
		/// </summary>
		public void baseChartButtonDidClicked ()
		{
				Util.playSE ("se_push");
				appDelegate.remove_admob();
				appDelegate.LoadLevel2 ("ScenarioChartScene");
		}

		public void baseListButtonDidClicked ()
		{

				Util.playSE ("se_push");

				appDelegate.remove_admob();
				appDelegate.LoadLevel2 ("StageListScene");
		}

		public void baseCgButtonDidClicked ()
		{
				
				Util.playSE ("se_push");
				appDelegate.remove_admob();
				appDelegate.LoadLevel2("CGListScene");
		}
}

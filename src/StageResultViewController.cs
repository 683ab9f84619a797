/*
 * Finishes a cleared stage by turning the rank into rank points, storing the score, and choosing
 * and inserting the next stage by comparing summed stage scores with release thresholds. OK adds
 * the earned coins and returns home. Retry spends 10 SP coins. With fewer than 10, a purchase that
 * adds 10 is offered, then retry spends them again. A retry resets this stage's points, undoes the
 * next-stage insert and reloads the play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EasyMotion2D;

public class StageResultViewController : BaseResultViewController {

		private int rankScore;

		protected override void viewDidLoad ()
		{
				base.viewDidLoad ();
				baseStageButtonView ();
				appDelegate.setup_purchase();

				// Rank 1, 2 and 3 map to B, A and S points; 0 or any other value keeps C points.
				rankScore = Model.RANKPOINT_C;
				switch (rank) {
				case 1:
					rankScore = Model.RANKPOINT_B;
					break;
				case 2:
					rankScore = Model.RANKPOINT_A;
					break;
				case 3:
					rankScore = Model.RANKPOINT_S;
					break;
				default:
					break;
				}

				// saveScore runs before nextStage, which reads back the tmpStageClient rows that
				// saveScore has just updated.
				saveScore ();
				nextStage ();
				
		}
	

		
	

		private void saveScore(){

				// A score of 0 is stored as 1, so the saved score is at least 1.
				if (score == 0) {
						score = 1;
				}
				tmpStageClient.updateStage (stageID, rankScore);
				sysStageClient.insertStageData (Model.CATEGORY_STAGE, stageID, score, rankScore);

		}

		private void nextStage(){
				MSTstageReleaseClient releaseClient = new MSTstageReleaseClient (Util.getCharaResourceDB());
				MSTstageReleaseBean bean = releaseClient.getSelectData (stageID);

				// A zero first threshold inserts okNextID unconditionally; otherwise the score
				// field of every stored stage row is summed.
				if (bean.releaseScore1 == 0) {
						tmpStageClient.insertStage (bean.okNextID);
						g_nextStage = bean.okNextID;
				} else {
						int totalScore = 0;
						List <tmpStageBean> tmpStageList = tmpStageClient.getAllData ();
						for (int i = 0; i < tmpStageList.Count; i++) {
								tmpStageBean areaBean = tmpStageList [i];
								totalScore += areaBean.score;
						}

						// Example with releaseScore1 300 and releaseScore2 150: a total of 350
						// picks okNextID, 200 picks ng1NextID and 100 picks ng2NextID. With
						// releaseScore2 0, any total under 300 picks ng1NextID.
						if (totalScore >= bean.releaseScore1) {
								tmpStageClient.insertStage (bean.okNextID);
								g_nextStage = bean.okNextID;
						} else {

								if (bean.releaseScore2 == 0) {
										tmpStageClient.insertStage (bean.ng1NextID);
										g_nextStage = bean.ng1NextID;
								} else {

										if (totalScore >= bean.releaseScore2 && totalScore < bean.releaseScore1) {
												tmpStageClient.insertStage (bean.ng1NextID);
												g_nextStage = bean.ng1NextID;
										} else {
												tmpStageClient.insertStage (bean.ng2NextID);
												g_nextStage = bean.ng2NextID;
										}
								}
						}
				}
		}

		void AlertDelegate_pushButton ()
		{
				this.retry ();
		}

		void AlertDelegate_selectOKButton ()
		{

		}


		protected override void okButtonDidClicked ()
		{
				base.okButtonDidClicked ();
				systemClient.updateCoin(sysBean.coin+getcoin);
				Util.stopBGM();

				// Both retry keys are removed only when the retry flag is present.
				if (MyPlayerPrefs.GetBool ("tmp_retryFlg", false) == true) {
						MyPlayerPrefs.DeleteKey ("tmp_retryFlg");
						MyPlayerPrefs.DeleteKey ("tmp_score");
				}
				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("HomeScene");
		}
	

	

		protected override void retryButtonDidClicked ()
		{
				base.retryButtonDidClicked ();
				// With fewer than 10 SP coins, a purchase offer replaces the retry confirmation.
				if (sysBean.spcoin < 10) {
						noneSPcoin ();
						return;
				}

		

				GeneralAlertView alert = GeneralAlertView.show_alert2 ("ストーリーはスコア次第で変わっていきます。\nSPコインを１０枚使用してリトライしますか？");
				alert.action_ok_click = delegate (Dictionary <string, object>obj) {
						this.retry ();
				};
		}

		private void retryDelData(){
				// Resets this stage's stored points to 0 and passes g_nextStage, chosen in
				// nextStage, to resetDeleteData.
				tmpStageClient.updateStage (stageID, 0);
			tmpStageClient.resetDeleteData (g_nextStage);
		}

		private void retry(){
				
			MyPlayerPrefs.SetBool ("tmp_retryFlg",true);
				Util.stopBGM();
				retryDelData ();
				systemClient.updateSpCoin (sysBean.spcoin - 10); 
				appDelegate.playdata.retry = true;
				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("StagePlayScene");
		}

		private void noneSPcoin(){
				GeneralAlertView alert = GeneralAlertView.show_alert2 ("ストーリーはスコア次第で変わっていきます。\nリトライするにはSPコインが１０枚必要です。\nSPコインを購入してリトライしますか？");
				alert.action_ok_click = delegate (Dictionary <string, object>obj) {
		
						this.startPayment();
			
				};
		}



		private void startPayment(){
				appDelegate.get_purchase("typing_heart1",delegate (string item_code) {
						// Only a callback for the same item code sets that key to false and
						// credits the coins.
						if(item_code == "typing_heart1"){
								MyPlayerPrefs.SetBool(item_code,false);

							finishAddData();
						}

				});
		}

		private void finishAddData(){
				// sysBean is read again before adding 10 and again afterwards, so the label and
				// retry's later deduction both use the stored count.
				sysBean = systemClient.getAllData ();
				systemClient.updateSpCoin (sysBean.spcoin + 10);
				sysBean = systemClient.getAllData ();
				label_spCoin.GetComponent<Text>().text = "" + sysBean.spcoin;
				Debug.Log (" base.sysBean.spcoin"  + sysBean.spcoin);

				GeneralAlertView alert = GeneralAlertView.show_alert ("正常に購入されました。\n「はい」ボタンを押すとステージをリトライします");
				alert.action_ok_click = delegate (Dictionary <string, object>obj) {

						this.retry ();

				};
		}
}

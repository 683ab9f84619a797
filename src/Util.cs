/*
 * Offers static helpers used across scenes: a lazily built two-entry character table, an OK alert
 * dialog, an inclusive random range, sprite loading from Resources, a reachability check, and
 * sound calls forwarded to the AppDelegate component. Each character getter builds the table on
 * first use, reads the CHARA_MODE preference and uses it as the list index, so a change to that
 * preference takes effect on the next call. The sound helpers look up the AppDelegate object by
 * name on every call.
 */
using UnityEngine;
using System.Collections.Generic;


public class Util
{
	/// <summary>
	/// Shared by all the character getters and filled once by init_charalist; null means the table
	/// is not built yet.
	/// </summary>
	static List<CharaListDic> charalist = null;

	static void init_charalist()
	{
		// The null check makes repeated calls keep the existing list.
		if (charalist == null) {
			charalist = new List<CharaListDic> ();
			CharaListDic dic = new CharaListDic();
			// Entry order matters: positions 0 and 1 are the CHARA_MODE values, and charaID 10 or
			// 20 is what getCharaID returns.
			dic.charaID = 10;
			dic.name = "白鳥理沙";
			dic.path = "risa";

			dic.systemDB = "system_risa.sqlite";
			dic.resourceDB = "resource_risa.sqlite";

			dic.bg = "seitokai_dt";
			dic.body = "risa_summer";
			dic.face = "kao_nomal";

			dic.typingReady = "risa_typing_ready";
			dic.typingMiss = "risa_typing_miss";
			dic.typingFailed = "risa_typing_failed";
			dic.typingGameover = "risa_typing_gameover";

			dic.typingMiss_voicestr = "なに？聞こえなかったわ";

			charalist.Add (dic);

			// A new CharaListDic is created before the second entry is filled; if CharaListDic is
			// a class, reusing the first object would also change the entry already added.
			dic = new CharaListDic();
			dic.charaID = 20;
			dic.name = "及川栞";
			dic.path = "siori";

			dic.systemDB = "system_siori.sqlite";
			dic.resourceDB = "resource_siori.sqlite";

			dic.bg = "kyousitu_dt";
			dic.body = "siori_summer";
			dic.face = "siori_nomal";

			dic.typingReady = "siori_typing_ready";
			dic.typingMiss = "siori_typing_miss";
			dic.typingFailed = "siori_typing_failed";
			dic.typingGameover = "siori_typing_gameover";

			dic.typingMiss_voicestr = "な、な、なんですか？";

			charalist.Add (dic);
		}
	}

	/**
	 * iOSダイアログ
	 * 
	 * @param title タイトル
	 * @param message メッセージ本文
	 */
	public static void showAlert(string title, string message)
	{
		// Shows a dialog whose only button is the cancel button labelled OK.
		AlertViewOptions options = new AlertViewOptions ();
		options.cancelButtonTitle = "OK";
		AlertViewController.Show (title, message, options);
	}

	/**
	 * 範囲内ランダム
	 * 
	 * @param startNo 開始値
	 * @param endNo 終了値（含む）
	 * @return 乱数
	 */
	public static int getRandom(int startNo, int endNo)
	{
		// Random.Range with int bounds excludes its maximum, so adding one makes endNo reachable:
		// for (3, 5), Range(0, 3) yields 0 to 2 and adding 3 gives 3 to 5; when startNo equals
		// endNo the result is startNo.
		return UnityEngine.Random.Range (0, ((endNo + 1) - startNo)) + startNo;
	}

	public static string getRetina(string name)
	{
		// Returns an empty string for every name.
		return string.Empty;
	}


	/**
	 * Get Image [Load From File]
	 * @param path 画像PATH
	 * @return png画像
	 */
	public static Sprite getPngImagePath(string path){

		// Resources.Load takes a path under a Resources folder without an extension and returns
		// null when nothing matches, so this method and getJpgImagePath load in the same way.
		Sprite DSprite =
			Resources.Load<Sprite>("Images/" + path);
		return DSprite;
	}
	/**
	 * Get Image [Load From File]
	 * @param path 画像PATH
	 * @return jpg画像
	 */
	public static Sprite getJpgImagePath(string path){

		Sprite DSprite =
			Resources.Load<Sprite>("Images/" + path);
		return DSprite;
	}

	public static bool canReachability()
	{
		// With no stored value the default NO_REACHABILITY applies, so the result is false until
		// some other value has been saved.
		if(MyPlayerPrefs.GetInt(Model.REACHABILITY, Model.NO_REACHABILITY) == Model.NO_REACHABILITY)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// ボタン押下SE
	/// </summary>
	public static void pushSE()
	{
		// GameObject.Find searches active objects by name on each call; without an active object
		// named AppDelegate, GetComponent is called on null and throws NullReferenceException.
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.sePlay ("se_push");
	}
	/// <summary>
	/// 戻るボタンSE
	/// </summary>
	public static void closeSE()
	{
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.sePlay ("se_back");
	}
	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="sound">Sound.</param>
	public static void playSE(string sound)
	{
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.sePlay (sound);
	}
	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	/// <param name="sound">Sound.</param>
	public static void playBGM(string sound)
	{
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.bgmPlay (sound);
	}
	/// <summary>
	/// BGMをstop
	/// </summary>
	public static void stopBGM()
	{
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.bgmStop();
	}
	/// <summary>
	/// BGMをpause
	/// </summary>
	public static void pauseBGM()
	{
		AppDelegate appDelegate = GameObject.Find ("AppDelegate").GetComponent<AppDelegate> ();
		appDelegate.bgmPause ();
	}
	//CHARA
	public static int getCharaID()
	{
		// Guards against use before the table exists; init_charalist repeats the null check
		// itself.
		if (charalist == null) {
			Util.init_charalist();
		}
		// A CHARA_MODE value other than 0 or 1 is outside the two-entry list and makes the indexer
		// throw ArgumentOutOfRangeException.
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.charaID;
	}

	/// <summary>
	/// Each getter below repeats getCharaID's steps and differs only in the field of the selected
	/// entry it returns.
	/// </summary>
	public static string getCharaPath()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.path;
	}
	public static string getCharaName()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.name;
	}

	public static string getCharaSystemDB()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		// Gives the system database file of the selected character, so index 1 gives the second
		// entry's file.
		return dic.systemDB;
	}
	public static string getCharaResourceDB()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.resourceDB;
	}

	public static string getCharaBG()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.bg;
	}
	public static string getCharaBody()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.body;
	}
	public static string getCharaFace()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.face;
	}

	public static string getTypingReady()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.typingReady;
	}
	public static string getTypingMiss()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.typingMiss;
	}
	public static string getTypingMissVoiceStr()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.typingMiss_voicestr;
	}

	public static string getTypingFailed()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.typingFailed;
	}

	public static string getTypingGameover()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		int mode = MyPlayerPrefs.GetInt (Model.CHARA_MODE);
		CharaListDic dic = charalist [mode];
		return dic.typingGameover;
	}

	public static List<CharaListDic> get_charalist_dic()
	{
		if (charalist == null) {
			Util.init_charalist();
		}
		// Returns the shared list itself, so a change made by a caller is seen by every getter.
		return charalist;
	}
}

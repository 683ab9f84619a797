/*
 * Gathers the constants shared across the program: advertising and affiliate settings, server path
 * pieces and API file names, download archive names, play modes, score and rank values, coin
 * rewards, preference keys, stage-script command keywords, local notification ids and two-value
 * flags. Most members are compile-time constants. DEBUG_FLG and the directory paths are static
 * fields, and the paths are built from MyUtil.getFilePath() once, when the class is first used.
 */
using UnityEngine;
using System;


public class Model
{
	/// <summary>
	/// 広告ロード完了通知文字列
	/// </summary>
	public const string MOVIEWAD_LOADFINISH = "m_ad_finish";

	#region 広告関連

	public const string AFF_AFFTOKEN = "YOUR_AFF_TOKEN";
	public const string AFF_CAMTOKEN = "lovetyping";
	public const int AFF_SAVETIME = 86400;

	public const string COMPANY_AD = "https://app.studio.example/lovetyping/ad/";
	#endregion

	// 本番環境のURL
	public const string URL_HEADER = "https://app.studio.example/lovetyping/";
	//開発環境のURL
	public const string URL_HEADER_DEV = "http://dev.studio.example/lovetyping/";

	/// <summary>
	/// A relative segment with no leading slash that ends in a slash, so a file name such as
	/// API_APPSYSTEM can follow it directly.
	/// </summary>
	public const string API_HEADER = "html/json/";

	#region API
	public const string API_APPSYSTEM = "getSystem.php";
	/// <summary>
	/// The download folder names end in a slash, while the archive names below are bare file names.
	/// </summary>
	public const string URL_DL = "stage_download/";
	public const string URL_TALK = "talk_download/";
	public const string URL_INITIAL = "initial_download/";
	public const string URL_INS = "ins_download/";
	public const string INITIAL_3 = "initial_3.zip";
	public const string INITIAL_4 = "initial_4.zip";
	public const string INITIAL_6p = "initial_6p.zip";
	public const string INITIAL_BGM = "bgm.zip";
	public const string INITIAL_VOICE = "voice.zip";

	public const string API_REVERSION = "resource_version.php";
	public const string API_REVERMAX = "resource_vermax.php";
	public const string API_SCRIPTVER = "getScript.php";
	//DB Version
	public const string KEY_APP = "app_version";
	#endregion

	#region PLAYMODE
	/// <summary>
	/// Play modes use the values 1 to 4; MODE_FREE and MODE_TALK further down reuse 1 and 2 in a
	/// different numbering, so the two sets cannot be mixed.
	/// </summary>
	public const int PLAYINGMODE_STORY = 1;
	public const int PLAYINGMODE_FREE = 2;
	public const int PLAYINGMODE_TALK = 3;
	public const int PLAYINGMODE_TIME = 4;
	#endregion

	#region GAMESCORE
	/// <summary>
	/// Judgment scores rise from 30 for bad to 300 for perfect; SCORE_MISSOK has the same value 30
	/// as SCORE_BAD.
	/// </summary>
	public const int SCORE_BAD = 30;
	public const int SCORE_GOOD = 100;
	public const int SCORE_PERFECT = 300;

	public const int SCORE_MISS = 200;
	public const int SCORE_MISSOK = 30;

	public const int SCORE_INPUT = 1;
	#endregion

	#region RANQ
	//ランクポイント
	public const int RANKPOINT_S = 50;
	/// <summary>
	/// Rank points step down from 50 for S through 30 and 10 to 1 for C.
	/// </summary>
	public const int RANKPOINT_A = 30;
	public const int RANKPOINT_B = 10;
	public const int RANKPOINT_C = 1;
	//レビューリクエストCOIN増加
	public const int ADD_SPCOIN = 10;
	public const int ADD_COINPERCENT = 7;
	//広告動画COIN増加
	public const int ADD_ADCOIN = 150;
	public const int ADD_REVIEWCOIN = 1000;
	public const int STORE_ADSPCOIN = 1;
	//広告動画間隔（分）
	public const int AD_TIME = 1800;
	#endregion

	#region ADD
	public const int MODE_FREE = 1;
	public const int MODE_TALK = 2;
	/// <summary>
	/// CATEGORY_FREE and CATEGORY_ENDING are both 2, and MODE_FREE is 1, so these numbers only have
	/// meaning together with the field that holds them.
	/// </summary>
	public const int CATEGORY_FREE = 2;
	public const int CATEGORY_TIMELIST = 3;

	public const int CATEGORY_STAGE = 1;
	public const int CATEGORY_ENDING = 2;
	//DLTYPE
	public const int DLTYPE_ZIP = 1;
	public const int DLTYPE_FILE = 2;
	public const int DLTYPE_INS = 3;
	#endregion

	#region 端末
	/// <summary>
	/// REVIEWALERT_COUNT and ADALERT_COUNT are both 3; REVIEWALERT_FLG is a preference key, not a
	/// count.
	/// </summary>
	public const int REVIEWALERT_COUNT = 3;
	public const string REVIEWALERT_FLG = "reviewalert_flg";
	public const int ADALERT_COUNT = 3;
	public const float SHOW_ANIMATION_SPEED = 0.25f;	//0〜1　速くなるほど０に

	public const int SIZE_IPHONE4 = 480;	//4S
	public const int SIZE_IPHONE5 = 568; //5,5s,5c
	public const int SIZE_IPHONE6 = 667; //6,6s
	public const int SIZE_IPHONE6P = 736; //6p,6sp

	public const string FONTNAME = "rounded-mgenplus-1c-bold";
	#endregion

	#region SCRIPT
	// スクリプトキー
	public const string SCRIPT_TEXT = "TEXT";
	/// <summary>
	/// END is a prefix of ENDING and CLRBG of CLRBGM, so code that compared these keys by prefix
	/// could not tell them apart.
	/// </summary>
	public const string SCRIPT_V_TEXT = "V_TEXT";
	public const string SCRIPT_TYPING = "TYPING";
	public const string SCRIPT_LDBGM = "LDBGM";
	public const string SCRIPT_LDBG = "LDBG";
	public const string SCRIPT_LDSUBBG = "LDSUBBG";
	public const string SCRIPT_LDCHARA = "LDCHARA";

	public const string SCRIPT_LDFACE = "LDFACE";
	public const string SCRIPT_CHGMODE = "CHGMODE";
	public const string SCRIPT_CLRBG = "CLRBG";
	public const string SCRIPT_CLRBGM = "CLRBGM";
	public const string SCRIPT_CLRCHARA = "CLRCHARA";

	public const string SCRIPT_EDROLE = "EDROLE";
	public const string SCRIPT_CLREDROLE = "CLREDROLE";

	public const string STTYPING = "STTYPING";
	public const string EDTYPING = "EDTYPING";

	public const string STTIMER = "STTIMER";
	public const string EDTIMER = "EDTIMER";

	public const string SCRIPT_END = "END";
	public const string SCRIPT_ENDING = "ENDING";
	public const string SCRIPT_INSCG = "INSCG";
	public const string SCRIPT_VERSION = "VERSION";

	/// <summary>
	/// From here on the strings are preference key names rather than script keywords.
	/// </summary>
	public const string KEY_ACHECK = "key_check";
	public const string KEY_LOCALALERT = "key_localalert";
	public const string KEY_ADMODE = "key_admode";

	/// <summary>
	/// CHARA_MODE holds the index into Util's character list: MODE_RISA 0 selects the entry with
	/// charaID 10, and MODE_SIORI 1 the entry with charaID 20.
	/// </summary>
	public const string CHARA_MODE = "charamode";
	public const int MODE_RISA = 0;
	public const int MODE_SIORI = 1;
	#endregion

	#region MyPlayerPrefs
	/// <summary>
	/// INITIAL_NO0 to INITIAL_NO5 are the consecutive values 0 to 5 grouped with the INITIAL_FLG
	/// key.
	/// </summary>
	public const string INITIAL_FLG = "initialFlg";
	public const int INITIAL_NO0 = 0;
	public const int INITIAL_NO1 = 1;
	public const int INITIAL_NO2 = 2;
	public const int INITIAL_NO3 = 3;
	public const int INITIAL_NO4 = 4;
	public const int INITIAL_NO5 = 5;
	public const string RESOURCE_VERSION = "resource_ver";

	public const string NEWDATA_FLG = "newdataFlg";
	public const string TMP_RETRYFLG = "tmp_retryFlg";
	public const string TMP_SCORE = "tmp_score";
	public const string TMP_NEXTSTAGE = "tmp_nextStage";

	//USER OPTION
	public const string SW_BGM = "sw_bgm";
	public const string SW_SE = "sw_se";
	public const string SW_LIGHT = "sw_light";

	//到達不能
	public const string REACHABILITY = "reachabityFlg";
	/// <summary>
	/// Util.canReachability reads REACHABILITY with NO_REACHABILITY as its default, so an unset key
	/// counts as unreachable and any other stored value counts as reachable.
	/// </summary>
	public const int NO_REACHABILITY = 1;

	//FIRST SPASH
	public const string FIRSTALERT_HOME = "fw_home";

	public const string ENDDATE = "endDate";
	public const string AFFFLG = "affflg";

	public const string STORE_ADDATE = "storeAD";
	public const string REFRESH_TIME = "refresh_time";

	#endregion
	#region MAIL
	public const string URL_OHP = "http://studio.example";
	public const string URL_ETERNALAPP = "https://app.studio.example/moreapp/android.html";
	public const string URL_HELP = "http://studio.example";
	public const string URL_PRIVACY = "https://app.studio.example/lovetyping/privacy.html";
	public const string URL_TOKUTEI = "https://app.studio.example/lovetyping/tokutei.html";
	public const string SUPPORT_ADDRESS = "support\tstudio.example";
	public const string URL_APP = "https://goo.gl/WkWB6C";

	public const string SNS_TAG = ("#トーキングメモリーズ");

	#endregion

	#region LOCALPUSH

	public const string PUSH_BACKHOME = "notification_stage";
	public const string NOTIFICATION_STAGERETRY = "notification_stageretry";

	public const string NOTIFICATION_CHILDSTART = "notification_childStart";
	public const string NOTIFICATION_CHILDCONTINUE = "notification_childContinue";
	public const string NOTIFICATION_CHILDSTORYMISS = "notification_childStoryMiss";
	#endregion


	/// <summary>
	/// YES and NO give 1 and 0 for flags kept as integers.
	/// </summary>
	public const int YES = 1;
	public const int NO = 0;


	//デバッグモード（MOVIEDEBUG)
	public static bool DEBUG_FLG = false;

	/// <summary>
	/// These paths are static fields computed once at class initialization, so a later change in
	/// what MyUtil.getFilePath returns is not picked up. Only LIBRARYDIR ends in a slash; the
	/// others need one added before a file name.
	/// </summary>
	public static string LIBRARYDIR = MyUtil.getFilePath() + "/";
	public static string BGMDIR = MyUtil.getFilePath() + "/bgm";
	public static string CHARADIR = MyUtil.getFilePath() + "/chara";
	public static string BGDIR = MyUtil.getFilePath() + "/bg";
	public static string STORYDIR = MyUtil.getFilePath() + "/story";
	public static string VOICEDIR = MyUtil.getFilePath() + "/voice";
	public static string TALKVOICEDIR = MyUtil.getFilePath() + "/talkvoice";

}

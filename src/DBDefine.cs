/// <summary>
/// Central list of SQLite file names, table names and column names that the client classes splice
/// into SQL strings and use as DataRow keys. Each value is the literal text sent to the database,
/// so changing a value changes the schema the code expects, while renaming a constant only changes
/// code. Several tables share column names such as no, stageID and category, and one table can be
/// read through another table's constants: tmpStageClient reads tb_tmpStage rows with the
/// sys_stagelist names.
/// </summary>
public class DBDefine {

	/// <summary>
	/// SysTimeAttackClient opens this file directly; DebugViewController opens a
	/// system_siori.sqlite file by a literal name instead of a constant from here.
	/// </summary>
	public const string systemDBname = "system.sqlite";
	public const string RESOURCE_DB = "resource.sqlite";
	public const string FREE_DB = "free.sqlite";
	public const string RISA_SYSTEM = "system_risa.sqlite";
	public const string RISA_DB = "resource_risa.sqlite";

	/// <summary>
	/// tmpStageClient runs DELETE FROM and INSERT against tb_tmpStage, and its resetAutoIncrement
	/// removes the sqlite_sequence row whose name is exactly this string.
	/// </summary>
	public const string TB_SYSTEM = "tb_system";
	public const string TB_TMP_STAGE = "tb_tmpStage";
	public const string TB_SYS_FREE = "tb_sysFree";
	public const string TB_SYS_STAGELIST = "tb_sysStageList";

	public const string TB_SCRIPTVERSION = "tb_scriptversion";
	public const string TB_CGLIST = "tb_cglist";
	/// <summary>
	/// SysTimeAttackClient inserts into tb_timeattack only when no row with the same category and
	/// categoryNo exists.
	/// </summary>
	public const string TB_TIMEATTACK = "tb_timeattack";


	/// <summary>
	/// TB_MST_SCRIPTVERSION does not share the MST prefix, so find master tables by constant rather
	/// than by prefix.
	/// </summary>
	public const string TB_MST_STAGE = "MSTstage";
	public const string TB_MST_STAGERELEASE = "MSTstageRelease";
	public const string TB_MST_FREE = "MSTfree";
	public const string TB_MST_ADDON = "MSTaddon";
	public const string TB_MST_TYPINGTIME = "MSTtypingTime";
	public const string TB_MST_SCRIPTVERSION = "app_scriptVersion";
	public const string TB_MST_CGLIST = "MSTcglist";
	public const string TB_LOCAL_HOME = "tb_homevoice";

	//system
	public const string sys_id = "pub_id";
	public const string sys_coin = "coin";
	public const string sys_spcoin = "spcoin";
	public const string sys_flg_ed = "flg_ed";
	public const string sys_name = "name";
	/// <summary>
	/// SystemBean names these two fields version and re_version, so the column text db_version and
	/// resource_version comes only from these constants.
	/// </summary>
	public const string sys_version = "db_version";
	public const string sys_reversion = "resource_version";

	public const string sys_free_no = "no";
	public const string sys_free_category = "category";
	public const string sys_free_categoryNo = "categoryNo";
	public const string sys_free_stageNo = "stageNo";
	public const string sys_free_getFlg = "getFlg";

	/// <summary>
	/// tmpStageClient also uses these names as row keys for tb_tmpStage, so that table needs no,
	/// stageID and score columns spelled the same way.
	/// </summary>
	public const string sys_stagelist_no = "no";
	public const string sys_stagelist_category ="category";
	public const string sys_stagelist_stageID = "stageID";
	public const string sys_stagelist_score = "score";
	public const string sys_stagelist_date = "createDate";
    public const string sys_stagelist_rank = "rank";

	public const string sys_scriptver_no = "no";
	public const string sys_scriptver_stageID = "stageID";
	public const string sys_scriptver_version = "version";


	public const string sys_cglist_no = "no";
	public const string sys_cglist_name = "name";

	/// <summary>
	/// SysTimeAttackClient reads each of these four columns with int.Parse.
	/// </summary>
	public const string sys_time_no = "no";
	public const string sys_time_category = "category";
	public const string sys_time_categoryNo = "categoryNo";
	public const string sys_time_score = "score";


	//MSTstage
	public const string MSTstage_no = "no";
	public const string MSTstage_stageID = "stageID";
	public const string MSTstage_name = "name";
	/// <summary>
	/// The column is description, while MSTstageBean calls its field descript.
	/// </summary>
	public const string MSTstage_description = "description";
	public const string MSTstage_coin = "coin";
	public const string MSTstage_level = "level";
	public const string MSTstage_missCnt = "missCnt";
	public const string MSTstage_imgPath = "imgPath";
	public const string MSTstage_x = "x";
	public const string MSTstage_y = "y";
	public const string MSTstage_con1X = "con1X";
	public const string MSTstage_con1Y = "con1Y";
	public const string MSTstage_con2X = "con2X";
	public const string MSTstage_con2Y = "con2Y";

	public const string MSTstageRel_no = "no";
	public const string MSTstageRel_stageID = "stageID";
	public const string MSTstageRel_releaseScore1 = "releaseScore1";
	public const string MSTstageRel_releaseScore2 = "releaseScore2";
	public const string MSTstageRel_okNextID = "okNextID";
	public const string MSTstageRel_ng1NextID = "ng1NextID";
	public const string MSTstageRel_ng2NextID = "ng2NextID";

	public const string MSTfree_no = "no";
	public const string MSTfree_category = "category";
	public const string MSTfree_categoryNo = "categoryNo";
	public const string MSTfree_stageNo = "stageNo";
	public const string MSTfree_level = "level";
	public const string MSTfree_useCoin = "useCoin";
	public const string MSTfree_useSPCoin = "useSPCoin";
	public const string MSTfree_questCnt = "questCnt";
	public const string MSTfree_missCnt = "missCnt";
	public const string MSTfree_name = "name";
	public const string MSTfree_tbName = "tbName";

	//FREE
	public const string FREE_no = "no";
	/// <summary>
	/// FreeStageBean mirrors these names and adds getFlg, which has no column constant here.
	/// </summary>
	public const string FREE_categoryNo = "categoryNo";
	public const string FREE_voicePath = "voicePath";
	public const string FREE_value1 = "value1";
	public const string FREE_value2 = "value2";
	public const string FREE_value3 = "value3";
	public const string FREE_sub1 = "sub1";
	public const string FREE_sub2 = "sub2";
	public const string FREE_sub3 = "sub3";

	//ADDON
	public const string ADDON_NO = "no";
	public const string ADDON_NAME = "name";
	public const string ADDON_PRODUCTID = "product_id";
	public const string ADDON_CATEGORY = "category";
	public const string ADDON_ADDCOIN = "addCoin";

	//TYPINGTIME
	public const string TYPINGTIME_NO = "no";
	public const string TYPINGTIME_LEVEL = "level";
	public const string TYPINGTIME_TIME1 = "time1";
	public const string TYPINGTIME_TIME2 = "time2";
	public const string TYPINGTIME_TIME3 = "time3";
	public const string TYPINGTIME_TIME4 = "time4";


	//SRTIPTVER
	public const string SCRIPTVER_NO = "no";
	/// <summary>
	/// Same column names as the sys_scriptver group.
	/// </summary>
	public const string SCRIPTVER_STAGEID = "stageID";
	public const string SCRIPTVER_VERSION = "version";

	//CGLIST
	public const string CGLIST_NO = "no";
	public const string CGLIST_CHARAID = "charaID";
	public const string CGLIST_NAME = "name";
	public const string CGLIST_SUB = "sub";
	public const string CGLIST_DETAIL = "detail";

	//LOCAL_HOME
	public const string LOCAL_HOME_NO = "no";
	/// <summary>
	/// Matches Local_homeBean field for field.
	/// </summary>
	public const string LOCAL_HOME_VOICETEXT = "voiceText";
	public const string LOCAL_HOME_FILEPATH = "filePath";
	public const string LOCAL_HOME_PATTERN = "pattern";
}

//---

public class AddonBean{
	public int no;
	public string name;
	public int category;
	public string product_id;
	public int addCoin;
}

public class FreeStageBean{
	public int no;
	public int categoryNo;
	public string voicePath;
	public string value1;
	public string value2;
	public string value3;
	public string sub1;
	public string sub2;
	public string sub3;
	/// <summary>
	/// No FREE_ column backs this field; it stays 0 unless the code filling the bean sets it.
	/// </summary>
	public int getFlg;
};

//---

public class Local_homeBean{
	public int no;
	public string voiceText;
	public string filePath;
	public int pattern;
}

//---

public class MSTCGlistBean{
	public int no;
	public int charaID;
	public string name;
	public string sub;
	public string detail;
	/// <summary>
	/// There is no CGLIST_ column for this field.
	/// </summary>
	public int getFlg;
}

//---

public class MSTfreeBean{
	public int no;
	public int category;
	public int categoryNo;
	public int stageNo;
	public int level;
	public int useCoin;
	public int useSPCoin;
	public int questCnt;
	public int missCnt;
	public string name;
	public string tbName;
	/// <summary>
	/// Not among the MSTfree_ columns.
	/// </summary>
	public int getFlg;
}

//---

public class MSTscriptversionBean{
	public int no;
	public string stageID;
	public string version;
}

//---

public class MSTstageBean{
	public int no;
	public string stageID;
	public string name;
	/// <summary>
	/// Its column constant is MSTstage_description.
	/// </summary>
	public string descript;
	public int coin;
	public int level;
	public int missCnt;
	public string imgPath;
	public int x;
	public int y;
	public int con1X;
	public int con1Y;
	public int con2X;
	public int con2Y;
	/// <summary>
	/// getFlg and the fields below have no MSTstage_ column; score, createDate and rank share names
	/// with the sys_stagelist columns.
	/// </summary>
	public int getFlg;
	public int score;
	public string createDate;
	public int rank;
	public string nowstage;
}

//---

public class MSTstageReleaseBean{
	public int no;
	public string stageID;
	public int releaseScore1;
	public int releaseScore2;
	public string okNextID;
	public string ng1NextID;
	public string ng2NextID;
}

//---

public class MSTtypingTimeBean{
	public int no;
	public int level;
	public int time1;
	public int time2;
	public int time3;
	public int time4;
}

//---

public class StageBean {
	public int line;
	public string script;
	public string value1;
	public string value2;
	public string value3;
	public string sub1;
	public string sub2;
	public string sub3;
}

//---

public class CGlistBean{
	public int no;
	public string name;
}

//---

public class ScriptVersionBean{
	public int no;
	public string stageID;
	public string version;
}

//---

public class SysFreeBean{
	public int no;
	public int category;
	public int categoryNo;
	public int stageNo;
	public int getFlg;
}

//---

public class SysStageBean{
	public int no;
	public string stageID;
	public int score;
	public string createDate;
}

//---

public class SysStageListBean{
	public int no;
	public int category;
	public string stageID;
	public int score;
	public string createDate;
    public int rank;
}

//---

public class SystemBean{
	public int pub_id;
	public int coin;
	public int spcoin;
	public int flg_ed;
	public string name;
	/// <summary>
	/// Named differently from their columns db_version and resource_version.
	/// </summary>
	public string version;
	public string re_version;
}

//---

public class SysTimeAttackBean{
	/// <summary>
	/// Filled by SysTimeAttackClient.selectGeneral; each value comes from int.Parse of the column
	/// text.
	/// </summary>
	public int no;
	public int category;
	public int categoryNo;
	public int score;
}

//---

public class tmpStageBean{
	/// <summary>
	/// Filled by tmpStageClient.selectGeneral; when no row exists, lastObject gives no 0 and
	/// stageID null.
	/// </summary>
	public int no;
	public string stageID;
	public int score;
}

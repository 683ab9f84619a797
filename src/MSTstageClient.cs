/*
 * Reads stage master rows from the SQLite file named in the constructor and merges per-stage
 * progress from a second database. selectGeneral maps every MSTstage row into an MSTstageBean. The
 * list methods then open a SysStageListClient, plus a tmpStageClient for the chart, on
 * Util.getCharaSystemDB() and fill score, date, rank and getFlg for each stage. getMaxLineX and
 * getMaxLineY read the single row with the largest x or y. Query errors are logged and yield an
 * empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MSTstageClient : DataBaseClient{
	public MSTstageClient(string tbName){
		if (this.innerDB == null){
			this.innerDBfileName = tbName;
			this.innerDB = new SqliteDatabase(tbName, false);
		}
	}

	public List<MSTstageBean> selectGeneral(string sql){
		List<MSTstageBean> list = new List<MSTstageBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				MSTstageBean mSTstageBean = new MSTstageBean();
				mSTstageBean.no = int.Parse(string.Empty + dataRow["no"]);
				mSTstageBean.stageID = (string.Empty + dataRow["stageID"]);
				mSTstageBean.name = (string.Empty + dataRow["name"]);
				// The table column is named description, but it is stored in the bean's descript
				// field.
				mSTstageBean.descript = (string.Empty + dataRow["description"]);
				mSTstageBean.coin = int.Parse(string.Empty + dataRow["coin"]);
				mSTstageBean.level = int.Parse(string.Empty + dataRow["level"]);
				mSTstageBean.missCnt = int.Parse(string.Empty + dataRow["missCnt"]);
				mSTstageBean.imgPath = (string.Empty + dataRow["imgPath"]);
				mSTstageBean.x = int.Parse(string.Empty + dataRow["x"]);
				mSTstageBean.y = int.Parse(string.Empty + dataRow["y"]);
				mSTstageBean.con1X = int.Parse(string.Empty + dataRow["con1X"]);
				mSTstageBean.con1Y = int.Parse(string.Empty + dataRow["con1Y"]);
				mSTstageBean.con2X = int.Parse(string.Empty + dataRow["con2X"]);
				mSTstageBean.con2Y = int.Parse(string.Empty + dataRow["con2Y"]);
				list.Add(mSTstageBean);
			}
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}

	public List<MSTstageBean> getAllData(){
		string sql = string.Format("SELECT * FROM {0}", "MSTstage");
		return this.selectGeneral(sql);
	}

	public List<MSTstageBean> getStageListData(){
		string sql = string.Format("SELECT * FROM {0}", "MSTstage");
		List<MSTstageBean> list = this.selectGeneral(sql);
		// One progress client is opened before the loop and reused for every stage, rather than
		// opening one per row.
		SysStageListClient sysStageListClient = new SysStageListClient(Util.getCharaSystemDB());
		for (int i = 0; i < list.Count; i++){
			MSTstageBean mSTstageBean = list[i];
			// Defaults are reset first, so a stage with no progress record reports score 0, an
			// empty date and rank 0.
			mSTstageBean.score = 0;
			mSTstageBean.createDate = string.Empty;
			mSTstageBean.rank = 0;
			mSTstageBean.getFlg = sysStageListClient.chkStage(mSTstageBean.stageID) ? 1 : 0;
			if (mSTstageBean.getFlg == 1){
				SysStageListBean sysStageListBean = sysStageListClient.getStageListData(mSTstageBean.stageID);
				mSTstageBean.score = sysStageListBean.score;
				mSTstageBean.createDate = sysStageListBean.createDate;
				mSTstageBean.rank = sysStageListBean.rank;
			}
			// Writes the bean back into its list slot, which keeps the changes even when the
			// element type is a value type.
			list[i] = mSTstageBean;
		}
		return list;
	}

	public List<MSTstageBean> getEndingListData(){
		// string.Format does not treat % specially, so the SQL receives 'E%%'; both % are LIKE
		// wildcards, so this matches every stageID that starts with E. SQLite's default LIKE
		// ignores ASCII case, so a leading e also matches. Unlike getStageListData, rank is not
		// reset or copied here.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} LIKE 'E%%'", "MSTstage", "stageID");
		List<MSTstageBean> list = this.selectGeneral(sql);
		SysStageListClient sysStageListClient = new SysStageListClient(Util.getCharaSystemDB());
		for (int i = 0; i < list.Count; i++){
			MSTstageBean mSTstageBean = list[i];
			mSTstageBean.score = 0;
			mSTstageBean.createDate = string.Empty;
			mSTstageBean.getFlg = sysStageListClient.chkStage(mSTstageBean.stageID) ? 1 : 0;
			if (mSTstageBean.getFlg == 1){
				SysStageListBean sysStageListBean = sysStageListClient.getStageListData(mSTstageBean.stageID);
				mSTstageBean.score = sysStageListBean.score;
				mSTstageBean.createDate = sysStageListBean.createDate;
			}
			list[i] = mSTstageBean;
		}
		return list;
	}

	public MSTstageBean getSelectData(string stageID){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "MSTstage", "stageID", escapeSql(stageID));
		List<MSTstageBean> list = this.selectGeneral(sql);
		MSTstageBean mSTstageBean = base.lastObject<MSTstageBean>(list);
		SysStageListClient sysStageListClient = new SysStageListClient(Util.getCharaSystemDB());
		// Only score and rank are copied for a cleared stage; createDate keeps the value read from
		// MSTstage mapping.
		if (sysStageListClient.chkStage(stageID)){
			mSTstageBean.getFlg = 1;
			SysStageListBean sysStageListBean = sysStageListClient.getStageListData(mSTstageBean.stageID);
			mSTstageBean.score = sysStageListBean.score;
			mSTstageBean.rank = sysStageListBean.rank;
		}else{
			mSTstageBean.getFlg = 0;
		}
		return mSTstageBean;
	}

	public List<MSTstageBean> getStageChartData(){
		string sql = string.Format("SELECT * FROM {0}", "MSTstage");
		List<MSTstageBean> list = this.selectGeneral(sql);
		tmpStageClient tmpClient = new tmpStageClient(Util.getCharaSystemDB());
		SysStageListClient sysStageListClient = new SysStageListClient(Util.getCharaSystemDB());
		for (int i = 0; i < list.Count; i++){
			MSTstageBean mSTstageBean = list[i];
			// getFlg ends in one of three states: 2 when tmpStageClient has the stage, 1 when only
			// tb_sysStageList has it, and 0 otherwise. For example, a stage cleared earlier but
			// not in tmp data goes 0 → 1.
			mSTstageBean.getFlg = tmpClient.chkData(mSTstageBean.stageID) ? 1 : 0;
			// The same getNextStageID value is fetched again on every iteration and stored on
			// every row.
			mSTstageBean.nowstage = tmpClient.getNextStageID();
			if (mSTstageBean.getFlg == 1){
				mSTstageBean.getFlg = 2;
			}else{
				bool cleared = sysStageListClient.chkStage(mSTstageBean.stageID);
				if (cleared){
					mSTstageBean.getFlg = 1;
				}
			}
			list[i] = mSTstageBean;
		}
		return list;
	}

	public int getMaxLineX()
	{
		// Sorting by x descending with LIMIT 1 leaves only the row with the largest x. For x
		// values 3, 7 and 5, getMaxLineX returns 7.
		string sql = string.Format("SELECT * FROM {0} ORDER BY {1} DESC LIMIT {2}", "MSTstage", "x", 1);
		List<MSTstageBean> list = this.selectGeneral(sql);
		MSTstageBean mSTstageBean = base.firstObject<MSTstageBean>(list);
		return mSTstageBean.x;
	}

	public int getMaxLineY()
	{
		string sql = string.Format("SELECT * FROM {0} ORDER BY {1} DESC LIMIT {2}", "MSTstage", "y", 1);
		List<MSTstageBean> list = this.selectGeneral(sql);
		MSTstageBean mSTstageBean = base.firstObject<MSTstageBean>(list);
		return mSTstageBean.y;
	}

	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

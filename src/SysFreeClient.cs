/*
 * Tracks unlocked free-mode entries in tb_sysFree of system.sqlite. Each entry is keyed by
 * category, categoryNo and stageNo and carries a getFlg state. selectGeneral maps the rows and has
 * no try/catch, so SQLite errors reach the caller. The check methods query by key, and the update
 * methods set getFlg to 2 or 3. insertStage and insertStage2 ask MSTfreeClient or FreeStageClient
 * which stage follows the given one, moving on to the next categoryNo when the current one ends.
 * They insert that stage, plus a stageNo 0 header row when the categoryNo changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SysFreeClient : DataBaseClient{
	public SysFreeClient(){
		if (this.innerDB == null){
			this.innerDBfileName = "system.sqlite";
			this.innerDB = new SqliteDatabase("system.sqlite", false);
		}
	}

	/// <summary>
	/// Exceptions from the query or from int.Parse propagate out of every method that calls this
	/// one.
	/// </summary>
	public List<SysFreeBean> selectGeneral(string sql){
		List<SysFreeBean> list = new List<SysFreeBean>();
		DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
		foreach (DataRow dataRow in dataTable.Rows)
		{
			SysFreeBean sysFreeBean = new SysFreeBean();
			sysFreeBean.no = int.Parse(string.Empty + dataRow["no"]);
			sysFreeBean.category = int.Parse(string.Empty + dataRow["category"]);
			sysFreeBean.categoryNo = int.Parse(string.Empty + dataRow["categoryNo"]);
			sysFreeBean.stageNo = int.Parse(string.Empty + dataRow["stageNo"]);
			sysFreeBean.getFlg = int.Parse(string.Empty + dataRow["getFlg"]);
			list.Add(sysFreeBean);
		}
		return list;
	}

	public List<SysFreeBean> getAllData(int category){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}", "tb_sysFree", "category", category);
		return this.selectGeneral(sql);
	}

	public int chkGetFlg(int category, int categoryNo){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo});
		List<SysFreeBean> list = this.selectGeneral(sql);
		// A missing row returns 0, the same value as a row whose getFlg is 0.
		if (list.Count < 1){
			return 0;
		}
		SysFreeBean sysFreeBean = base.lastObject<SysFreeBean>(list);
		return sysFreeBean.getFlg;
	}

	public int chkGetFlg2(int category, int categoryNo, int stageNo){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo, "stageNo", stageNo});
		List<SysFreeBean> list = this.selectGeneral(sql);
		if (list.Count < 1){
			return 0;
		}
		SysFreeBean sysFreeBean = base.lastObject<SysFreeBean>(list);
		return sysFreeBean.getFlg;
	}

	public bool chkGetFlg3(int category, int categoryNo, int stageNo){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo, "stageNo", stageNo});
		List<SysFreeBean> list = this.selectGeneral(sql);
		return list.Count > 0;
	}

	public void updateStage(int category, int categoryNo, int stageNo){
		string sql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = {4} AND {5} = {6} AND {7} = {8}", new object[]{"tb_sysFree", "getFlg", 2, "category", category, "categoryNo", categoryNo, "stageNo", stageNo});
		this.innerDB.ExecuteNonQuery(sql);
	}
	
	public void insertStage(int category, int categoryNo, int stageNo, int getFlg){
		bool nextFound = false;
		bool categoryChanged = false;
		bool noNextStage = false;
		MSTfreeClient mSTfreeClient = new MSTfreeClient();
		// Trace from stageNo 3. If stage 4 exists, stageNo becomes 4 and the loop ends. Otherwise,
		// if stage 1 of categoryNo + 1 exists, categoryNo advances and stageNo resets to 0, and
		// the next pass finds stage 1. If neither exists, nothing is written.
		while (!nextFound)
		{
			if (!mSTfreeClient.chkNextStage(category, categoryNo, stageNo + 1))
			{
				if (mSTfreeClient.chkNextStage(category, categoryNo + 1, 1))
				{
					categoryNo++;
					stageNo = 0;
					categoryChanged = true;
				}
				else{
					noNextStage = true;
					break;
				}
			}
			else{
				stageNo++;
				nextFound = true;
			}
		}
		if (noNextStage)
		{
			return;
		}
		// The insert happens only when that key has no row; otherwise a message is logged.
		if (!this.chkGetFlg3(category, categoryNo, stageNo)){
			string sql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", category, categoryNo, stageNo, getFlg});
			Debug.Log(sql);
			this.innerDB.ExecuteNonQuery(sql);
		}
		else{
			Debug.Log("すでにある！");
		}
		if (categoryChanged)
		{
			// The header row uses category 1, stageNo 0 and getFlg 2. The tmp_nextStage preference
			// is set only when that header row is newly inserted.
			if (!this.chkGetFlg3(1, categoryNo, 0)){
				string headerSql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", 1, categoryNo, 0, 2});
				Debug.Log(headerSql);
				this.innerDB.ExecuteNonQuery(headerSql);
				MyPlayerPrefs.SetBool("tmp_nextStage", true);
			}else{
				Debug.Log("すでにある２");
			}
		}
	}
	
	public void insertAddStage(int categoryNo){
		int inserted = 0;
		// The loop runs exactly twice. The first pass inserts a header row (category getCharaID(),
		// stageNo 0, getFlg 2). The second inserts the first stage (category getCharaID() + 1,
		// stageNo 1, getFlg 1). No existence check runs first, so each call adds both rows.
		while (inserted < 2)
		{
			if (inserted == 0)
			{
				string headerSql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", Util.getCharaID(), categoryNo, 0, 2});
				Debug.Log(headerSql);
				this.innerDB.ExecuteNonQuery(headerSql);
				inserted++;
			}
			else if (inserted == 1){
				string firstStageSql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", Util.getCharaID() + 1, categoryNo, 1, 1});
				Debug.Log(firstStageSql);
				this.innerDB.ExecuteNonQuery(firstStageSql);
				inserted++;
			}
		}
	}

	public bool chkStage(int category, int categoryNo, int stageNo){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo, "stageNo", stageNo});
		List<SysFreeBean> list = this.selectGeneral(sql);
		return list.Count > 0;
	}
	
	public int chkGetFlgNo(int category, int categoryNo, int stageNo){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo, "stageNo", stageNo});
		List<SysFreeBean> list = this.selectGeneral(sql);
		// Returns the getFlg of whatever bean base.lastObject gives for the matched rows; there is
		// no empty-list guard as there is in chkGetFlg2.
		SysFreeBean sysFreeBean = base.lastObject<SysFreeBean>(list);
		return sysFreeBean.getFlg;
	}

	public void updateStage2(int category, int categoryNo, int no){
		string sql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = {4} AND {5} = {6} AND {7} = {8}", new object[]{"tb_sysFree", "getFlg", 2, "category", category, "categoryNo", categoryNo, "stageNo", no});
		Debug.Log(sql);
		this.innerDB.ExecuteNonQuery(sql);
	}

	public void insertStage2(int category, int categoryNo, int no, int getFlg, string tbName){
		bool nextFound = false;
		bool categoryChanged = false;
		bool noNextStage = false;
		FreeStageClient freeStageClient = new FreeStageClient(Util.getCharaResourceDB());
		while (!nextFound){
			// Stage lookup goes through FreeStageClient with the given table name. The
			// next-category test instead asks MSTfreeClient for stageNo 0 under category
			// Util.getCharaID(), not under the passed category.
			if (!freeStageClient.chkNextStage(categoryNo, no + 1, tbName)){
				MSTfreeClient mSTfreeClient = new MSTfreeClient();
				if (mSTfreeClient.chkNextStage(Util.getCharaID(), categoryNo + 1, 0))
				{
					categoryNo++;
					no = 0;
					categoryChanged = true;
				}else{
					noNextStage = true;
					break;
				}
			}else{
				no++;
				nextFound = true;
			}
		}
		if (noNextStage)
		{
			return;
		}
		// Unlike insertStage, this path does not call chkGetFlg3 before inserting.
		string sql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", category, categoryNo, no, getFlg});
		Debug.Log(sql);
		this.innerDB.ExecuteNonQuery(sql);
		if (categoryChanged)
		{
			string headerSql = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES({5},{6},{7},{8}) ", new object[]{"tb_sysFree", "category", "categoryNo", "stageNo", "getFlg", Util.getCharaID(), categoryNo, 0, 2});
			Debug.Log(headerSql);
			this.innerDB.ExecuteNonQuery(headerSql);
		}
	}
	
	public List<SysFreeBean> getVoiceData(){
		// Picks at most one random row of category getCharaID() + 1 with getFlg 2 or higher.
		// stageNo != 0 leaves out the header rows.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} >= {4} AND {5} != {6} ORDER BY RANDOM() LIMIT {7}", new object[]{"tb_sysFree", "category", Util.getCharaID() + 1, "getFlg", 2, "stageNo", 0, 1});
		Debug.Log(sql);
		return this.selectGeneral(sql);
	}

	public bool chkTalkVoice(int category, int categoryNo, int stageNo){
		// Only getFlg exactly 3 counts, which is the value updTalkData writes.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6} AND {7} = {8}", new object[]{"tb_sysFree", "category", category, "categoryNo", categoryNo, "stageNo", stageNo, "getFlg", 3});
		List<SysFreeBean> list = this.selectGeneral(sql);
		Debug.Log(sql);
		return list.Count > 0;
	}

	public void updTalkData(int categoryNo, int stageNo){
		// After this runs, chkTalkVoice(getCharaID() + 1, categoryNo, stageNo) returns true.
		string sql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = {4} AND {5} = {6} AND {7} = {8}", new object[]{"tb_sysFree", "getFlg", 3, "category", Util.getCharaID() + 1, "categoryNo", categoryNo, "stageNo", stageNo});
		Debug.Log(sql);
		this.innerDB.ExecuteNonQuery(sql);
	}
}

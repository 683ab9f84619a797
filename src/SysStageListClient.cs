/*
 * Stores per-stage results in tb_sysStageList of the named database: category, stageID, score,
 * date and rank. selectGeneral maps the rows, and the chk and get methods look a stage up by
 * stageID. insertStageData inserts a stage's first result, or otherwise raises its best score and
 * rank. addColumn_risaRank adds the rank column to tables that lack it, and deleteData empties the
 * table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SysStageListClient : DataBaseClient{
	public SysStageListClient(string dbName){
		if (this.innerDB == null){
			this.innerDBfileName = dbName;
			this.innerDB = new SqliteDatabase(dbName, false);
		}
	}

	public List<SysStageListBean> selectGeneral(string sql){
		List<SysStageListBean> list = new List<SysStageListBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				SysStageListBean sysStageListBean = new SysStageListBean();
				sysStageListBean.no = int.Parse(string.Empty + dataRow["no"]);
				sysStageListBean.category = int.Parse(string.Empty + dataRow["category"]);
				sysStageListBean.stageID = (string.Empty + dataRow["stageID"]);
				sysStageListBean.score = int.Parse(string.Empty + dataRow["score"]);
				sysStageListBean.createDate = (string.Empty + dataRow["createDate"]);
				// A row from before the rank column was added has no rank (NULL): 0.
				sysStageListBean.rank = dataRow["rank"] == null ? 0 : int.Parse(string.Empty + dataRow["rank"]);
				list.Add(sysStageListBean);
			}
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}

	public List<SysStageListBean> getAllData(){
		string sql = string.Format("SELECT * FROM {0}", "tb_sysStageList");
		return this.selectGeneral(sql);
	}

	public List<SysStageListBean> getData(int category){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}", "tb_sysStageList", "category", category);
		return this.selectGeneral(sql);
	}

	public bool chkData(string stageID){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_sysStageList", "stageID", escapeSql(stageID));
		List<SysStageListBean> list = this.selectGeneral(sql);
		return list.Count != 0;
	}

	/// <summary>
	/// Runs the same query as chkData, so both give the same answer for a stage.
	/// </summary>
	public bool chkStage(string stageID){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_sysStageList", "stageID", escapeSql(stageID));
		List<SysStageListBean> list = this.selectGeneral(sql);
		return list.Count > 0;
	}

	public SysStageListBean getStageListData(string stageID){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_sysStageList", "stageID", escapeSql(stageID));
		List<SysStageListBean> list = this.selectGeneral(sql);
		return base.lastObject<SysStageListBean>(list);
	}

	public void insertStageData(int category, string stageID, int score, int rank){
		DateTime now = DateTime.Now;
		// The timestamp is local time in 24-hour form, zero-padded, and is stored as text.
		string createDate = now.ToString("yyyy-MM-dd HH:mm:ss");
		if (this.chkData(stageID)){
			string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_sysStageList", "stageID", escapeSql(stageID));
			List<SysStageListBean> list = this.selectGeneral(sql);
			SysStageListBean sysStageListBean = base.firstObject<SysStageListBean>(list);
			// Only a strictly higher score replaces the stored one, and it rewrites the date and
			// rank at the same time. An equal score leaves the row unchanged here.
			if (score > sysStageListBean.score){
				string scoreSql = string.Format("UPDATE {0} SET {1} = '{2}',{3} = '{4}',{5} = {6} WHERE {7} = '{8}'", new object[]{"tb_sysStageList", "score", score, "createDate", createDate, "rank", rank, "stageID", escapeSql(stageID)});
				try{
					this.innerDB.ExecuteNonQuery(scoreSql);
				}catch (SqliteException ex){
					Debug.Log(ex.Message);
				}
			}
			// This test uses the rank read before the score update. For a stored rank of 0 or 1,
			// the new rank is written even when the score was lower. For a stored rank of 3, the
			// rank changes only through the score update.
			if (sysStageListBean.rank <= 1){
				string rankSql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", new object[]{"tb_sysStageList", "rank", rank, "stageID", escapeSql(stageID)});
				try{
					this.innerDB.ExecuteNonQuery(rankSql);
				}catch (SqliteException ex){
					Debug.Log(ex.Message);
				}
			}
		}
		else{
			string insertSql = string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5}) VALUES({6},'{7}',{8},'{9}',{10}) ", new object[]{"tb_sysStageList", "category", "stageID", "score", "createDate", "rank", category, escapeSql(stageID), score, createDate, rank});
			try{
				this.innerDB.ExecuteNonQuery(insertSql);
			}
			catch (SqliteException ex){
				Debug.Log(ex.Message);
			}
		}
	}

	public void addColumn_risaRank(){
		// The isFieldExist guard makes repeated calls do nothing once the column exists.
		if (!base.isFieldExist("tb_sysStageList", "rank"))
		{
			string sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", "tb_sysStageList", "rank", "integer");
			Debug.Log(sql);
			this.innerDB.ExecuteNonQuery(sql);
		}
	}

	public void deleteData()
	{
		// With no WHERE clause, every row is removed while the table itself stays.
		string sql = string.Format("DELETE FROM {0} ", "tb_sysStageList");
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}

	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

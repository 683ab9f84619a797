/*
 * Records which script version each stage has, in tb_scriptversion of the named database.
 * selectGeneral maps the rows. chkData tests whether a stage has any row, and chkVersionData tests
 * whether it has the given stage and version together. insertScriptData combines them into an
 * upsert: it inserts when the stage is missing, updates when the stored version differs, and does
 * nothing when the version already matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScriptVersionClient : DataBaseClient{
	public ScriptVersionClient(string dbName){
		if (this.innerDB == null){
			this.innerDBfileName = dbName;
			this.innerDB = new SqliteDatabase(dbName, false);
		}
	}

	public List<ScriptVersionBean> selectGeneral(string sql){
		List<ScriptVersionBean> list = new List<ScriptVersionBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				ScriptVersionBean scriptVersionBean = new ScriptVersionBean();
				scriptVersionBean.no = int.Parse(string.Empty + dataRow["no"]);
				scriptVersionBean.stageID = (string.Empty + dataRow["stageID"]);
				scriptVersionBean.version = (string.Empty + dataRow["version"]);
				list.Add(scriptVersionBean);
			}
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}

	public List<ScriptVersionBean> getAllData()
	{
		string sql = string.Format("SELECT * FROM {0}", "tb_scriptversion");
		return this.selectGeneral(sql);
	}

	public bool chkData(string stageID){
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_scriptversion", "stageID", escapeSql(stageID));
		List<ScriptVersionBean> list = this.selectGeneral(sql);
		return list.Count != 0;
	}

	public bool chkVersionData(string stageID, string version){
		// Both the stage and the version must match for a row to count.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = '{4}'", "tb_scriptversion", "stageID", escapeSql(stageID), "version", escapeSql(version));
		List<ScriptVersionBean> list = this.selectGeneral(sql);
		return list.Count != 0;
	}

	public ScriptVersionBean getStageListData(string stageID)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_scriptversion", "stageID", escapeSql(stageID));
		List<ScriptVersionBean> list = this.selectGeneral(sql);
		return base.lastObject<ScriptVersionBean>(list);
	}

	public void insertScriptData(string stageID, string version)
	{
		// For example, with 1.0 stored for a stage, passing 1.0 does nothing and passing 1.1 runs
		// the UPDATE below.
		if (this.chkData(stageID))
		{
			if (!this.chkVersionData(stageID, version))
			{
				Debug.Log("script update");
				// The WHERE matches by stageID alone, so every row for that stage receives the new
				// version.
				string updateSql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", new object[]{"tb_scriptversion", "version", escapeSql(version), "stageID", escapeSql(stageID)});
				try
				{
					this.innerDB.ExecuteNonQuery(updateSql);
				}
				catch (SqliteException ex)
				{
					Debug.Log(ex.Message);
				}
			}
		}
		else
		{
			// This branch is reached only when the stage has no row yet, so each stage gets its
			// first row here.
			string insertSql = string.Format("INSERT INTO {0} ({1},{2}) VALUES('{3}','{4}') ", new object[]{"tb_scriptversion", "stageID", "version", escapeSql(stageID), escapeSql(version)});
			Debug.Log(insertSql);
			try{
				this.innerDB.ExecuteNonQuery(insertSql);
			}catch (SqliteException ex){
				Debug.Log(ex.Message);
			}
		}
	}

	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

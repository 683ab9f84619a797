/*
 * Reads stage release rules from the MSTstageRelease table of the named database. Each row holds a
 * stageID, two score thresholds and three next-stage IDs. selectGeneral maps the rows, and
 * getSelectData fetches the rows for one stageID and returns base.lastObject of them. SQLite
 * errors are logged and leave an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MSTstageReleaseClient : DataBaseClient{
	public MSTstageReleaseClient(string dbName){
		if (this.innerDB == null){
			this.innerDBfileName = dbName;
			this.innerDB = new SqliteDatabase(dbName, false);
		}
	}

	public List<MSTstageReleaseBean> selectGeneral(string sql){
		List<MSTstageReleaseBean> list = new List<MSTstageReleaseBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				MSTstageReleaseBean mSTstageReleaseBean = new MSTstageReleaseBean();
				mSTstageReleaseBean.no = int.Parse(string.Empty + dataRow["no"]);
				mSTstageReleaseBean.stageID = (string.Empty + dataRow["stageID"]);
				// Both thresholds must be integer text, or int.Parse throws an exception that the
				// SqliteException handler does not catch.
				mSTstageReleaseBean.releaseScore1 = int.Parse(string.Empty + dataRow["releaseScore1"]);
				mSTstageReleaseBean.releaseScore2 = int.Parse(string.Empty + dataRow["releaseScore2"]);
				mSTstageReleaseBean.okNextID = (string.Empty + dataRow["okNextID"]);
				mSTstageReleaseBean.ng1NextID = (string.Empty + dataRow["ng1NextID"]);
				mSTstageReleaseBean.ng2NextID = (string.Empty + dataRow["ng2NextID"]);
				list.Add(mSTstageReleaseBean);
			}
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}

	public MSTstageReleaseBean getSelectData(string stageID){
		// The stageID is quote-escaped before it is embedded in the literal.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "MSTstageRelease", "stageID", escapeSql(stageID));
		List<MSTstageReleaseBean> list = this.selectGeneral(sql);
		return base.lastObject<MSTstageReleaseBean>(list);
	}

	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

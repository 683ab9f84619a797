/*
 * Looks up the script version recorded for a stage ID in the app_scriptVersion table of the SQLite
 * file named by the constructor, mapping rows to MSTscriptversionBean in selectGeneral.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// スクリプトバージョン
/// </summary>

public class MSTscriptversionClient : DataBaseClient
{
	
	public MSTscriptversionClient(string tbName)
	{
		if (innerDB == null) {
			innerDBfileName = tbName;
			innerDB = new SqliteDatabase (tbName);
		}
	}
	
	public List<MSTscriptversionBean> selectGeneral(string sql)
	{
		List<MSTscriptversionBean> mlist = new List<MSTscriptversionBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				MSTscriptversionBean bean 	= new MSTscriptversionBean();
				bean.no 	= int.Parse(string.Empty + rowItem["no"] );
				bean.stageID 	= string.Empty + rowItem["stageID"];
				bean.version 	= string.Empty + rowItem["version"];

				mlist.Add(bean);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}

	public MSTscriptversionBean getData(string stageID)
	{
		// Doubling single quotes keeps an ID such as x'1 inside the quoted literal as 'x''1'; the
		// version column is returned as text and is not parsed.
		string safeID = stageID == null ? null : stageID.Replace("'", "''");
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'",
		                           "app_scriptVersion", "stageID", safeID);
		List<MSTscriptversionBean> list = selectGeneral(sql);
		
		MSTscriptversionBean bean = firstObject (list);
		return bean;
	}
}

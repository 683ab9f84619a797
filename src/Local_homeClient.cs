/*
 * Opens the SQLite file named by the constructor and picks one random line for a given pattern
 * from its tb_homevoice table, mapping columns to Local_homeBean in selectGeneral.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

public class Local_homeClient : DataBaseClient
{
	public Local_homeClient(string tbName)
	{
		if (innerDB == null) {
			innerDBfileName = tbName;
			innerDB = new SqliteDatabase (tbName);
		}
	}

	public List<Local_homeBean> selectGeneral(string sql)
	{
		List<Local_homeBean> mlist = new List<Local_homeBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				Local_homeBean bean 	= new Local_homeBean();
				bean.no = int.Parse(string.Empty + rowItem["no"] );
				bean.voiceText 	= string.Empty + rowItem["voiceText"];
				bean.filePath 	= string.Empty + rowItem["filePath"];
				bean.pattern 	= int.Parse(string.Empty + rowItem["pattern"] );

				mlist.Add(bean);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}

	public Local_homeBean getData(int pattern)
	{
		// ORDER BY RANDOM() LIMIT 1 yields at most one row, so repeated calls with the same
		// pattern can return different lines; with no match an empty list goes to firstObject.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} ORDER BY RANDOM() LIMIT 1","tb_homevoice","pattern",pattern);
		List<Local_homeBean> list = selectGeneral(sql);
		Local_homeBean Lbean = firstObject (list);
		return Lbean;
	}

}

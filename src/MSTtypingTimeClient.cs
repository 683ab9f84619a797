/*
 * Reads typing time limits per level from the MSTtypingTime table of resource.sqlite;
 * selectGeneral maps each row's four integer time columns to an MSTtypingTimeBean.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

public class MSTtypingTimeClient : DataBaseClient
{
	public MSTtypingTimeClient()
	{
		if (innerDB == null) {
			innerDBfileName = "resource.sqlite";
			innerDB = new SqliteDatabase ("resource.sqlite");
		}
	}

	public List<MSTtypingTimeBean> selectGeneral(string sql)
	{
		List<MSTtypingTimeBean> mlist = new List<MSTtypingTimeBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				MSTtypingTimeBean bean 	= new MSTtypingTimeBean();
				bean.no 		= int.Parse(string.Empty + rowItem["no"] );
				bean.level 		= int.Parse(string.Empty + rowItem["level"] );
				// Every time column goes through int.Parse, so a NULL or non-integer cell raises
				// FormatException, which the SqliteException catch does not handle.
				bean.time1 		= int.Parse(string.Empty + rowItem["time1"] );
				bean.time2 		= int.Parse(string.Empty + rowItem["time2"] );
				bean.time3 		= int.Parse(string.Empty + rowItem["time3"] );
				bean.time4 		= int.Parse(string.Empty + rowItem["time4"] );

				mlist.Add(bean);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}
	/// <summary>
	/// レベル指定取得
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="level">Level.</param>
	public MSTtypingTimeBean getAllData(int level)
	{
		// Although it returns one bean, the method filters by level and hands all matching rows to
		// firstObject.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
		                           "MSTtypingTime", "level", level);
		List<MSTtypingTimeBean> list = selectGeneral(sql);

		MSTtypingTimeBean bean = firstObject (list);
		return bean;
	}

}

/*
 * Keeps a list of names in the system.sqlite database and answers whether a given name is already
 * recorded. selectGeneral runs a query and maps each row's no and name columns into a CGlistBean.
 * getAllData and chkRelease build SELECTs over tb_cglist and pass them to it. insertData asks
 * chkRelease first, so this path adds a name only when no row with that name exists. SQLite errors
 * are logged and leave an empty list or a skipped insert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGlistClient : DataBaseClient{
	public CGlistClient(){
		if (this.innerDB == null){
			this.innerDBfileName = "system.sqlite";
			this.innerDB = new SqliteDatabase("system.sqlite", false);
		}
	}

	public List<CGlistBean> selectGeneral(string sql){
		List<CGlistBean> list = new List<CGlistBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				CGlistBean cGlistBean = new CGlistBean();
				// Concatenating with string.Empty turns the cell into text before parsing; an
				// empty or non-numeric cell makes int.Parse throw a FormatException, which the
				// SqliteException handler below does not catch.
				cGlistBean.no = int.Parse(string.Empty + dataRow["no"]);
				cGlistBean.name = (string.Empty + dataRow["name"]);
				list.Add(cGlistBean);
			}
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}

	public List<CGlistBean> getAllData()
	{
		string sql = string.Format("SELECT * FROM {0}", "tb_cglist");
		return this.selectGeneral(sql);
	}

	public bool chkRelease(string cgName)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "tb_cglist", "name", escapeSql(cgName));
		List<CGlistBean> list = this.selectGeneral(sql);
		return list.Count > 0;
	}

	public void insertData(string cgName)
	{
		// The existence check keeps repeated unlocks of the same name from adding duplicate rows.
		if (!this.chkRelease(cgName)){
			string sql = string.Format("INSERT INTO {0} ({1}) VALUES({2}) ", "tb_cglist", "name", "'" + escapeSql(cgName) + "'");
			try{
				this.innerDB.ExecuteNonQuery(sql);
			}catch (SqliteException ex){
				Debug.Log(ex.Message);
			}
		}
	}

	/// <summary>
	/// Doubles each single quote so the value stays inside its quoted SQL literal, e.g. it's
	/// becomes it''s; null returns null, which string.Format renders as empty text.
	/// </summary>
	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

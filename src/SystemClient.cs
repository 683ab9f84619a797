/*
 * Reads and writes the settings row of tb_system in system.sqlite: coin counts, the ending flag,
 * the player name, and the database and resource version strings. getAllData and the version
 * getters take base.firstObject of all rows. Each update method issues an UPDATE without a WHERE
 * clause, so it applies to every row in the table. SQLite errors are logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemClient : DataBaseClient{
	public SystemClient(){
		if (this.innerDB == null){
			this.innerDBfileName = "system.sqlite";
			this.innerDB = new SqliteDatabase("system.sqlite", false);
		}
	}

	public List<SystemBean> selectGeneral(string sql){
		List<SystemBean> list = new List<SystemBean>();
		try{
			DataTable dataTable = this.innerDB.ExecuteQuery(sql,null);
			foreach (DataRow dataRow in dataTable.Rows){
				SystemBean systemBean = new SystemBean();
				systemBean.pub_id = int.Parse(string.Empty + dataRow["pub_id"]);
				systemBean.coin = int.Parse(string.Empty + dataRow["coin"]);
				systemBean.spcoin = int.Parse(string.Empty + dataRow["spcoin"]);
				systemBean.flg_ed = int.Parse(string.Empty + dataRow["flg_ed"]);
				systemBean.name = (string.Empty + dataRow["name"]);
				// The db_version column feeds the bean's version field, and resource_version feeds
				// re_version.
				systemBean.version = (string.Empty + dataRow["db_version"]);
				systemBean.re_version = (string.Empty + dataRow["resource_version"]);
				list.Add(systemBean);
			}
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
		return list;
	}
	
	public SystemBean getAllData(){
		string sql = string.Format("SELECT * FROM {0}", "tb_system");
		List<SystemBean> list = this.selectGeneral(sql);
		return base.firstObject<SystemBean>(list);
	}
	
	public string getAppVersion(){
		string sql = string.Format("SELECT * FROM {0}", "tb_system");
		List<SystemBean> list = this.selectGeneral(sql);
		SystemBean systemBean = base.firstObject<SystemBean>(list);
		string version = systemBean.version;
		// Strips carriage returns and line feeds, so a stored "1.2\r\n" is returned as "1.2".
		version = version.Replace("\r", string.Empty).Replace("\n", string.Empty);
		return version;
	}

	public string getResourceVersion(){
		string sql = string.Format("SELECT * FROM {0}", "tb_system");
		List<SystemBean> list = this.selectGeneral(sql);
		SystemBean systemBean = base.firstObject<SystemBean>(list);
		string version = systemBean.re_version;
		version = version.Replace("\r", string.Empty).Replace("\n", string.Empty);
		return version;
	}

	public void updateEDFlg()
	{
		// chkEDflg reports true once this has set flg_ed to 1.
		string sql = string.Format("UPDATE {0} SET {1} = '{2}'", "tb_system", "flg_ed", 1);
		Debug.Log(sql);
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}

	public void updateCoin(int coin){
		string sql = string.Format("UPDATE {0} SET {1} = '{2}'", "tb_system", "coin", coin);
		Debug.Log(sql);
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}

	public void updateSpCoin(int spcoin){
		string sql = string.Format("UPDATE {0} SET {1} = '{2}'", "tb_system", "spcoin", spcoin);
		Debug.Log(sql);
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}

	public void updateName(string namestr){
		string sql = string.Format("UPDATE {0} SET {1} = '{2}'", "tb_system", "name", escapeSql(namestr));
		Debug.Log(sql);
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}
		catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}
	
	public void updateDBver(string version, string column){
		// The column name is placed into the SQL as given, and only the value goes through
		// escapeSql. The version columns that selectGeneral reads are db_version and
		// resource_version.
		string sql = string.Format("UPDATE {0} SET {1} = '{2}'", "tb_system", column, escapeSql(version));
		Debug.Log(sql);
		try{
			this.innerDB.ExecuteNonQuery(sql);
		}catch (SqliteException ex){
			Debug.Log(ex.Message);
		}
	}

	public bool chkEDflg()
	{
		// Returns true when any tb_system row has flg_ed equal to 1.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}", "tb_system", "flg_ed", 1);
		List<SystemBean> list = this.selectGeneral(sql);
		return list.Count != 0;
	}

	private static string escapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}
}

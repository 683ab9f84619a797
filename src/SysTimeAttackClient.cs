/*
 * Reads and writes time attack scores in tb_timeattack of the shared system database, keyed by
 * category and categoryNo. insertData adds a row only for a new pair, and later changes must go
 * through updateStage, which never inserts. SqliteException is logged and swallowed, leaving an
 * empty list or no change.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysTimeAttackClient : DataBaseClient	//継承 DataBaseClient
{	
	public SysTimeAttackClient()
	{
		if(innerDB == null){
			innerDBfileName = DBDefine.systemDBname;
			innerDB = new SqliteDatabase(DBDefine.systemDBname);//データベース ファイルを開く
		}
	}

	// Query文の実行
	public List<SysTimeAttackBean> selectGeneral(string sql){
		List<SysTimeAttackBean> dataList = new List<SysTimeAttackBean>();
		try {
			DataTable dt = innerDB.ExecuteQuery(sql);
			foreach(DataRow row in dt.Rows){
				SysTimeAttackBean databean = new SysTimeAttackBean();
				// ""+value turns a null column into an empty string, which int.Parse rejects with
				// a FormatException that the SqliteException handler does not catch.
				databean.no =  int.Parse(""+row[DBDefine.sys_time_no]);
				databean.category =  int.Parse(""+row[DBDefine.sys_time_category]);
				databean.categoryNo =  int.Parse(""+row[DBDefine.sys_time_categoryNo]);
				databean.score =  int.Parse(""+row[DBDefine.sys_time_score]);
				dataList.Add(databean);
			}
		}catch(SqliteException e){
			Debug.Log(e.Message);
		}
		return dataList;
	}

	// 特定情報取得
	public SysTimeAttackBean getData(int category,int categoryNo){
		var sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4}",DBDefine.TB_TIMEATTACK,DBDefine.sys_time_category,category,DBDefine.sys_time_categoryNo,categoryNo);
		Debug.Log(sql);
		var list = selectGeneral (sql);
		// With no matching row, firstObject returns a new bean with every field 0, so a score of 0
		// also comes back when nothing is stored.
		var bean = firstObject (list);
		return bean;
	}

	// 存在チェック
	public bool chkData(int category,int categoryNo){
		var sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4}",
			DBDefine.TB_TIMEATTACK,DBDefine.sys_time_category,category,DBDefine.sys_time_categoryNo,categoryNo);
		var list = selectGeneral (sql);
		return list.Count != 0;
	}


	// -----------
	// 入力
	// -----------
	public void insertData(int category,int categoryNo,int score){
		if (chkData(category,categoryNo)) {	// 存在していたら入れない
			return;
		}
		var sql = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES({4},{5},{6}) ",
			DBDefine.TB_TIMEATTACK,
			DBDefine.sys_time_category,DBDefine.sys_time_categoryNo,DBDefine.sys_time_score,
			category,categoryNo,score
		);
		Debug.Log(sql);

		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}

	// -----------
	// 更新
	// -----------
	public void updateStage(int category,int categoryNo,int score){
		// The score goes in as a quoted literal; a pair with no row updates nothing and adds no
		// row.
		var sql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = {4} AND {5} = {6}",
			DBDefine.TB_TIMEATTACK,
			DBDefine.sys_time_score,score,
			DBDefine.sys_time_category,category,
			DBDefine.sys_time_categoryNo,categoryNo
		);
		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}
}

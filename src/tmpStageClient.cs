/*
 * Keeps the story stage list in tb_tmpStage of the database file passed in, with no, stageID and
 * score on each row. Stage IDs are escaped and spliced into SQL text; insertStage skips IDs
 * already present, and getNextStageID returns the row with the highest no. The ending screen's
 * deleteAllData, resetAutoIncrement and insertStage sequence restores a single starting row, and
 * SqliteException is logged and swallowed throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class tmpStageClient : DataBaseClient	//継承 DataBaseClient
{	
	public tmpStageClient(string dbName)
	{
		if(innerDB == null){
			innerDBfileName = dbName;
			innerDB = new SqliteDatabase(dbName);//データベース ファイルを開く
		}
	}

	// SQL文字列リテラル用のエスケープ
	private static string escape(string value){
		// Doubles single quotes so the value can sit inside a quoted literal: a'b becomes a''b;
		// null stays null and formats as an empty string.
		return value == null ? value : value.Replace("'", "''");
	}

	// Query文の実行
	public List<tmpStageBean> selectGeneral(string sql){
		List<tmpStageBean> dataList = new List<tmpStageBean>();
		try {
			DataTable dt = innerDB.ExecuteQuery(sql);
			foreach(DataRow row in dt.Rows){
				tmpStageBean databean = new tmpStageBean();
				// tb_tmpStage rows are read with the sys_stagelist column names.
				databean.no =  int.Parse(""+row[DBDefine.sys_stagelist_no]);
				databean.stageID = ""+row[DBDefine.sys_stagelist_stageID];
				databean.score =  int.Parse(""+row[DBDefine.sys_stagelist_score]);

				dataList.Add(databean);
			}
		}catch(SqliteException e){
			Debug.Log(e.Message);
		}
		return dataList;
	}


	// 全情報取得
	public List<tmpStageBean> getAllData(){
		// Newest first, by descending no.
		var sql = string.Format ("SELECT * FROM {0} ORDER BY {1} DESC",DBDefine.TB_TMP_STAGE,DBDefine.sys_stagelist_no);
		return selectGeneral (sql);
	}



	// -----------
	// 存在チェック
	// -----------
	public bool chkData(string stageID){
		var sql = string.Format ("SELECT * FROM {0} WHERE {1} = '{2}'", DBDefine.TB_TMP_STAGE, DBDefine.sys_stagelist_stageID, escape(stageID));
		var list = selectGeneral (sql);
		return list.Count != 0;
	}


	// -----------
	// 更新
	// -----------
	public void updateStage(string stageID,int score){
		var sql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'",
			DBDefine.TB_TMP_STAGE,
			DBDefine.sys_stagelist_score,score,
			DBDefine.sys_stagelist_stageID,escape(stageID)
		);

		Debug.Log(sql);
		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}

	// -----------
    // 入力
    // -----------	
	public void insertStage(string stageID){
		// An ID already present keeps its row and score unchanged.
		if (chkData(stageID)) {	// 存在していたら入れない
			return;
		}
		var sql = string.Format("INSERT INTO {0} ({1},{2}) VALUES('{3}',{4}) ",
			DBDefine.TB_TMP_STAGE,
			DBDefine.sys_stagelist_stageID,DBDefine.sys_stagelist_score,
			escape(stageID) , 0
		);
		Debug.Log(sql);

		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}


	// 全情報削除
	public void deleteAllData(){
		var sql = string.Format ("DELETE FROM {0}", DBDefine.TB_TMP_STAGE);
		Debug.Log(sql);
		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}

	// 終了した次のstageID取得
	public string getNextStageID(){
		// LIMIT 1 returns at most the highest-no row, so lastObject just unwraps it; an empty
		// table gives a new bean whose stageID is null.
		var sql = string.Format ("SELECT * FROM {0} ORDER BY {1} desc limit 1",DBDefine.TB_TMP_STAGE,DBDefine.sys_stagelist_no);
		var list = selectGeneral (sql);
		var last = lastObject (list);
		Debug.Log(sql);
		return last.stageID;
	}

	// 終了した次のstageIDを削除
	public void resetDeleteData(string stageID){
		// Deletes every row with this stageID.
		var sql = string.Format ("DELETE FROM {0} WHERE {1} = '{2}';",DBDefine.TB_TMP_STAGE,DBDefine.sys_stagelist_stageID,escape(stageID));
		Debug.Log(sql);
		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}
	}

	// オートインクリメントをリセット
	public void resetAutoIncrement(){
		// sqlite_sequence holds a counter only for tables declared with AUTOINCREMENT; removing
		// its row lets numbering start over after deleteAllData.
		var sql = string.Format ("DELETE FROM sqlite_sequence WHERE name='{0}';",DBDefine.TB_TMP_STAGE);
		Debug.Log(sql);
		try {
			innerDB.ExecuteNonQuery (sql);
		} catch(SqliteException e){
			Debug.Log(e.Message);
		}

	}
}

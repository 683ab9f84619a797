/*
 * Base for the per-table clients: a subclass sets innerDBfileName and innerDB in its constructor,
 * and its query methods pass result lists through firstObject or lastObject, which give a freshly
 * built T instead of failing on an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataBaseClient
{
	protected string innerDBfileName;
	protected SqliteDatabase innerDB;
	protected DBStatus status;

	public DataBaseClient()
	{
	}


	/// <summary>
	/// データベースファイル名を取得する
	/// </summary>
	/// <returns>データベースファイル名</returns>
	protected string getDBfileName()
	{
		return innerDBfileName;
	}


	//データベース ステータスを表す列挙型変数
	protected enum DBStatus {
		DBStatusClosed,
		DBStatusOpen
	};


	//検索結果の先頭のオブジェクトを取得
	protected T firstObject<T>(List<T> list){
		if (list.Count > 0) {
			return list[0];
		}
		// T needs a public parameterless constructor; the beans here come back with zero or null
		// fields, e.g. tmpStageBean with stageID null.
		return (T)Activator.CreateInstance (typeof(T));
	}


	//検索結果の最後のオブジェクトを取得
	protected T lastObject<T>(List<T> list){
		if (list.Count >= 1) {
			return list[list.Count - 1];
		}
		return (T)Activator.CreateInstance (typeof(T));
	}

	// テーブルのフィールド取得
	protected bool isFieldExist( string tableName, string fieldName) {
		DataTable result = innerDB.ExecuteQuery("PRAGMA table_info(" + tableName + ")");
		foreach (DataRow row in result.Rows) {
			string  columnName = row["name"] as string;
			if (columnName == fieldName) {
				return true;
			}
		}
		return false;
	}
}

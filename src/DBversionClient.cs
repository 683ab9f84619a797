/*
 * Reads the app_version table of resource.sqlite and returns the version column of its first row
 * as a string, or an empty string when the query raises a SqliteException.
 */
using UnityEngine;


using System.Data;
using Mono.Data.Sqlite;

public class DBversionClient : DataBaseClient
{
	public DBversionClient()
	{
		if (innerDB == null) {
			innerDBfileName = "resource.sqlite";
			innerDB = new SqliteDatabase ("resource.sqlite");
		}
	}

	public string getVersionData()
	{
		string sqlQuery = "SELECT * FROM app_version;";
		try{
			DataTable idtable = innerDB.ExecuteQuery(sqlQuery);
			Debug.Log (string.Empty + idtable.Rows [0] ["version"]);
			return (string.Empty + idtable.Rows [0] ["version"]);
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return string.Empty;
	}

}

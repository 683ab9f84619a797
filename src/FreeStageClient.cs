/*
 * Opens the SQLite file named by the constructor and reads stage rows from a table whose name each
 * query receives, mapping every row to a FreeStageBean in selectGeneral. The queries differ only
 * in filtering: all rows, a random subset, one row number, or all rows with a per-row acquisition
 * flag from SysFreeClient. chkNextStage only reports whether a row with the given number exists.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

public class FreeStageClient : DataBaseClient
{
	public FreeStageClient(string tbName)
	{
		// The constructor's argument names the database file; the table name is passed again to
		// each query method.
		if (innerDB == null) {
			innerDBfileName = tbName;
			innerDB = new SqliteDatabase (tbName);
		}
	}

	public List<FreeStageBean> selectGeneral(string sql)
	{
		List<FreeStageBean> mlist = new List<FreeStageBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				FreeStageBean bean 	= new FreeStageBean();
				bean.no = int.Parse(string.Empty + rowItem["no"] );
				bean.categoryNo = int.Parse(string.Empty + rowItem["categoryNo"] );

				// Text columns are copied as strings, so a NULL cell becomes an empty string
				// rather than null.
				bean.voicePath 	= string.Empty + rowItem["voicePath"];
				bean.value1 = string.Empty + rowItem["value1"];
				bean.value2 = string.Empty + rowItem["value2"];
				bean.value3 = string.Empty + rowItem["value3"];

				bean.sub1 = string.Empty + rowItem["sub1"];
				bean.sub2 = string.Empty + rowItem["sub2"];
				bean.sub3 = string.Empty + rowItem["sub3"];


				mlist.Add(bean);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}

	public List<FreeStageBean> getData(string tbName)
	{
		string sql = string.Format("SELECT * FROM {0}",tbName);
		List<FreeStageBean> list = selectGeneral(sql);
		return list;
	}

	public List<FreeStageBean> getFreeData(string tbName, int questCount)
	{
		// ORDER BY RANDOM() with LIMIT returns questCount rows in random order, or every row when
		// the table holds fewer.
		string sql = string.Format("SELECT * FROM {0} ORDER BY RANDOM() LIMIT {1} ",
		                           tbName, questCount);
		List<FreeStageBean> list = selectGeneral(sql);
		return list;
	}

	public List<FreeStageBean> getTalkData(string tbName, int no)
	{
		Debug.Log ("tbName:" + tbName + "   NO:" + no);
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
		                           tbName, "no", no);
		Debug.Log (sql);
		List<FreeStageBean> list = selectGeneral(sql);
		return list;
	}

	public List<FreeStageBean> getTalkListData(MSTfreeBean bean)
	{
		//ID取得
		string sql = string.Format("SELECT * FROM {0}",bean.tbName);
		List<FreeStageBean> list = selectGeneral(sql);

		//TALK一覧は丸ごと
		SysFreeClient sClient = new SysFreeClient ();

		for (int i = 0; i < list.Count; i ++) {
			FreeStageBean stageBean = list [i];
			// Util.getCharaID returns 10 or 20, so the first argument is 11 or 21; each row's own
			// number picks its flag.
			int flagId = sClient.chkGetFlg2 (Util.getCharaID() + 1, bean.categoryNo, stageBean.no);//chararNoは＋１の状態なので
			stageBean.getFlg = flagId;
			// Writing the bean back keeps the flag even if FreeStageBean is a value type, where
			// stageBean would only be a copy.
			list [i] = stageBean;
		}
		return list;
	}

	public bool chkNextStage(int categoryNo, int no, string tbName)
	{
		string sql = string.Format
			("SELECT * FROM {0} WHERE {1} = {2} ",
			 tbName, "no" , no);
		List<FreeStageBean> list = selectGeneral(sql);
		int cnt = list.Count;
		// A count of zero, which includes a failed query, gives false; any matching row gives
		// true.
		if (cnt < 1) {
			//NEXT STAGE OPEN
			Debug.Log ("NEXT LEVEL");
			return false;
		} else {
			return true;
		}
	}

}

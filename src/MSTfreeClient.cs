/*
 * Reads free-play stage definitions from the MSTfree table of free.sqlite. selectGeneral maps each
 * row to an MSTfreeBean, including coin costs, counts and the tbName of the stage's own table. The
 * list queries then attach an acquisition flag to each stage from SysFreeClient.chkGetFlg2, keyed
 * by category, categoryNo and stageNo. The single-row query passes its matches to firstObject, and
 * chkNextStage tests whether a stage costs no coins.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

public class MSTfreeClient : DataBaseClient
{

	public MSTfreeClient()
	{
		if (innerDB == null) {
			innerDBfileName = "free.sqlite";
			innerDB = new SqliteDatabase ("free.sqlite");
		}
	}

	public List<MSTfreeBean> selectGeneral(string sql)
	{
		List<MSTfreeBean> mlist = new List<MSTfreeBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				MSTfreeBean bean 	= new MSTfreeBean();
				bean.no 		= int.Parse(string.Empty + rowItem["no"] );
				bean.category 	= int.Parse(string.Empty + rowItem["category"] );
				bean.categoryNo = int.Parse(string.Empty + rowItem["categoryNo"]);
				bean.stageNo 	= int.Parse(string.Empty + rowItem["stageNo"] );
				bean.level 		= int.Parse(string.Empty + rowItem["level"] );
				bean.useCoin 	= int.Parse(string.Empty + rowItem["useCoin"] );
				bean.useSPCoin 	= int.Parse(string.Empty + rowItem["useSPCoin"] );
				bean.questCnt	= int.Parse(string.Empty + rowItem["questCnt"] );
				bean.missCnt	= int.Parse(string.Empty + rowItem["missCnt"] );

				bean.name 		= string.Empty + rowItem["name"];
				// tbName names the table that holds this stage's lines;
				// FreeStageClient.getTalkListData reads from that table.
				bean.tbName 	= string.Empty + rowItem["tbName"];

				mlist.Add(bean);
				Debug.Log (bean.name);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}

	/// <summary>
	/// カテゴリ指定全件取得
	/// </summary>
	/// <returns>The data.</returns>
	public List<MSTfreeBean> getData(int category)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
		                           "MSTfree", "category", category);
		List<MSTfreeBean> list = selectGeneral(sql);
			

		//GETFLAG
		SysFreeClient sClient = new SysFreeClient ();
		for (int i = 0; i < list.Count; i ++) {
			MSTfreeBean stageBean = list [i];
			int flagId = sClient.chkGetFlg2 (stageBean.category, stageBean.categoryNo, stageBean.stageNo);
			// Only flags 1 and 2 pass through unchanged; any other value, such as 3 or -1, is
			// stored as 0.
			if (flagId == 2) {
				stageBean.getFlg = 2;
			} else if (flagId == 1) {
				stageBean.getFlg = 1;
			} else {
				stageBean.getFlg = 0;	
			}


			list [i] = stageBean;
		}

		return list;
	}
	/// <summary>
	/// カテゴリ指定全件取得
	/// </summary>
	/// <returns>The data.</returns>
	public List<MSTfreeBean> getData2(int category,int categoryNo)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4}"
		                           ,"MSTfree", "category", category,"categoryNo",categoryNo);
		List<MSTfreeBean> list = selectGeneral(sql);

		//GETFLAG
		SysFreeClient sClient = new SysFreeClient ();
		for (int i = 0; i < list.Count; i ++) {
			MSTfreeBean stageBean = list [i];
			int flagId = sClient.chkGetFlg2 (stageBean.category, stageBean.categoryNo, stageBean.stageNo);
			// Unlike getData(int), this stores the raw flag, so values other than 0, 1 and 2 reach
			// the caller.
			stageBean.getFlg = flagId;

			list [i] = stageBean;
		}
		return list;
	}
	/// <summary>
	/// カテゴリ指定取得
	/// </summary>
	/// <returns>The data.</returns>
	public MSTfreeBean getData(int category,int categoryNo)
	{
		// Matches on both category and categoryNo; every matching row is passed to firstObject,
		// and its result is returned.
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4}",
		                           "MSTfree", "category", category,"categoryNo",categoryNo);
		Debug.Log (sql);
		List<MSTfreeBean> list = selectGeneral(sql);

		MSTfreeBean bean = firstObject (list);
		return bean;
	}


	public bool chkNextStage(int category, int categoryNo, int stageNo)
	{
		// A row counts only when it matches all three keys and both useCoin and useSPCoin are 0; a
		// stage with useCoin 100 gives false, and so does an unknown stage.
		string sql = string.Format
			("SELECT * FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6} AND {7} = 0 AND {8} = 0",
			 "MSTfree", "category", category,"categoryNo" ,categoryNo,"stageNo", stageNo,"useCoin","useSPCoin");
		Debug.Log (sql);
		List<MSTfreeBean> list = selectGeneral(sql);
		int cnt = list.Count;
		if (cnt < 1) {
			//NEXT STAGE OPEN
			Debug.Log ("NEXT LEVEL");
			return false;
		} else {
			return true;
		}
	}

}

/*
 * Reads still-image entries for one character from the MSTcglist table of resource.sqlite and
 * marks each entry with its release state. selectGeneral maps rows to MSTCGlistBean, and
 * getAllData then asks CGlistClient.chkRelease about each entry's name.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// スチルテーブルアクセス
/// </summary>
public class MSTCGlistClient : DataBaseClient
{
	
	public MSTCGlistClient()
	{
		if (innerDB == null) {
			innerDBfileName = "resource.sqlite";
			innerDB = new SqliteDatabase ("resource.sqlite");
		}
	}
	
	public List<MSTCGlistBean> selectGeneral(string sql)
	{
		List<MSTCGlistBean> mlist = new List<MSTCGlistBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				MSTCGlistBean bean 	= new MSTCGlistBean();
				bean.no 	= int.Parse(string.Empty + rowItem["no"] );
				bean.name 		= string.Empty + rowItem["name"];
				bean.sub 		= string.Empty + rowItem["sub"];
				bean.detail 		= string.Empty + rowItem["detail"];

				mlist.Add(bean);
			}
		}catch(SqliteException e)	{
			Debug.Log(e.Message);
		}
		return mlist;
	}
	/// <summary>
	/// キャラID指定取得
	/// </summary>
	public List<MSTCGlistBean> getAllData(int charaID)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2} ",
		                           "MSTcglist","charaID",charaID);
		List<MSTCGlistBean> list = selectGeneral(sql);


		CGlistClient cClient = new CGlistClient ();
		for (int i = 0; i < list.Count; i ++) {
			MSTCGlistBean cgBean = list [i];
			// getFlg is 1 when chkRelease returns true for the entry's name and 0 otherwise; the
			// bean is written back so the change is kept even if the bean type is a value type.
			cgBean.getFlg = cClient.chkRelease(cgBean.name) ? 1 : 0;
			list [i] = cgBean;
		}
		return list;
	}
}

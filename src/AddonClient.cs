/*
 * Reads add-on rows from the MSTaddon table of resource.sqlite into AddonBean lists. Each public
 * query builds an SQL string and passes it to selectGeneral, which runs it on the inherited
 * innerDB handle and maps each row's columns to a bean. getData then hands the matching rows to
 * the base class's firstObject and returns its result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// アドオン
/// </summary>
public class AddonClient : DataBaseClient
{

	public AddonClient()
	{
		// The handle is opened only while innerDB is still null, so a handle that is already open
		// is kept.
		if (innerDB == null) {
			innerDBfileName = "resource.sqlite";
			innerDB = new SqliteDatabase ("resource.sqlite");
		}
	}

	public List<AddonBean> selectGeneral(string sql)
	{
		List<AddonBean> mlist = new List<AddonBean>();
		try{
			DataTable idtable = innerDB.ExecuteQuery(sql);
			foreach (DataRow rowItem in idtable.Rows) {
				AddonBean bean 	= new AddonBean();
				// Prefixing string.Empty turns the cell into text, so a NULL cell reaches
				// int.Parse as an empty string and throws FormatException, which the catch below
				// does not handle.
				bean.no 		= int.Parse(string.Empty + rowItem["no"] );
				bean.name 		= string.Empty + rowItem["name"];
				bean.category 	= int.Parse(string.Empty + rowItem["category"] );
				// Product ids are lowercased here, so callers get lower-case ids whatever case is
				// stored.
				bean.product_id	= (string.Empty + rowItem["product_id"]).ToString().ToLower();
				bean.addCoin 	= int.Parse(string.Empty + rowItem["addCoin"] );

				mlist.Add(bean);
				Debug.Log (bean.name);
			}
		}catch(SqliteException e)	{
			// A SqliteException is logged and the list built so far is returned; when the query
			// itself fails, that list is empty.
			Debug.Log(e.Message);
		}
		return mlist;
	}

	/// <summary>
	/// 全件取得
	/// </summary>
	public List<AddonBean> getAllData()
	{
		string sql = string.Format("SELECT * FROM {0}", "MSTaddon");
		List<AddonBean> list = selectGeneral(sql);
		return list;
	}
	/// <summary>
	/// カテゴリ指定全件取得
	/// </summary>
	/// <returns>The data.</returns>
	public List<AddonBean> getAllData(int category)
	{
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
		                           "MSTaddon", "category", category);
		List<AddonBean> list = selectGeneral(sql);
		return list;
	}
	/// <summary>
	/// 指定取得
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="productID">Product ID.</param>
	public AddonBean getData(string productID)
	{
		// Single quotes are doubled so the id stays inside the quoted SQL literal, for example a'b
		// becomes 'a''b'; string.Format writes a null id as an empty string.
		string safeID = productID == null ? null : productID.Replace("'", "''");
		string sql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'",
		                           "MSTaddon", "product_id", safeID);
		List<AddonBean> list = selectGeneral(sql);

		AddonBean bean = firstObject (list);
		return bean;
	}

}

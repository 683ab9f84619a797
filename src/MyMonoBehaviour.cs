using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the screen controllers, with the list helpers that DataBaseClient has.
/// </summary>
public class MyMonoBehaviour : MonoBehaviour
{
	//検索結果の先頭のオブジェクトを取得
	protected T firstObject<T>(List<T> list){
		if (list.Count > 0) {
			return list[0];
		}
		return (T)Activator.CreateInstance (typeof(T));
	}

	//検索結果の最後のオブジェクトを取得
	protected T lastObject<T>(List<T> list){
		if (list.Count >= 1) {
			return list[list.Count - 1];
		}
		return (T)Activator.CreateInstance (typeof(T));
	}
}

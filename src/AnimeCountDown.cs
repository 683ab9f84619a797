using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// Counts down from a number, a step a second, showing it, and then runs the action.
/// </summary>
public class AnimeCountDown : MonoBehaviour {
	[SerializeField] Text label_count;

	public void set_init(int count, Action action)
	{
		StartCoroutine(count_down(count, action));
	}

	IEnumerator count_down(int count, Action action)
	{
		for (int i = count; i > 0; i--) {
			label_count.text = i.ToString();
			yield return new WaitForSeconds(1.0f);
		}
		label_count.text = "";
		action();
	}
}

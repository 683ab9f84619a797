/*
 * A scroll-list cell that shows a title and, when clicked, passes its section and index to action
 * if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageReleaseCell : MonoBehaviour {


		[SerializeField] private Text CellTitle;

	public Action<int,int> action;
	public int index;
	public int section;

		// Use this for initialization
		void Start () {

		}

		public void set_title(string title){
				CellTitle.text = title;
		}

	public void on_click_cell(){
			if(action != null){
					action(section,index);
			}
	}
}

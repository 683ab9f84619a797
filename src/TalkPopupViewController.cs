/*
 * Stores one callback through set_init and runs it on click if one was set.
 */
using UnityEngine;
using System;
using EasyMotion2D;

public class TalkPopupViewController : MonoBehaviour {

		System.Action callback;

		public void set_init(System.Action action){
				callback = action;
		}


		public void on_click(){
				if(callback != null){
						callback();
				}
		}

	
}

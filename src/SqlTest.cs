/*
 * Test component that, on Start, queries record "11" through an MSTscriptversionClient opened on a
 * named SQLite file and builds a title-image and message dictionary. Its public alert-delegate and
 * click handlers only write their own names to the log.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;

public class SqlTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
        sql();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("titleImg", "general_alert/alert_msg_callenge");
        dic.Add("message", "メッセージよ");
    }
    public void AlertDelegate_pushButton()
    {
        Debug.Log("AlertDelegate_pushButton");
    }
    public void AlertDelegate_selectCancelButton()
    {
        Debug.Log("AlertDelegate_selectCancelButton");
    }
    public void AlertDelegate_skipButton()
    {
        Debug.Log("AlertDelegate_skipButton");
    }
    public void AlertDelegate_selectDicOKButton(Dictionary<string, string> dic)
    {
        Debug.Log("AlertDelegate_selectDicOKButton");
    }
    public void test_click()
    {
        Debug.Log("test");
    }
    // Update is called once per frame
    void Update () {
	}
    void sql()
    {
        MSTscriptversionClient cli = new MSTscriptversionClient("resource_risa.sqlite");
        cli.getData("11");
    }
}

/*
 * Holds display data for a button and, on click, passes its own GameObject to the assigned action,
 * if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FrowButton : MonoBehaviour
{
    public string stageID;
    public string name;
    public string descript;
    public Action<object> action;
    [SerializeField]
    public GameObject red_frame;

    public void on_click()
    {
        if (action != null)
        {
            action(this.gameObject);
        }
    }
}

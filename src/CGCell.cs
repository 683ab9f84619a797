/*
 * Passes a tap on to the assigned action with this cell's section and index; with no action
 * assigned, a tap does nothing.
 */
using System;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// CG一覧のセル - MonoBehaviour
/// </summary>
public class CGCell : MonoBehaviour {
    public Action<int, int> action;
    public int index;
    //無し
    public int section;

    public void on_click()
    {
        if(action != null)
        {
            action(section, index);
        }
    }
}

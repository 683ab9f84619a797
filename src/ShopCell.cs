/*
 * Shop row holding title and money label objects; a click hands its section and index to the
 * assigned action, if any.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopCell : MonoBehaviour {
    [SerializeField]
    public GameObject label_title;

    [SerializeField]
    public GameObject label_money;

    public Action<int, int> action;

    public int index;
    public int section;

    public void on_click_cell() {
        if (action != null) {
            action(section, index);
        }
    }
}

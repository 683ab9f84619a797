/*
 * List cell that shows a title, a lock overlay and a sprite loaded from Resources under
 * Images/menu; a click passes its section and index to the action its owner assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectCell : MonoBehaviour {
    [SerializeField]
    public Text CellTitle;

    [SerializeField]
    GameObject CellLockedImage;

    [SerializeField]
    GameObject CellImage;

    public Action<int, int> action;

    public int index;
    public int section;

    void Start () {
		
	}
	
    public void set_title(string title) {
        this.CellTitle.text = title;
    }

    public void set_locked_image(bool flg) {
        this.CellLockedImage.SetActive(flg);
    }

    public void set_cell_image(string image)
    {
        CellImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/menu/" + image);
    }

    /// <summary>
    /// Does nothing while action is unset.
    /// </summary>
    public void on_click_cell() {
        if (action != null) {
            action(section, index);
        }
    }
}

/*
 * Menu cell like SelectCell with extra miss, level and coin images and a coin label. Each image
 * setter loads a sprite by name from Resources under Images/menu, and a click logs, then reports
 * section and index to the owner's action if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectCell2 : MonoBehaviour {
    [SerializeField]
    public Text CellTitle;

    [SerializeField]
    GameObject CellLockedImage;

    [SerializeField]
    GameObject CellImage;
    [SerializeField]
    GameObject MissImage;

    [SerializeField]
    GameObject LevelImage;

    [SerializeField]
    public GameObject CoinImage;
    [SerializeField]
    Text CoinLabel;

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

    public void set_coin_visible(bool flg)
    {
        this.CoinImage.SetActive(flg);
    }

    public void set_cell_image(string image)
    {
        // The name is appended to "Images/menu/" without an extension, as Resources.Load expects;
        // a missing sprite loads as null and leaves the Image without a sprite.
        CellImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/menu/" + image);
    }
    public void set_miss_image(string image)
    {
        MissImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/menu/" + image);
    }
    public void set_level_image(string image)
    {
        LevelImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/menu/" + image);
    }
    public void set_coin_image(string image)
    {
        CoinImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/menu/" + image);
    }
    public void set_coin_label(string value)
    {
        CoinLabel.text = value;
    }

    /// <summary>
    /// Owners fill index and section before clicks, since only those two values reach the callback.
    /// </summary>
    public void on_click_cell() {
        Debug.Log("click");
        if (action != null) {
            action(section, index);
        }
    }
}

/*
 * Holds one stage list cell. Its setters put text into labels and load sprites from Resources,
 * using stage_select for the cut image and story for the miss and level images. on_click_cell
 * forwards the cell's section and index to the action set by the owner, and does nothing beyond
 * logging when none is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageNewCell : MonoBehaviour {
    [SerializeField] Text CellTitle;
    [SerializeField] Image CellCutImage;
    [SerializeField] Text CellCoinLabel;
    [SerializeField] Image CellMissImage;
    [SerializeField] Image CellLevelImage;
    public Action<int,int> action;
    public int index;
    public int section;

    void Start () {
	}
    public void set_title(string title){
        CellTitle.text = title;
    }
    public void set_image(string image){
        // Resources.Load returns null for a missing path, which leaves the Image without a sprite.
        CellCutImage.sprite = Resources.Load<Sprite>("Images/stage_select/" + image);
    }
    public void set_coin(string coin){
        CellCoinLabel.text = coin;
    }
    public void set_missimage(string image){
        CellMissImage.sprite = Resources.Load<Sprite>("Images/story/" + image);
    }
    public void set_levelimage(string image){
        CellLevelImage.sprite = Resources.Load<Sprite>("Images/story/" + image);
    }
    public void on_click_cell(){
        Debug.Log("click");
        if(action != null){
            action(section, index);
        }
    }
}

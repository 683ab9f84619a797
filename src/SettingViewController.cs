/*
 * Builds the settings list on Awake: one MenuSettingCell per entry of three parallel title,
 * description and type lists, parented under scroll_contents. Switch rows read and write the
 * "sw_bgm" and "sw_se" flags through MyPlayerPrefs, defaulting to on, and call AppDelegate's
 * volume setters on change. The text row shows the player name from SystemClient and opens the
 * name dialog; confirming it destroys every cell and builds the list again so the new name shows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SettingViewController : MonoBehaviour
{

    [SerializeField] GameObject scroll_contents;

    SystemClient sysClient;

    /// <summary>
    /// The three lists are read by the same index, so a new row needs matching entries in all of
    /// them.
    /// </summary>
    List<string> titleArray = new List<string>{ "BGM", "SE", "名前" };
    List<string> descriptionArray = new List<string> {"ゲーム中のBGMの有無を設定します。", "ゲーム中の効果音の有無を設定します。\nOFFにした場合でもキャラクターボイスは流れます。",
    "ストーリーモードのプレイヤーの名前を設定します。" };
    List<string> typeArray = new List<string> { "switch", "switch",
    "text"};

    AppDelegate appDelegate;

    void Awake()
    {
        appDelegate = GameObject.Find("AppDelegate").GetComponent<AppDelegate>();
        sysClient = new SystemClient();

        this.viewDidLoad();
    }

    private void viewDidLoad()
    {

        this.set_tableview();
    }

    private void set_tableview() {

        for (int i = 0; i < titleArray.Count; i++)
        {
            GameObject cellPrefab = Resources.Load("Prefabs/MenuSettingCell") as GameObject;
            GameObject cellObj = Instantiate(cellPrefab);
            MenuSettingCell cell = cellObj.GetComponent<MenuSettingCell>();
            cell.index = i;
            cell.cell_title.text = titleArray[i];
            cell.cell_desctiption.text = descriptionArray[i];
            if (typeArray[i] == "switch")
            {
                // Row index picks the stored key: 0 is BGM, 1 is SE.
                switch (i) {
                    case 0:
                        cell.cell_switch.isOn = MyPlayerPrefs.GetBool("sw_bgm", true);
                        break;
                    case 1:
                        cell.cell_switch.isOn = MyPlayerPrefs.GetBool("sw_se", true);
                        break;
                }
                cell.cell_switch.gameObject.SetActive(true);
                // The callback receives the cell's own index, so one lambda serves both switch
                // rows.
                cell.value_changed = (int index, bool is_on) => {
                    switch (index)
                    {
                        case 0:
                            MyPlayerPrefs.SetBool("sw_bgm",is_on);
                            appDelegate.setBgmVolume(0.3f);
                            break;
                        case 1:
                            MyPlayerPrefs.SetBool("sw_se", is_on);
                            appDelegate.setSeVolume(0.9f);
                            break;
                    }
                };
            } else {
                cell.cell_button.gameObject.SetActive(true);
                SystemBean sysBean = sysClient.getAllData();
                cell.cell_button.GetComponentInChildren<Text>().text = sysBean.name ;
                cell.on_click_text = (int index) =>
                {
                    GeneralAlertView.show_setNameAlert().action_ok_click = (sender) =>
                    {
                        //リセット
                        foreach( Transform n in scroll_contents.transform ) {
                            Destroy(n.gameObject);
                        }
                        //アップデート
                        this.set_tableview();
                    };
                };
            }

            cellObj.transform.SetParent(scroll_contents.transform, false);
        }
    }



}

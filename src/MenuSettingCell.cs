using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// One row of the settings list: a switch or a button, reported with the row's index.
/// </summary>
public class MenuSettingCell : MonoBehaviour {
	[SerializeField] public Text cell_title;
	[SerializeField] public Text cell_desctiption;
	[SerializeField] public Toggle cell_switch;
	[SerializeField] public Button cell_button;

	public int index;
	public Action<int, bool> value_changed;
	public Action<int> on_click_text;

	void Awake()
	{
		cell_switch.onValueChanged.AddListener(on_switch_changed);
		cell_button.onClick.AddListener(on_click_button);
	}

	public void on_switch_changed(bool is_on)
	{
		if (value_changed != null) {
			value_changed(index, is_on);
		}
	}

	public void on_click_button()
	{
		if (on_click_text != null) {
			on_click_text(index);
		}
	}
}

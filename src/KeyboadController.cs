using UnityEngine;
using System;

/// <summary>
/// The on-screen keyboard that the play screens turn on and off: every change of its field is
/// passed to the callback set with set_editingChanged.
/// </summary>
public class KeyboadController : MonoBehaviour {
	[SerializeField] KeyboardInputField text_field;
	Action<string> editingChanged;

	void Awake()
	{
		text_field.onValueChanged.AddListener(on_value_changed);
	}

	public void set_editingChanged(Action<string> action)
	{
		editingChanged = action;
	}

	public void clear_text()
	{
		text_field.text = "";
	}

	void on_value_changed(string text)
	{
		if (editingChanged != null) {
			editingChanged(text);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One layout of GeneralAlertView (type_1 to type_5); the parts it fills and listens to.
/// </summary>
public class AlertView : MonoBehaviour {
	[SerializeField] public Text title;
	[SerializeField] public Text message;
	[SerializeField] public Image title_image;
	[SerializeField] public Button positive_button;
	[SerializeField] public Button negative_button;
	[SerializeField] public Button skip_button;
	[SerializeField] public InputField name_input_field;
	[SerializeField] public Text error_label;
}

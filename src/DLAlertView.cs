/*
 * Exposes a download alert's title, pass label and progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class DLAlertView : MonoBehaviour {
	[SerializeField]public Text titleLabel;
	[SerializeField]public Text passLabel;
	[SerializeField]public Scrollbar progressView;
}

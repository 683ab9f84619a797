/*
 * Exposes a download footer's pass label, progress bar and progress label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DLFooterView : MonoBehaviour {
	[SerializeField]public Text passLabel;
	[SerializeField]public Scrollbar progressView;
	[SerializeField]public Text progressLabel;
}

/*
 * Shows an error panel under the Canvas with the given message after a fixed prefix, and tapping
 * OK notifies the listener and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorView : MonoBehaviour {
    [SerializeField] Text ui_message;
    public ErrorListener listener;
    public string message;
    /// <summary>
    /// The text reaches the label only in Start. Callers must set listener on the returned instance
    /// before OK is pressed, because on_click_ok calls it.
    /// </summary>
    public static ErrorView show(string errorMsg) {
        // Needs an object named Canvas in the scene.
        GameObject parent = GameObject.Find ("Canvas");
        GameObject prefab = Resources.Load ("Prefabs/ErrorView")as GameObject;
        GameObject result = GameObject.Instantiate(prefab);
        result.transform.SetParent (parent.gameObject.transform, false);
        ErrorView script = result.GetComponent<ErrorView> ();
        script.message = string.Format ("エラーが発生しました。\nホーム画面に戻ります。\n\n\n【ERROR MESSAGE】\n{0}", errorMsg);
        return script;
    }
    public void Start(){
        ui_message.text = message;
    }

    public void on_click_ok(){
        this.listener.ErrorDelegate_buttonClicked ();
        Destroy (this.gameObject);
    }
}

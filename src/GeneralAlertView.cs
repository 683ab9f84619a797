/*
 * Builds modal alert dialogs under the scene object named "Canvas" from the
 * "Prefabs/GeneralAlertView" resource. Each static show_ method creates a new copy, picks one of
 * five AlertView layouts into alertview, fills in its text, wires its buttons to the instance
 * handlers, activates it and returns the component. The caller can set the action_ callbacks after
 * that return, because they are read only when a close animation finishes. Start animates the
 * dialog in, and every button handler animates it out, passes alert_dic to the matching callback,
 * then destroys the whole copy. For the text-field layout, Update and textFieldDidEndEditing move
 * the dialog, check the entered length and show the OK button only after the input is valid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GeneralAlertView : MonoBehaviour
{
    /// <summary>
    /// Prefab-assigned layouts. The show_ methods use type_1 for one button (plus optional
    /// negative), type_2 for OK/cancel, type_3 for an added skip button, type_4 for a title image,
    /// and type_5 for a text field with an error label.
    /// </summary>
    [SerializeField]
    public AlertView type_1;
    [SerializeField]
    public AlertView type_2;
    [SerializeField]
    public AlertView type_3;
    [SerializeField]
    public AlertView type_4;
    [SerializeField]
    public AlertView type_5;

    /// <summary>
    /// Read only inside the close-animation callbacks, so assigning it right after a show_ method
    /// returns is early enough; a null callback is skipped and the dialog still closes.
    /// </summary>
    public Action<Dictionary<string, object>> action_ok_click;
    public Action<Dictionary<string, object>> action_cancel_click;
    public Action<Dictionary<string, object>> action_skip_click;

    /// <summary>
    /// Passed to whichever callback fires on close; every factory sets it (empty, or the caller's
    /// own dictionary in show_alert2_Dictionary), so callbacks never get null from it.
    /// </summary>
    public Dictionary<string, object> alert_dic;

    /// <summary>
    /// The layout chosen by the factory; Start, Update and every handler act on it, so it must be
    /// set before the first frame, which every factory does.
    /// </summary>
    public AlertView alertview;

    public Button[] alert_buttons;

    /// <summary>
    /// Last seen focus state of the name field, so Update reacts only when focus changes rather
    /// than on every frame.
    /// </summary>
    bool is_focused;

    public static GeneralAlertView show_alert(string message)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        // Picks the single-button layout; remove_negative below hides any negative button and
        // centres OK.
        alert.alertview = alert.type_1;
        alert.alertview.message.text = message;
        alert.alertview.message.fontSize = 28;
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        alert.remove_negative();
        alert.alert_dic = new Dictionary<string, object>();
        view.SetActive(true);

        return alert;
    }
    /// <summary>
    /// Expects the keys "stageID", "createDate" and "score", plus "rank" when the score is
    /// non-zero; a missing key or a non-numeric score or rank throws before the dialog is shown.
    /// </summary>
    public static GeneralAlertView show_stageAlert(Dictionary<string, string> dic)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_1;

        //ここからメッセージ
        string stagestr = string.Format("【ステージ名】\n{0}", dic["stageID"]);
        string datestr = string.Format("【達成日付】\n{0}", dic["createDate"]);


        // Default two-block text, used as it stands when the score is zero.
        alert.alertview.message.text = string.Format("{0}\n\n{1}",stagestr, datestr);

        alert.alertview.message.fontSize = 28;

        alert.alertview.message.supportRichText = true;
        alert.alert_dic = new Dictionary<string, object>();

        //スコアがなければ表示させない
        if(int.Parse(dic["score"])!=0){
            string scorestr = string.Format("【ハイスコア】\n{0}",dic["score"]);
            int rank = int.Parse(dic["rank"]);
            string rankstr="--";
            switch (rank) {
                case Model.RANKPOINT_S:
                    rankstr = "S";
                    break;
                case Model.RANKPOINT_A:
                    rankstr = "A";
                    break;
                case Model.RANKPOINT_B:
                    rankstr = "B";
                    break;
                case Model.RANKPOINT_C:
                    rankstr = "C";
                    break;
                default:
                    rankstr = "--";
                    break;
            }

            Debug.Log("rankstr"+rankstr);

            string rankstr2 = string.Format("【ランク】\n{0}",rankstr);

            alert.alertview.message.text = string.Format("{0}\n\n{1}\n\n{2}\n\n{3}",stagestr,scorestr, rankstr2, datestr);            
        }
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        alert.remove_negative();
        view.SetActive(true);
        return alert;
    }


    /// <summary>
    /// Uses the "title" and "message" keys and enlarges the title to 40.
    /// </summary>
    public static GeneralAlertView show_Helpalert(Dictionary<string, string> dic)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_1;
        alert.alertview.title.fontSize = 40;
        alert.alertview.message.fontSize = 28;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.title.text = dic["title"];
        alert.alertview.message.text = dic["message"];
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        view.SetActive(true);

        return alert;
    }

    /// <summary>
    /// Keeps the caller's dictionary itself as alert_dic, so the callbacks get that same object
    /// back. "message" must exist; a value that is not a string shows as empty text.
    /// </summary>
    public static GeneralAlertView show_alert2_Dictionary(Dictionary<string, object> dic)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_2;
        alert.alertview.message.fontSize = 28;
        alert.alert_dic = dic;
        alert.alertview.message.text = dic["message"] as string;
        alert.alertview.positive_button.onClick.AddListener(() => {alert.click_button();});
        alert.alertview.negative_button.onClick.AddListener(() => {alert.click_cancel();});
        view.SetActive(true);

        return alert;
    }    
    /// <summary>
    /// Behaves like show_alert2_withCancel; the lambda and the method-group listeners call the same
    /// handlers.
    /// </summary>
    public static GeneralAlertView show_alert2(string message)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_2;
        alert.alertview.message.fontSize = 28;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.message.text = message;
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        alert.alertview.negative_button.onClick.AddListener(() => {alert.click_cancel();});
        view.SetActive(true);

        return alert;
    }

    public static GeneralAlertView show_alert2_withCancel(string message)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_2;
        alert.alertview.message.fontSize = 28;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.message.text = message;
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        alert.alertview.negative_button.onClick.AddListener(alert.click_cancel);
        view.SetActive(true);

        return alert;
    }
    /// <summary>
    /// Three-button layout with rich text on, so markup in message is rendered; skip closes through
    /// action_skip_click.
    /// </summary>
    public static GeneralAlertView show_alert3_withSkip(string message)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_3;
        alert.alertview.message.fontSize = 28;
        alert.alertview.message.supportRichText = true;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.message.text = message;
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        alert.alertview.negative_button.onClick.AddListener(alert.click_cancel);
        alert.alertview.skip_button.onClick.AddListener(alert.click_skip_button);
        view.SetActive(true);

        return alert;
    }
    public static GeneralAlertView show_alertBonus(Dictionary<string,string> dic)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_4;
        // The sprite name comes from "titleImg" under Images/general_alert; Resources.Load returns
        // null when no asset matches.
        alert.alertview.title_image.sprite = Resources.Load<Sprite>("Images/general_alert/" + dic["titleImg"]);
        alert.alertview.message.fontSize = 28;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.message.text = dic["message"];
        alert.alertview.positive_button.onClick.AddListener(alert.click_button);
        view.SetActive(true);

        return alert;
    }

    public static GeneralAlertView show_setNameAlert()
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        // Text-field layout for editing the player name. OK is wired to on_click_name_button,
        // which saves the name.
        alert.alertview = alert.type_5;
        alert.alertview.message.fontSize = 24;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.positive_button.onClick.AddListener(alert.on_click_name_button);

        SystemClient system = new SystemClient();
        SystemBean bean = system.getAllData();
        Debug.Log("name:" + bean.name);
        // A stored name of null or the literal text "null" leaves the field empty instead of
        // pre-filling it.
        if(bean.name != null && bean.name != "null"){
            alert.alertview.name_input_field.text = bean.name;
        }
        // OK stays hidden until textFieldDidEndEditing accepts a length of 1 to 6.
        alert.alertview.positive_button.gameObject.SetActive(false);

        view.SetActive(true);

        return alert;
    }

    /// <summary>
    /// Reuses the text-field layout but leaves OK visible from the start, so pressing it before
    /// editing ends passes alert_dic without a "value" key.
    /// </summary>
    public static GeneralAlertView show_textfield_alert(string title, string message)
    {
        GameObject canvas = GameObject.Find("Canvas");
        var alertobj = (GameObject)Resources.Load("Prefabs/GeneralAlertView");

        GameObject view = GameObject.Instantiate(alertobj);
        view.transform.SetParent(canvas.gameObject.transform,false);
        GeneralAlertView alert = view.GetComponent<GeneralAlertView>();
        alert.alertview = alert.type_5;
        alert.alertview.message.fontSize = 24;
        alert.alertview.title.text = title;
        alert.alertview.message.text = message;
        alert.alert_dic = new Dictionary<string, object>();
        alert.alertview.positive_button.onClick.AddListener(alert.on_click_textfield_button);
        view.SetActive(true);

        return alert;
    }


    /// <summary>
    /// Hides the negative button if the layout has one, then moves OK to x = 0 so it sits alone in
    /// the centre. The two-argument Vector3 keeps y and sets z to 0.
    /// </summary>
    public void remove_negative()
    {
        if(alertview.negative_button != null)
        {
            alertview.negative_button.gameObject.SetActive(false);
        }
        alertview.positive_button.transform.localPosition = new Vector3(0,alertview.positive_button.transform.localPosition.y);
    }

    /// <summary>
    /// Runs only after the factory has returned and set alertview. Scales from 0.5 to 1 and fades
    /// alpha from 0 to 1 over 0.2 s, then plays a sound.
    /// </summary>
    public void Start()
    {
        alertview.gameObject.SetActive(true);
        // 初期のスケールを0.5に
        alertview.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1);

        //最初は透明に
        alertview.GetComponent<CanvasGroup>().alpha = 0;

        // スケールを1.0にアニメーションさせる
        LeanTween.scale(alertview.gameObject, new Vector3(1f, 1f, 1), .2f).setOnComplete(() =>
        {
            // After the grow animation, a text-field layout gets its field selected and a
            // simulated click, which activates the field as a tap would; other layouts have no
            // field and skip this.
            if(alertview.name_input_field != null)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(alertview.name_input_field.gameObject, null);
                alertview.name_input_field.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
        });

        // アルファ値を1にする
        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;
        }, 0, 1, .2f);

        Util.playSE("se_push3");

    }

    /// <summary>
    /// Polls focus each frame because nothing else here reports when the field gains focus.
    /// </summary>
    public void Update()
    {
        if(alertview.name_input_field != null)
        {
            if(alertview.name_input_field.isFocused == true)
            {
                if(!is_focused)
                {
                    // Editing starts, so OK is hidden until the new text is checked. The dialog is
                    // raised by 45% of its own height; a height of 400 gives y = 180.
                    alertview.positive_button.gameObject.SetActive(false);
                    is_focused = true;
                    alertview.GetComponent<RectTransform>().localPosition = new Vector3(0, alertview.GetComponent<RectTransform>().sizeDelta.y * 0.45f, 0);
                }
            }
            else
            {
                
                if(is_focused)
                {
                    // Losing focus only restores the position; OK comes back only through
                    // textFieldDidEndEditing.
                    is_focused = false;
                    alertview.GetComponent<RectTransform>().localPosition = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// The dialog shrinks to 0.1 and fades from 1 to 0 over 0.2 s. Only when the shrink completes
    /// is the callback run and the whole alert object, not just the layout, destroyed.
    /// </summary>
    public void click_button()
    {
        LeanTween.scale(alertview.gameObject, new Vector3(0.1f, 0.1f, 1f), .2f).setOnComplete(()=>
        {
            if (action_ok_click != null)
            {
                action_ok_click(alert_dic);
            }
            Destroy(gameObject);
        });

        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;

        }, 1, 0, .2f);
    }

    /// <summary>
    /// Same close sequence as click_button, but it reports through action_skip_click.
    /// </summary>
    public void click_skip_button()
    {
        LeanTween.scale(alertview.gameObject, new Vector3(0.1f, 0.1f, 1f), .2f).setOnComplete(() =>
        {
            if (action_skip_click != null)
            {
                action_skip_click(alert_dic);
            }
            Destroy(gameObject);
        });

        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;

        }, 1, 0, .2f);

    }

    /// <summary>
    /// Plays the close sound first, then closes the same way and reports through
    /// action_cancel_click.
    /// </summary>
    public void click_cancel()
    {
        Util.closeSE();
        LeanTween.scale(alertview.gameObject, new Vector3(0.1f, 0.1f, 1f), .2f).setOnComplete(() =>
        {
            if (action_cancel_click != null)
            {
                action_cancel_click(alert_dic);
            }
            Destroy(gameObject);
        });

        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;

        }, 1, 0, .2f);
    }

    /// <summary>
    /// Saves the field's current text at once, before the animation, rather than the "value" stored
    /// in alert_dic; it then closes through action_ok_click.
    /// </summary>
    public void on_click_name_button()
    {
        SystemClient system = new SystemClient();
        system.updateName(alertview.name_input_field.text);
        LeanTween.scale(alertview.gameObject, new Vector3(0.1f, 0.1f, 1f), .2f).setOnComplete(()=>
        {
            if (action_ok_click != null)
            {
                action_ok_click(alert_dic);
            }
            Destroy(gameObject);
        });

        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;

        }, 1, 0, .2f);
    }

    /// <summary>
    /// Closes through action_ok_click with no check of its own; this relies on "value" having been
    /// stored by textFieldDidEndEditing.
    /// </summary>
    public void on_click_textfield_button()
    {
        LeanTween.scale(alertview.gameObject, new Vector3(0.1f, 0.1f, 1f), .2f).setOnComplete(()=>
        {
            if (action_ok_click != null)
            {
                action_ok_click(alert_dic);
            }
            Destroy(gameObject);
        });

        LeanTween.value(alertview.gameObject, (float value) =>
        {
            alertview.GetComponent<CanvasGroup>().alpha = value;

        }, 1, 0, .2f);
    }

    public void textFieldDidBeginEditing(string value)
    {
        Debug.Log("value:" + value);
    }

    /// <summary>
    /// Resets the raised position first, so it also undoes the shift from Update. The length checks
    /// read the field's text and count UTF-16 units.
    /// </summary>
    public void textFieldDidEndEditing(string value)
    {
        is_focused = false;
        alertview.GetComponent<RectTransform>().localPosition = Vector3.zero;

        // An empty name shows SYSTEM_ERROR9 and a name such as "abcdefg" (7) shows SYSTEM_ERROR8;
        // both return early, so OK stays hidden and "value" keeps its old entry.
        if(alertview.name_input_field.text.Length == 0)
        {
            alertview.error_label.text = Message.SYSTEM_ERROR9;
            return;
        }
        if(alertview.name_input_field.text.Length > 6)
        {
            alertview.error_label.text = Message.SYSTEM_ERROR8;
            return;
        }
        alertview.error_label.text = String.Empty;
        // Removing first lets Add succeed when a value from an earlier edit is already stored,
        // instead of throwing on a duplicate key.
        alert_dic.Remove("value");
        alert_dic.Add("value", value);
        alertview.positive_button.gameObject.SetActive(true);
    }

}

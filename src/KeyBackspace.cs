using UnityEngine;

public class KeyBackspace : MonoBehaviour {
    [SerializeField]
    KeyboardInputField text_field = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void on_click_backspace()
	{
		// The text is cut to its length minus one, or to zero. A one-character text becomes empty,
		// and an empty text stays empty.
		this.text_field.text = this.text_field.text.Substring(0,this.text_field.text.Length-1 > 0 ? this.text_field.text.Length-1 : 0) ;
	}
	
	
}

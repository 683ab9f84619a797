using UnityEngine.UI;

/// <summary>
/// The text field of the on-screen keyboard; what is typed into it is what the play screens check.
/// </summary>
public class KeyboardInputField : InputField {
}

/*
 * Exposes three inspector-assigned buttons: skip, finish and close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseView : MonoBehaviour
{

    [SerializeField]
    public Button SkipButton;

    [SerializeField]
    public Button FinishButton;

    [SerializeField]
    public Button CloseButton;

}

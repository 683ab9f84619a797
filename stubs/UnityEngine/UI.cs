// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems)
// and scene loading (UnityEngine.SceneManagement): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction l in listeners.ToList()) l(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class EventSystem : UIBehaviour
    {
        static EventSystem current_;
        /// <summary>
        /// When no EventSystem is set, this creates a bare one with no GameObject. In Unity,
        /// current is null until an EventSystem is enabled.
        /// </summary>
        public static EventSystem current { get { return current_ ?? (current_ = new EventSystem()); } }
        /// <summary>
        /// This does nothing in the stub. Unity changes the selected object and sends deselect and
        /// select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }
        public Scene(string name) : this() { this.name = name; }
    }
    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Scene GetActiveScene() { return active; }
        /// <summary>The scene changes at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }
    public class Text : Graphic
    {
        string text_ = "";
        /// <summary>Never null: null is kept as "", as the engine does.</summary>
        public string text { get { return text_; } set { text_ = value ?? ""; } }
        public int fontSize = 14;
        public bool supportRichText = true;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }
    public class RawImage : Graphic { public Texture texture; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOn_;
        public bool isOn { get { return isOn_; } set { if (isOn_ == value) return; isOn_ = value; onValueChanged.Invoke(value); } }
    }
    public class InputField : Selectable, IPointerClickHandler
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string text_ = "";
        public string text { get { return text_; } set { value = value ?? ""; if (text_ == value) return; text_ = value; onValueChanged.Invoke(value); } }
        /// <summary>No one holds the device's keyboard here, so a field is never focused.</summary>
        public bool isFocused { get { return false; } }
        /// <summary>
        /// Empty here. In Unity, clicking an interactable field activates it for typing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { }
    }
    public class Scrollbar : Selectable
    {
        public float value, size;
    }
    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

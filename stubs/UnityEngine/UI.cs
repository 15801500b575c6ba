// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events) and event
// system (UnityEngine.EventSystems): state only (texts, sprites, colours, values), with the
// listeners of buttons, sliders and toggles called as a user's action would call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    public abstract class UnityEventBase
    {
        // Persistent listeners are the ones an editor scene wires; each has a call state.
        protected readonly List<(Delegate call, UnityEventCallState state)> persistent = new List<(Delegate, UnityEventCallState)>();
        protected readonly List<Delegate> runtime = new List<Delegate>();
        public void SetPersistentListenerState(int index, UnityEventCallState state) => persistent[index] = (persistent[index].call, state);
        public void RemoveAllListeners() => runtime.Clear();
        protected void AddPersistent(Delegate call) => persistent.Add((call, UnityEventCallState.RuntimeOnly));
        protected IEnumerable<Delegate> Calls() =>
            persistent.Where(p => p.state != UnityEventCallState.Off).Select(p => p.call).Concat(runtime).ToList();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
        public void Invoke(T0 a) { foreach (UnityAction<T0> c in Calls()) c(a); }
    }
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => runtime.Add(call);
        public void Invoke(T0 a, T1 b) { foreach (UnityAction<T0, T1> c in Calls()) c(a, b); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        GameObject selected;
        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject go) => selected = go;
        void Awake() { current = this; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }
    public abstract class MaskableGraphic : Graphic { }

    public class TextGenerator { internal Text owner; public int characterCount => owner.text.Length; }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font = new Font();
        public int fontSize = 14;
        public int resizeTextMaxSize = 40;
        public TextAnchor alignment;
        public TextGenerator cachedTextGenerator => new TextGenerator { owner = this };
    }
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
    }
    public class Shadow : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance; }
    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // What a tap does: the listeners run only on an active, interactable button.
        public void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        float current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.RoundToInt(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;
        public bool isOn
        {
            get => on;
            set
            {
                // Here a toggle can always be turned off, even when it is the only one on in its
                // group; Unity's ToggleGroup keeps one toggle on unless allowSwitchOff is set.
                if (on == value) return;
                on = value;
                if (on && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }
    }
    public class ToggleGroup : UIBehaviour
    {
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in FindObjectsOfType<Toggle>())
                if (t.group == this && t != toggle) t.isOn = false;
        }
    }
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public void StopMovement() => velocity = Vector2.zero;
    }
}

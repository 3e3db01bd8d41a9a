// Stand-in for Unity's UnityEngine.UI.Selectable, Button, Toggle and InputField (the engine is not on these machines).
// Press(), setting isOn and EndEdit(text) are how the host clicks and types.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        // Unset in the data = the Graphic on the same object, as Unity's editor assigns it.
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        // Active in the hierarchy, enabled and interactable.
        public bool IsInteractable()
        {
            return interactable && enabled && gameObject.activeInHierarchy;
        }

        // Host-facing: an active raycast target stretched over its parent (a full-screen panel) that comes after this and its
        // children in the same root, so is drawn above them, takes the pointer from this.
        public bool IsCovered()
        {
            Transform[] order = transform.root.GetComponentsInChildren<Transform>();
            foreach (Transform t in order.Skip(Array.IndexOf(order, transform) + GetComponentsInChildren<Transform>().Length))
            {
                Graphic g = t.GetComponent<Graphic>();
                RectTransform r = t as RectTransform;
                if (g != null && g.enabled && r != null && r.anchorMin == Vector2.zero && r.anchorMax == new Vector2(1f, 1f))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Host-facing: a click.
        public void Press()
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        // The data may set m_IsOn to start on without raising the event.
        [SerializeField]
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        // The data may set m_Text to start with a text without raising the event.
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }

        // Host-facing: the user typed text and finished editing.
        public void EndEdit(string text)
        {
            this.text = text;
            onEndEdit.Invoke(m_Text);
        }
    }
}

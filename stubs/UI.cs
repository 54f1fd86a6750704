// Stand-in for Unity UI, its EventSystem, UnityEvent and TextMeshPro, written for the scripts in src/.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI {
    /// <summary>Each graphic has its own material.</summary>
    public class Graphic : Behaviour {
        public Color color = new Color(1, 1, 1);
        Material ownMaterial;
        /// <summary>
        /// A graphic with no material set gets a new Material of its own here, unlike Unity, where
        /// it returns the shared default material.
        /// </summary>
        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
    }

    public class Image : Graphic { }

    public class Text : Graphic {
        public string text = "";
    }

    /// <summary>The value is kept within min and max.</summary>
    public class Slider : Behaviour {
        float min, max = 1f, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class Selectable : Behaviour {
        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems {
    /// <summary>Keeps the selection; a Submit press with navigation on clicks the selected Button.</summary>
    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        public bool sendNavigationEvents = true;
        GameObject selected;

        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        void Awake() => current = this;

        void Update() {
            if (!sendNavigationEvents || !Input.GetButtonDown("Submit") || selected == null || !selected.activeInHierarchy) return;
            var button = selected.GetComponent<UnityEngine.UI.Button>();
            if (button != null && button.enabled) button.onClick.Invoke();
        }
    }
}

namespace TMPro {
    public class TMP_Text : UnityEngine.UI.Graphic {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

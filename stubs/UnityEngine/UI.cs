// Stand-in for the Unity engine: UnityEvent, the event system's click and pointer test, and the UI
// components (Canvas, Image, Text, Button, Toggle, Slider, GridLayoutGroup).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>A copy with its own listener list, as Instantiate gives each clone.</summary>
        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.OwnListeners();
            return copy;
        }

        internal abstract void OwnListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
        internal override void OwnListeners() { calls = new List<UnityAction>(calls); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
        internal override void OwnListeners() { calls = new List<UnityAction<T0>>(calls); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        void OnEnable() { current = this; }

        /// <summary>Whether a UI raycast target lies under the pointer.</summary>
        public bool IsPointerOverGameObject() { return Engine.RaycastUI(Input.mousePosition) != null; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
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
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>
        /// This stub tests the box spanned by two opposite world corners, so a rotated graphic
        /// counts as its axis-aligned bounds. Unity tests the point against the rotated rectangle
        /// itself.
        /// </summary>
        internal bool Contains(Vector3 point)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            return new Rect(Mathf.Min(corners[0].x, corners[2].x), Mathf.Min(corners[0].y, corners[2].y),
                Mathf.Abs(corners[2].x - corners[0].x), Mathf.Abs(corners[2].y - corners[0].y)).Contains(point);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>One toggle of a group is on; clicking it again leaves it on.</summary>
    public class ToggleGroup : UIBehaviour
    {
    }

    /// <summary>Turning one toggle of a group on turns the others of the group off.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on) return;
                on = value;
                if (on && group != null)
                {
                    foreach (GameObject go in Engine.SceneObjects())
                    {
                        foreach (Toggle other in go.GetComponents<Toggle>()) if (other != this && other.group == group) other.isOn = false;
                    }
                }
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || on && group != null) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>Lays the active children out in cells, row by row from the top left, each frame.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;

        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            int columns = Mathf.Max(1, (int)((rt.rect.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                var cell = child as RectTransform;
                if (cell == null || !child.gameObject.activeSelf) continue;
                cell.anchorMin = cell.anchorMax = new Vector2(0, 1);
                cell.pivot = new Vector2(0.5f, 0.5f);
                cell.sizeDelta = cellSize;
                cell.anchoredPosition = new Vector2(padding.left + (i % columns) * (cellSize.x + spacing.x) + cellSize.x / 2,
                    -(padding.top + (i / columns) * (cellSize.y + spacing.y) + cellSize.y / 2));
                i++;
            }
        }
    }
}

// Stand-in for the Unity engine: events, the UI components and the event-system handler interfaces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Removes the listeners added while running; those set in the scene stay.</summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>A listener set in the scene: TARGET's public METHOD with its one argument.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            persistent.Add((target, method, args));
        }

        public void Invoke()
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            foreach (UnityAction call in listeners.ToList()) call();
        }

        internal UnityEvent Copy(Func<object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var (target, method, args) in persistent)
            {
                copy.persistent.Add((map(target), method, args.Select(a => a is Object ? map(a) : a).ToArray()));
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;

        /// <summary>Its lines times its line height.</summary>
        public float preferredHeight => text.Split('\n').Length * fontSize;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }

    public class Canvas : Behaviour { }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only a Text on the same object counts here, or else the rect's current height; Unity
        /// asks every layout element on the object.
        /// </summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text != null ? text.preferredHeight : rect.rect.height;
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            // The current width is returned here, while Unity asks the object's layout elements
            // for a preferred width.
            return rect.rect.width;
        }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutSelfController : ILayoutController { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

// Stand-in for Unity UI: Graphic/Image/Text/Button, Canvas, CanvasGroup, RectTransformUtility, assets (Sprite, Font, Material), EventSystems and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public class Material : Object
    {
        /// <summary>
        /// Does nothing, so the colour is neither kept nor applied, unlike Unity, which sets the
        /// named shader property.
        /// </summary>
        public void SetColor(string name, Color value) { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public static class RectTransformUtility
    {
        // Overlay (no camera): screen pixels minus the rect's position. With a camera: the viewport point spread over the root canvas's size.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var canvas = cam == null ? null : rect.GetComponentsInParent<Canvas>().LastOrDefault()?.transform as RectTransform;
            if (canvas == null) { localPoint = screenPoint - (Vector2)rect.position; return true; }
            var vp = cam.ScreenToViewportPoint(screenPoint);
            var p = (Vector2)canvas.position + new Vector2((vp.x - 0.5f) * canvas.sizeDelta.x, (vp.y - 0.5f) * canvas.sizeDelta.y);
            localPoint = p - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        /// <summary>
        /// Leaves sizeDelta unchanged, whereas Unity resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    // current is the enabled event system (null while it is disabled).
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public int pointerId { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    // Persistent listeners (target, public method, optional argument) are what Instantiate copies and re-targets.
    public abstract class UnityEventBase
    {
        List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        public void AddPersistentListener(Object target, string methodName, object arg = null) => persistent.Add((target, methodName, arg));

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.persistent = persistent.Select(p => (remap(p.target), p.method, p.arg)).ToList();
            return e;
        }

        protected void InvokePersistent()
        {
            foreach (var p in persistent.ToList())
            {
                if (!p.target) continue;
                var types = p.arg == null ? System.Type.EmptyTypes : new[] { p.arg.GetType() };
                var m = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null, types, null);
                if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
                m.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, p.arg == null ? null : new[] { p.arg }, null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokePersistent();
    }
}

// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// graphics, controls, events and click delivery with the event system's hit rules. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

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
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public GameObject pointerPress { get; set; }
        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    /// <summary>
    /// Delivers a click to an object as the event system does: only when the object would be hit
    /// (active, not scaled to zero, a graphic on it that takes raycasts), then to every click
    /// handler of the nearest object, it or a parent, that has one.
    /// </summary>
    public static class PointerInput
    {
        /// <summary>Why a click on the object would not hit it, or null when it would.</summary>
        public static string Miss(GameObject go)
        {
            if (go == null) return "no such object";
            if (!go.activeInHierarchy) return "inactive";
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0) return "hidden (scale 0 on " + t.name + ")";
                var group = t.gameObject.FindComponent(typeof(CanvasGroup)) as CanvasGroup;
                if (group != null && group.enabled && !group.blocksRaycasts) return "its canvas group blocks no raycasts";
            }
            var graphic = go.FindComponent(typeof(UI.Graphic)) as UI.Graphic;
            if (graphic == null || !graphic.enabled) return "no graphic to hit";
            if (!graphic.raycastTarget) return "not a raycast target";
            return null;
        }

        /// <summary>The handlers a click on the object reaches, or none.</summary>
        public static List<IPointerClickHandler> Handlers(GameObject go)
        {
            var handlers = new List<IPointerClickHandler>();
            for (var t = go.transform; t != null && handlers.Count == 0; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is IPointerClickHandler h && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
            return handlers;
        }

        /// <summary>Clicks the object; returns why it was not hit, or null when the click was delivered.</summary>
        public static string Click(GameObject go)
        {
            string miss = Miss(go);
            if (miss != null) return miss;
            var data = new PointerEventData { pointerPress = go, position = go.transform.position };
            foreach (var h in Handlers(go))
            {
                try { h.OnPointerClick(data); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f,
                };
            }
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        Material graphicMaterial;
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        /// <summary>The default canvas material while none is set.</summary>
        public virtual Material material
        {
            get { return graphicMaterial != null ? graphicMaterial : Canvas.GetDefaultCanvasMaterial(); }
            set { graphicMaterial = value; }
        }
        public virtual Texture mainTexture
        {
            get { return material.mainTexture != null ? material.mainTexture : Texture2D.whiteTexture; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : base.mainTexture; } }
        public void SetNativeSize()
        {
            if (sprite == null) return;
            ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string content = string.Empty;
        public virtual string text { get { return content; } set { content = value ?? string.Empty; } }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>The height its lines take: one line height a line.</summary>
        public float preferredHeight
        {
            // Unlike Unity, which measures laid-out text with the font, this stub counts
            // newline-separated lines at 1.15 times the font size each. For example, "a\nb" at
            // size 14 and spacing 1 gives 2 * 14 * 1 * 1.15 = 32.2.
            get { return content.Length == 0 ? 0f : content.Split('\n').Length * fontSize * lineSpacing * 1.15f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>
        /// Only the flag counts here; Unity also returns false when a parent canvas group is not
        /// interactable.
        /// </summary>
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// The event data is ignored here, so any pointer button clicks; Unity's Button reacts only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        bool on = true;
        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                // Unity fades the alpha of the toggle's graphic; this stub enables or disables the
                // graphic instead.
                if (graphic != null) graphic.enabled = value;
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>
    /// This stub is empty, so nothing scrolls, unlike Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
    }

    /// <summary>
    /// This stub is empty, so children are not clipped, unlike Unity's Mask.
    /// </summary>
    public class Mask : UIBehaviour
    {
    }
}

// Stand-in for UnityEngine.UI: graphics, selectables (Button, InputField, Slider), ScrollRect, LayoutElement.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        public static Material defaultGraphicMaterial => defaultMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        // Never null: the shared default material when none is set, as in Unity.
        public virtual Material material { get => m_Material ?? defaultGraphicMaterial; set => m_Material = value; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        // Nothing is drawn, so there is no alpha to fade.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// Read-only and always true here, while Unity's interactable has a setter; nothing in this
        /// stub can make a selectable non-interactive.
        /// </summary>
        public bool interactable { get; } = true;
    }

    // A click handler, so a click lands on it; no code listens to its onClick, so the click ends here.
    public class Button : Selectable, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        // Setting it from code fires onValueChanged when it changes, as in Unity.
        public string text
        {
            get => m_Text;
            set { if (Store(value)) onValueChanged.Invoke(m_Text); }
        }
        public void SetTextWithoutNotify(string value) => Store(value);
        bool Store(string value)
        {
            value ??= "";
            if (value == m_Text) return false;
            m_Text = value;
            return true;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value, m_Min, m_Max = 1f;
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        void Set(float v) => m_Value = Mathf.Clamp(v, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
    }

    // Drags move the content; after a drag it glides on its velocity and is pulled back inside the scroll rect.
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        /// <summary>
        /// Fixed here, with inertia always on; in Unity decelerationRate is a settable property
        /// (0.135 by default) and inertia can be switched off.
        /// </summary>
        const float decelerationRate = 0.135f;
        bool dragging;
        public RectTransform content { get; set; }
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        RectTransform View => (RectTransform)transform;

        // Content and view bounds in world space (scale ignored); content smaller than the view grows to it around its pivot.
        void Bounds(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax)
        {
            var v = View; var vr = v.rect; var vp = (Vector2)v.position;
            vMin = vp + vr.min; vMax = vp + vr.max;
            var cr = content.rect; var cp = (Vector2)content.position;
            cMin = cp + cr.min; cMax = cp + cr.max;
            var excess = (vMax - vMin) - (cMax - cMin);
            if (excess.x > 0) { cMin.x -= excess.x * content.pivot.x; cMax.x += excess.x * (1 - content.pivot.x); }
            if (excess.y > 0) { cMin.y -= excess.y * content.pivot.y; cMax.y += excess.y * (1 - content.pivot.y); }
        }
        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            Bounds(out var cMin, out var cMax, out var vMin, out var vMax);
            float cs = axis == 0 ? cMax.x - cMin.x : cMax.y - cMin.y, vs = axis == 0 ? vMax.x - vMin.x : vMax.y - vMin.y;
            float c0 = axis == 0 ? cMin.x : cMin.y, v0 = axis == 0 ? vMin.x : vMin.y;
            if (cs <= vs) return v0 > c0 ? 1 : 0;
            return (v0 - c0) / (cs - vs);
        }
        /// <summary>
        /// Read-only in this stub, while Unity's normalized positions also have setters that move
        /// the content.
        /// </summary>
        public float horizontalNormalizedPosition => GetNormalized(0);
        public float verticalNormalizedPosition => GetNormalized(1);
        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
        void Move(Vector2 d) => SetContentAnchoredPosition(content.anchoredPosition + d);
        Vector2 Offset()
        {
            if (content == null) return Vector2.zero;
            Bounds(out var cMin, out var cMax, out var vMin, out var vMax);
            var o = Vector2.zero;
            o.x = cMin.x > vMin.x ? vMin.x - cMin.x : cMax.x < vMax.x ? vMax.x - cMax.x : 0;
            if (vertical) o.y = cMin.y > vMin.y ? vMin.y - cMin.y : cMax.y < vMax.y ? vMax.y - cMax.y : 0;
            return o;
        }
        protected virtual void LateUpdate()
        {
            if (content == null || dragging) return;
            float dt = Time.unscaledDeltaTime;
            if (velocity.sqrMagnitude > 1f)
            {
                Move(velocity * dt);
                velocity *= Mathf.Pow(decelerationRate, dt);
            }
            else velocity = Vector2.zero;
            var o = Offset();
            // Content out of bounds snaps back in a single frame here, where Unity's default
            // Elastic movement eases it back over several frames.
            if (o.sqrMagnitude > 0.0001f) { Move(o); velocity = Vector2.zero; }
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            dragging = true;
            velocity = Vector2.zero;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || content == null || !IsActive()) return;
            Move(eventData.delta);
            velocity = eventData.delta / Time.unscaledDeltaTime;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;
    }
}

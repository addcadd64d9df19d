// Stand-in for UnityEngine.UI: graphics, selectables (Button, Toggle, InputField, Slider), ScrollRect, layout properties.
using System;
using System.Collections.Generic;
using System.Linq;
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
        public float crossFadeAlpha { get; private set; } = 1f; // the alpha that CrossFadeAlpha last asked for
        public RectTransform rectTransform => (RectTransform)transform;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => crossFadeAlpha = alpha;
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
        public bool useGraphicAlpha { get; set; } = true;
    }
    public class Outline : Shadow { }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        // False when this or a CanvasGroup above it says no.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.UnregisterToggle(this);
                m_Group = value;
                m_Group?.RegisterToggle(this);
                if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, send);
            }
            if (send) onValueChanged.Invoke(m_IsOn);
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        protected override void OnEnable() { if (m_Group != null) group = m_Group; }
        protected override void OnDestroy() => m_Group?.UnregisterToggle(this);
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) => toggles.Remove(t);
        internal void NotifyToggleOn(Toggle on, bool send = true)
        {
            foreach (var t in toggles.ToArray())
                if (t != on) { if (send) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            allowSwitchOff = old;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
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
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == m_Text) return false;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            return true;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value, m_Min, m_Max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value, true); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_Min, m_Max) ? 0 : Mathf.Clamp01((m_Value - m_Min) / (m_Max - m_Min));
            set => this.value = m_Min + (m_Max - m_Min) * value;
        }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool send)
        {
            v = Mathf.Clamp(v, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (send) onValueChanged.Invoke(v);
        }
    }

    // Drags move the content; after a drag it glides on its velocity and, unless Unrestricted, is pulled back inside the viewport.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        bool dragging;
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        RectTransform View => viewport != null ? viewport : (RectTransform)transform;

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
        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Bounds(out var cMin, out var cMax, out var vMin, out var vMax);
            float cs = axis == 0 ? cMax.x - cMin.x : cMax.y - cMin.y, vs = axis == 0 ? vMax.x - vMin.x : vMax.y - vMin.y;
            float c0 = axis == 0 ? cMin.x : cMin.y, v0 = axis == 0 ? vMin.x : vMin.y;
            float d = v0 - value * (cs - vs) - c0;
            if (Math.Abs(d) > 0.01f) Move(axis == 0 ? new Vector2(d, 0) : new Vector2(0, d));
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
        void Move(Vector2 d) => SetContentAnchoredPosition(content.anchoredPosition + d);
        Vector2 Offset()
        {
            if (movementType == MovementType.Unrestricted || content == null) return Vector2.zero;
            Bounds(out var cMin, out var cMax, out var vMin, out var vMax);
            var o = Vector2.zero;
            if (horizontal) o.x = cMin.x > vMin.x ? vMin.x - cMin.x : cMax.x < vMax.x ? vMax.x - cMax.x : 0;
            if (vertical) o.y = cMin.y > vMin.y ? vMin.y - cMin.y : cMax.y < vMax.y ? vMax.y - cMax.y : 0;
            return o;
        }
        protected virtual void LateUpdate()
        {
            if (content == null || dragging) return;
            float dt = Time.unscaledDeltaTime;
            if (inertia && velocity.sqrMagnitude > 1f)
            {
                Move(velocity * dt);
                velocity *= Mathf.Pow(decelerationRate, dt);
            }
            else velocity = Vector2.zero;
            var o = Offset();
            if (o.sqrMagnitude > 0.0001f) { Move(o); velocity = Vector2.zero; }
        }
        public virtual void StopMovement() => velocity = Vector2.zero;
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
        public virtual void OnScroll(PointerEventData data)
        {
            if (content != null && IsActive()) Move(data.scrollDelta * scrollSensitivity);
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1;
        public float flexibleHeight { get; set; } = -1;
    }

    // Layout components keep their settings only; children are not arranged.
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}

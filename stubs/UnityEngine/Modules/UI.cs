// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Text, Image, Selectable, InputField, ContentSizeFitter and
// LayoutUtility; widgets keep their values, nothing is drawn. Text sizes are estimated from the character count.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public interface ILayoutElement {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutSelfController : ILayoutController { }

    public abstract class Graphic : UIBehaviour {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color {
            get { return m_Color; }
            set {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return null; } }
        public virtual Material material {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public int depth { get { return -1; } }

        public virtual void SetAllDirty() {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
            Color c = targetColor;
            if (!useAlpha) c.a = color.a;
            color = c;
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
            Color c = color;
            c.a = alpha;
            color = c;
        }

        protected override void OnEnable() {
            base.OnEnable();
            SetAllDirty();
        }
        protected override void OnDisable() {
            SetLayoutDirty();
            base.OnDisable();
        }
    }

    public abstract class MaskableGraphic : Graphic {
        [SerializeField] bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
    }

    public class Text : MaskableGraphic, ILayoutElement {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text {
            get { return m_Text; }
            set {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public override Texture mainTexture { get { return m_Font != null && m_Font.material != null ? m_Font.material.mainTexture : base.mainTexture; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>Estimate: the longest line at half the font size per character.</summary>
        public virtual float preferredWidth {
            get {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        /// <summary>Estimate: the line count times the font size and line spacing.</summary>
        public virtual float preferredHeight {
            get { return m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
        }
    }

    public class Image : MaskableGraphic, ILayoutElement {
        public enum Type {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] float m_FillAmount = 1f;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : base.mainTexture; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
        // Sprite pixels at the canvas' default 100 reference pixels per unit.
        public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width * 100f / overrideSprite.pixelsPerUnit : 0f; } }
        public virtual float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height * 100f / overrideSprite.pixelsPerUnit : 0f; } }
    }

    public class Selectable : UIBehaviour {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public virtual bool IsInteractable() { return m_Interactable; }
        public virtual void Select() {
            EventSystem system = EventSystem.current;
            if (system != null && !system.alreadySelecting) system.SetSelectedGameObject(gameObject);
        }
    }

    public class InputField : Selectable {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent valueChanged = new OnChangeEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool isFocused { get; private set; }
        public SubmitEvent onEndEdit { get { return endEdit; } set { endEdit = value; } }
        public OnChangeEvent onValueChanged { get { return valueChanged; } set { valueChanged = value; } }

        /// <summary>The text; setting it cuts it to the limit, shows it in textComponent and calls onValueChanged.</summary>
        public string text {
            get { return m_Text; }
            set {
                value = value ?? string.Empty;
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                if (m_Placeholder != null) m_Placeholder.enabled = value.Length == 0;
                if (valueChanged != null) valueChanged.Invoke(value);
            }
        }

        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() {
            if (!isFocused) return;
            isFocused = false;
            if (endEdit != null) endEdit.Invoke(m_Text);
        }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController {
        public enum FitMode {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; SetDirty(); } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; SetDirty(); } }

        void HandleSelfFittingAlongAxis(int axis) {
            RectTransform rect = transform as RectTransform;
            FitMode fitting = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (rect == null || fitting == FitMode.Unconstrained) return;
            float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rect, axis) : LayoutUtility.GetPreferredSize(rect, axis);
            rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

        // No canvas rebuild loop here: the layout is applied at once.
        protected void SetDirty() {
            if (!IsActive() || !(transform is RectTransform)) return;
            SetLayoutHorizontal();
            SetLayoutVertical();
        }

        protected override void OnEnable() {
            base.OnEnable();
            SetDirty();
        }
        protected override void OnRectTransformDimensionsChange() { SetDirty(); }
    }

    public static class LayoutUtility {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredWidth(RectTransform rect) {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }
        public static float GetPreferredHeight(RectTransform rect) {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue) {
            ILayoutElement source;
            return GetLayoutProperty(rect, property, defaultValue, out source);
        }

        /// <summary>As Unity: among the enabled layout elements, the highest priority wins; a negative value means "not set".</summary>
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source) {
            source = null;
            if (rect == null) return 0f;
            float min = defaultValue;
            int maxPriority = int.MinValue;
            foreach (ILayoutElement layoutComp in rect.GetComponents<ILayoutElement>()) {
                if (layoutComp is Behaviour b && !b.isActiveAndEnabled) continue;
                int priority = layoutComp.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(layoutComp);
                if (prop < 0f) continue;
                if (priority > maxPriority) {
                    min = prop;
                    maxPriority = priority;
                    source = layoutComp;
                } else if (prop > min) {
                    min = prop;
                    source = layoutComp;
                }
            }
            return min;
        }
    }
}

// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Text, Image, Selectable, InputField, ContentSizeFitter and
// LayoutUtility; widgets keep their values, nothing is drawn. Text sizes are estimated from the character count.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public interface ILayoutElement {
        float minWidth { get; }
        float preferredWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    public abstract class Graphic : UIBehaviour {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color {
            get { return m_Color; }
            set {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual void SetAllDirty() {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        protected override void OnEnable() {
            base.OnEnable();
            SetAllDirty();
        }
        protected override void OnDisable() {
            SetLayoutDirty();
            base.OnDisable();
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic, ILayoutElement {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] float m_LineSpacing = 1f;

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

        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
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

    public class Image : MaskableGraphic { }

    public class Selectable : UIBehaviour { }

    public class InputField : Selectable {
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected string m_Text = string.Empty;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

        /// <summary>The text; setting it shows it in textComponent.</summary>
        public string text {
            get { return m_Text; }
            set {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
            }
        }
    }

    public class ContentSizeFitter : UIBehaviour {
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
    }

    public static class LayoutUtility {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredWidth(RectTransform rect) {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }
        public static float GetPreferredHeight(RectTransform rect) {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        /// <summary>As Unity: among the enabled layout elements, the highest priority wins; a negative value means "not set".</summary>
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue) {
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
                } else if (prop > min) {
                    min = prop;
                }
            }
            return min;
        }
    }
}

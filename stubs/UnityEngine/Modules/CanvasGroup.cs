// Stand-in for UnityEngine: CanvasGroup and RectOffset of the UI module.
using System;

namespace UnityEngine {
    public class CanvasGroup : Behaviour {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable != value) { m_Interactable = value; Changed(); } } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { if (m_IgnoreParentGroups != value) { m_IgnoreParentGroups = value; Changed(); } } }

        // Unity tells the UI behaviours below a group when it changes.
        void Changed() {
            if (gameObject != null) BroadcastMessage("OnCanvasGroupChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    [Serializable]
    public class RectOffset {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }

        public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom); }
    }
}

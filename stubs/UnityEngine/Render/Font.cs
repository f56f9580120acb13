// Stand-in for UnityEngine: Font, a named holder.
using System;

namespace UnityEngine {
    public class Font : Object {
        [SerializeField] Material m_DefaultMaterial;
        [SerializeField] int m_FontSize = 16;
        [SerializeField] string[] m_FontNames = new string[0];

        public Font() { name = ""; }
        public Font(string name) { this.name = name; }

        public Material material { get { return m_DefaultMaterial; } set { m_DefaultMaterial = value; } }
        public int fontSize { get { return m_FontSize; } }
        public bool dynamic { get { return true; } }
        public string[] fontNames { get { return m_FontNames; } set { m_FontNames = value; } }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { m_FontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
    }
}

// Stand-in for UnityEngine: Font, a named holder.
using System;

namespace UnityEngine {
    public class Font : Object {
        public Font() { name = ""; }
    }
}

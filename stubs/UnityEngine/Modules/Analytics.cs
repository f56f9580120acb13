// Stand-in for UnityEngine.Analytics: nothing here is called; the class keeps the namespace of the game's "using UnityEngine.Analytics;".
namespace UnityEngine.Analytics {
    public static class Analytics { }
}

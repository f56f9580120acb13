// Stand-in for NGUI: UIDragScrollView, which passes the scroll wheel over its object on to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour {
    public UIScrollView scrollView;

    void Start() {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
    }

    void OnScroll(float delta) {
        if (scrollView && NGUITools.GetActive(this)) scrollView.Scroll(delta);
    }
}

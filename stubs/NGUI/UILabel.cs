// Stand-in for NGUI: UILabel, a widget that keeps its text and font size.
using UnityEngine;

public class UILabel : UIWidget {
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text {
        get { return mText; }
        set {
            if (string.IsNullOrEmpty(value)) value = "";
            if (mText != value) {
                mText = value;
                MarkAsChanged();
            }
        }
    }

    public int fontSize {
        get { return mFontSize; }
        set {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize != value) {
                mFontSize = value;
                MarkAsChanged();
            }
        }
    }
}

// Stand-in for NGUI: UIInput, a text field that shows its default text on its label while empty.
using UnityEngine;

public class UIInput : MonoBehaviour {
    public UILabel label;

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";

    public string value {
        get { return mValue; }
        set {
            mValue = value ?? "";
            if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }

    public string defaultText {
        get { return mDefaultText; }
        set {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    void UpdateLabel() {
        if (label != null && string.IsNullOrEmpty(mValue)) label.text = mDefaultText;
    }
}

// Stand-in for NGUI: UIProgressBar, a value from 0 to 1 with onChange callbacks (the scroll bars of a scroll view).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer {
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    public float value {
        get { return mValue; }
        set {
            float val = Mathf.Clamp01(value);
            if (mValue != val) {
                mValue = val;
                if (current == null) {
                    current = this;
                    EventDelegate.Execute(onChange);
                    current = null;
                }
            }
        }
    }
}

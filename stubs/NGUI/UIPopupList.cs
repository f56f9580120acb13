// Stand-in for NGUI: UIPopupList, a drop-down list of items with the selected value and onChange callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer {
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    // The labels of the open list (read by reflection in UILocalizePopUpList); the list is never opened here.
    List<UILabel> mLabelList = new List<UILabel>();

    /// <summary>The selected item; setting it calls onChange.</summary>
    public string value {
        get { return mSelectedItem; }
        set {
            mSelectedItem = value;
            if (mSelectedItem == null) return;
            if (current != this) {
                UIPopupList old = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = old;
            }
        }
    }
}

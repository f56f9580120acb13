/*
 * Greys out and disables a trading window button: setting Enable toggles its collider and sets its
 * UIWidget components' alpha to 1 or 0.25.
 */
using UnityEngine;

namespace Caravan.UI.Dialogs
{
    public class UITradingWindowButton : CachedMonoBehaviour
    {
        public bool Enable
        {
            set
            {
                GetComponent<Collider>().enabled = value;
                Alpha = value ? 1 : .25f;
            }
        }

        private UIWidget[] widgets;
        private float Alpha
        {
            set
            {
                // The widgets are looked up once, on the first set, and then reused.
                if (widgets == null)
                {
                    widgets = this.GetComponents<UIWidget>(true);
                }

                int count = widgets.Length;
                for (int i = 0; i < count; i++)
                {
                    widgets[i].alpha = value;
                }
            }
        }
    }
}

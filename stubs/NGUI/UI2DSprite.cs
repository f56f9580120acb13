// Stand-in for NGUI: UI2DSprite, a widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite {
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D {
        get { return mSprite; }
        set {
            if (mSprite != value) {
                mSprite = value;
                MarkAsChanged();
            }
        }
    }
}

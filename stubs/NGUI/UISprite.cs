// Stand-in for NGUI: UISprite, a sprite of an atlas named by spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite {
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    [System.NonSerialized] protected UISpriteData mSprite;

    public UIAtlas atlas {
        get { return mAtlas; }
        set {
            if (mAtlas != value) {
                mAtlas = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public string spriteName {
        get { return mSpriteName; }
        set {
            if (string.IsNullOrEmpty(value)) {
                if (string.IsNullOrEmpty(mSpriteName)) return;
                mSpriteName = "";
                mSprite = null;
                mChanged = true;
            } else if (mSpriteName != value) {
                mSpriteName = value;
                mSprite = null;
                mChanged = true;
            }
        }
    }

    public Texture mainTexture {
        get { return mAtlas != null ? mAtlas.texture : null; }
    }

    /// <summary>Sizes the widget to its sprite's pixel size (even numbers), as NGUI does.</summary>
    public override void MakePixelPerfect() {
        if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
        if (mSprite != null) {
            int x = mSprite.width;
            int y = mSprite.height;
            if ((x & 1) == 1) ++x;
            if ((y & 1) == 1) ++y;
            width = x;
            height = y;
        }
        base.MakePixelPerfect();
    }
}

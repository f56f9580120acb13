// Stand-in for NGUI: UIBasicSprite, the base of sprites (fill amount, UV rectangles, simple quad geometry).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
    [SerializeField] protected float mFillAmount = 1.0f;

    // Read and written by reflection (UIAnimatedSpriteSheet).
    [System.NonSerialized] protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);
    [System.NonSerialized] protected Rect mInnerUV = new Rect(0f, 0f, 1f, 1f);

    public float fillAmount {
        get { return mFillAmount; }
        set {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val) {
                mFillAmount = val;
                mChanged = true;
            }
        }
    }

    /// <summary>Adds the quad of the widget: its local corners, the outer UVs and its colour.</summary>
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, Rect outer, Rect inner) {
        mOuterUV = outer;
        mInnerUV = inner;
        Vector3[] corners = localCorners;
        for (int i = 0; i < 4; ++i) verts.Add(corners[i]);
        uvs.Add(new Vector2(outer.xMin, outer.yMin));
        uvs.Add(new Vector2(outer.xMin, outer.yMax));
        uvs.Add(new Vector2(outer.xMax, outer.yMax));
        uvs.Add(new Vector2(outer.xMax, outer.yMin));
        for (int i = 0; i < 4; ++i) cols.Add(mColor);
    }
}

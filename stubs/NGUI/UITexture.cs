// Stand-in for NGUI: UITexture, a widget showing one texture.
using UnityEngine;

public class UITexture : UIBasicSprite {
    [SerializeField] Texture mTexture;

    public override Texture mainTexture {
        get { return mTexture; }
    }
}

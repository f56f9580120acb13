// Stand-in for NGUI: UIAtlas, a list of sprites on one material's texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public List<UISpriteData> spriteList {
        get { return mSprites; }
        set { mSprites = value; }
    }

    public Texture texture {
        get { return material != null ? material.mainTexture : null; }
    }

    public UISpriteData GetSprite(string name) {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0, imax = mSprites.Count; i < imax; ++i) {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == name) return s;
        }
        return null;
    }
}

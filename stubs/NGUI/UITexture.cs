// Stand-in for NGUI: UITexture, a widget showing one texture.
public class UITexture : UIBasicSprite {
}

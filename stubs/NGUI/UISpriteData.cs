// Stand-in for NGUI: UISpriteData, the rectangle of one sprite in an atlas texture (pixels).
[System.Serializable]
public class UISpriteData {
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
}

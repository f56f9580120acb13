using UnityEngine;

/// <summary>
/// Helpers on NGUI's UI2DSprite.
/// </summary>
public static class UI2DSpriteExtension
{
	/// <summary>
	/// Shows the Unity sprite on the widget, tinted with color.
	/// </summary>
	public static void ApplySprite(this UI2DSprite widget, Sprite sprite, Color color)
	{
		widget.sprite2D = sprite;
		widget.color = color;
	}
}

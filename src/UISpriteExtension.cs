using UnityEngine;

/// <summary>
/// Helpers on NGUI sprites.
/// </summary>
public static class UISpriteExtension
{
	/// <summary>
	/// Shows serializedSprite (atlas, sprite name and colour) on the sprite. When the serialized sprite is not set or
	/// its atlas lacks the sprite, the sprite keeps what it shows if showDefaultIfNotFound is set, else it is hidden.
	/// With setPixelPerfect the sprite takes the pixel size of the applied sprite.
	/// </summary>
	public static void ApplySerializedSprite(this UISprite sprite, SerializedSprite serializedSprite, bool showDefaultIfNotFound = false, bool setPixelPerfect = false)
	{
		if (!sprite)
		{
			return;
		}

		if (!serializedSprite || serializedSprite.atlas.GetSprite(serializedSprite.spriteName) == null)
		{
			sprite.enabled = showDefaultIfNotFound;
			return;
		}

		sprite.atlas = serializedSprite.atlas;
		sprite.spriteName = serializedSprite.spriteName;
		sprite.color = serializedSprite.color;
		sprite.enabled = true;

		if (setPixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
	}
}

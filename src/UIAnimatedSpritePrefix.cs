using System.Collections.Generic;
using UnityEngine;

#region Strip
/// <summary>
/// Simple animation support. Attaching this to a sprite will make it animate by cycling through all the sprites of the current atlas which have names
/// matching the prefix. For example, if your prefix is "idle", all sprites such as "idle0001", "idle0002", "idle0003", etc will be looped in order.
/// </summary>

public sealed class UIAnimatedSpritePrefix: UIAbstractAnimatedSprite
{
	public string prefix;
	private List<string> spriteNames = new List<string>();
	public override int NumTotalFrames { get { return spriteNames.Count; } }

	/// <summary>
	/// Plays every atlas sprite whose name starts with prefix, one sprite per frame.
	/// </summary>
	protected override void Awake ()
	{
		// Must run before base.Awake, which picks the first frame from NumTotalFrames and shows
		// it.
		RebuildSpriteList();
		base.Awake();
	}

	protected override void UpdateSprite()
	{
		// An empty list (no atlas or no matching names) leaves the current sprite untouched.
		if (spriteNames.Count == 0) return;
		spriteName = spriteNames[currentFrame];																		// simply use spriteName to change sprite
		MakePixelPerfect();																							// retain pixel perfect size
	}

	private void RebuildSpriteList()																				// used to get all sprites from the atlas and create the sprite name arraylist
	{
		spriteNames.Clear();

		if (atlas != null)
		{
			List<UISpriteData> sprites = atlas.spriteList;
			int count = sprites.Count;

			for (int i = 0, imax = count; i < imax; ++i)															// list names of all sprites in terms of the chosen prefix
			{
				UISpriteData sprite = sprites[i];

				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(prefix) || sprite.name.StartsWith(prefix))									// the specified prefix string
				{
					spriteNames.Add(sprite.name);
				}
			}

			// Plain string order, so "idle10" sorts before "idle2". Names need equal-width
			// numbers.
			spriteNames.Sort();
		}
	}
}
#endregion

using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Simple animation support. Attaching this to a sprite will make it animate by cycling through UV positions calculated based on the number of tiles for a sprite sheet.
/// </summary>
[AddComponentMenu("ELBERO/UI/UIAnimatedSpriteSheet")]
[ExecuteInEditMode]
public sealed class UIAnimatedSpriteSheet: UIAbstractAnimatedSprite
{
	private Vector2 frame;																		// Position of the current frame in terms of the sprite sheet raster
	private Rect originalUV;																	// UVs of the current sprite in the atlas
	private Vector2 frameSize;																	// Size of one sprite in the sprite sheet in terms of the overall sprite sheet texture
	/// <summary>
	/// Found once by name through reflection and cached. Frame UVs are written straight into the
	/// sprite's outer UV instead of changing atlas data.
	/// </summary>
	private FieldInfo mOuterUVField;															// Support different NGUI Versions to modify the mouter UV Values

	private FieldInfo OuterUVField
	{
		get
		{
			if (mOuterUVField == null) mOuterUVField = typeof(UIBasicSprite).GetField("mOuterUV", BindingFlags.Instance | BindingFlags.NonPublic);
			return mOuterUVField;
		}
	}
	private Rect OuterUV
	{
		get
		{
			return (Rect)OuterUVField.GetValue(this);
		}
		set
		{
			OuterUVField.SetValue(this, value);
		}
	}

	[SerializeField] public int sheetWidth = 1;													// Count of tiles in x direction
	[SerializeField] public int sheetHeight = 1;												// Count of tiles in y direction
	/// <summary>
	/// Frames are read row by row, so a 4 x 2 sheet has 8 frames.
	/// </summary>
	public override int NumTotalFrames { get { return sheetHeight * sheetWidth; } }

	protected override void Awake()
	{
		UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;				// UV position of the sprite in the atlas. Will be user for resetting UVs in OnDisable
		// Kept in atlas pixels and converted to texture coordinates on every frame change.
		if (sprite != null) originalUV = new Rect(sprite.x, sprite.y, sprite.width, sprite.height);									// Cache the original UV coordinates of the sprite in texture space

		frame = Vector2.zero;																	// set the sprite to the first frame position
		// A fraction of the whole sprite. A 4 x 2 sheet gives (0.25, 0.5).
		frameSize = new Vector2(1.0f / sheetWidth, 1.0f / sheetHeight);							// set the size of one frameel// 
		base.Awake();
	}

	protected override void OnEnable () { base.OnEnable(); UpdateSprite(); }

	protected override void OnDisable ()
	{
		base.OnDisable();

		#pragma warning disable CS1717
		// Puts back the UVs of the whole sprite so the disabled component shows the full sheet.
		if (atlas && atlas.texture) OuterUV = NGUIMath.ConvertToTexCoords(originalUV, atlas.texture.width, atlas.texture.height);																// Restore outterUV
		MarkAsChanged();
		#pragma warning restore CS1717
	}

	/// <summary>
	/// Function hat calculates the uv coordinates to show the current frame
	/// </summary>
	private void UpdateUVs()
	{
		if (atlas && atlas.texture)
		{
			Vector2 topLeft = frame;																		// position of the current tile
			// Example: originalUV.x 100, width 256, frame.x 0.25 gives 164 pixels.
			topLeft.x = originalUV.x + topLeft.x * originalUV.width;														// Convert to sprite space
			topLeft.y = originalUV.y + topLeft.y * originalUV.height;														// Convert to sprite space

			Rect tiledUV = new Rect(
				topLeft.x,																	// innerUV.x
				topLeft.y,																	// innerUV.y
				frameSize.x * originalUV.width,													// uv tile size in x direction
				frameSize.y * originalUV.height													// uv tile size in y direction
				);

			OuterUV = NGUIMath.ConvertToTexCoords(tiledUV, atlas.texture.width, atlas.texture.height);
			// Widget size is the tile size in pixels, truncated. 256 * 0.25 gives 64.
			width = (int)tiledUV.width;
			height = (int)tiledUV.height;

			MarkAsChanged();
		}
	}

	/// <summary>
	/// Start or continue sprite animation. Calculats the UVs based on the fps setting when it's time to change to the next frame 
	/// </summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		Texture tex = mainTexture;
		if (tex == null)return;

		if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
		if (mSprite == null) return;

		int start = verts.size;

		// Fill the buffers using our UVs.
		this.Fill(verts, uvs, cols, OuterUV, OuterUV);

		if (onPostFill != null) onPostFill(this, start, verts, uvs, cols);
	}
	/// <summary>
	/// Restores the previous wrap mode once play turns false. Stop or Pause from elsewhere also
	/// ends the wait early.
	/// </summary>
	public IEnumerator PlayOnce(Action onComplete = null)
	{
		WrapMode prevMode = wrapeMode;

		wrapeMode = WrapMode.Once;
		Play();

		while (play)
		{
			yield return null;
		}

		wrapeMode = prevMode;

		if (onComplete != null) onComplete();
	}

	/// <summary>
	/// Sets the given frame manually 
	/// </summary>
	public void SetFrame(int frame)
	{
		// Out-of-range values are clamped: 10 on 8 frames gives 7. The play state is left
		// unchanged.
		currentFrame = Mathf.Clamp(frame, 0, NumTotalFrames - 1);
		UpdateSprite();
	}

	/// <summary>
	/// Calculates the needed UVs positions and updates the mesh
	/// </summary>
	protected override void UpdateSprite()
	{
		int newFrame = currentFrame;															// Calculate the new frame, we have two cases for the start frame
		// Example: frame 5 on a sheet 4 wide and 2 high gives column 1, row 1, position (0.25,
		// 0.5).
		int frameX = newFrame % sheetWidth;												// depending on the reading direction.
		int frameY = (newFrame - frameX) / sheetWidth;

		frame.x = (float)frameX / sheetWidth;															// Position of the rectangle on the sprite sheet
		frame.y = (float)frameY / sheetHeight;															// Position of the rectangle on the sprite sheet

		UpdateUVs();																				// calculate the uvs of the sprite and set them
	}
}

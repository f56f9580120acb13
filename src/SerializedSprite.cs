/*
 * A serializable reference to a sprite by atlas and name, with a tint color. It counts as true
 * only when it is non-null, has an atlas and has a non-empty sprite name.
 */
using UnityEngine;

[System.Serializable]
public class SerializedSprite
{
	public UIAtlas atlas;
	public string spriteName;
	public Color color = Color.white;
	
	public static implicit operator bool (SerializedSprite obj)
	{
		return obj != null && (obj.atlas && !string.IsNullOrEmpty(obj.spriteName));
	}
	
	/// <summary>
	/// Operator 'true'.
	/// </summary>
	public static bool operator true (SerializedSprite obj)
	{
		return obj != null && (obj.atlas && !string.IsNullOrEmpty(obj.spriteName));
	}
	
	/// <summary>
	/// Operator 'false'.
	/// </summary>
	public static bool operator false (SerializedSprite obj)
	{
		// This is the exact negation of operator true, which keeps && and || on this type
		// consistent.
		return obj == null || (!obj.atlas || string.IsNullOrEmpty(obj.spriteName));
	}
}

/*
 * Holds two floats in a form that both Unity and DataContract serialization persist. Implicit
 * conversions to and from Vector2 and Vector3 let it stand in for them. Converting to Vector3 sets
 * z to 0, and converting from Vector3 discards z.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

[Serializable]
[DataContract]
public struct SerializedVector2
{
	[DataMember]
	[SerializeField]
	public float x;
	[DataMember]
	[SerializeField]
	public float y;

	public SerializedVector2(float x, float y) {
		this.x = x;
		this.y = y;
	}

	public SerializedVector2(Vector2 vector) {
		x = vector.x;
		y = vector.y;
	}

	public Vector2 ToVector2() {
		return new Vector2(x, y);
	}

	/// <summary>
	/// Mutates this struct in place, so calling it on a copy leaves the original unchanged.
	/// </summary>
	public void FromVector2(Vector2 other) {
		x = other.x;
		y = other.y;
	}

	public static implicit operator Vector2(SerializedVector2 v) {
		return new Vector2(v.x, v.y);
	}

	public static implicit operator Vector3(SerializedVector2 v) {
		return new Vector3(v.x, v.y, 0);
	}

	public static implicit operator SerializedVector2(Vector3 v) {
		return new SerializedVector2(){
			x = v.x,
			y = v.y,
		};
	}

	public static implicit operator SerializedVector2(Vector2 v) {
		return new SerializedVector2(){
			x = v.x,
			y = v.y,
		};
	}
}

}

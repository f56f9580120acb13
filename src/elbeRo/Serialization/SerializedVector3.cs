/*
 * Three-float serializable counterpart of SerializedVector2, persisted by both Unity and
 * DataContract serialization. Implicit conversions link it with SerializedVector2, Vector2 and
 * Vector3. Conversions from 2D types leave z at 0, and conversions to 2D types drop z.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

[Serializable]
[DataContract]
public struct SerializedVector3
{
	[DataMember]
	[SerializeField]
	public float x;
	[DataMember]
	[SerializeField]
	public float y;
	[SerializeField]
	[DataMember]
	public float z;

	public SerializedVector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public SerializedVector3(Vector3 vector) {
		x = vector.x;
		y = vector.y;
		z = vector.z;
	}

    public Vector3 ToVector3() {
		return new Vector3(x, y, z);
	}

	/// <summary>
	/// Mutates this struct in place, so calling it on a copy leaves the original unchanged.
	/// </summary>
	public void FromVector3(Vector3 other) {
		x = other.x;
		y = other.y;
		z = other.z;
	}

    public static implicit operator Vector3(SerializedVector3 v) {
		return new Vector3(v.x, v.y, v.z);
	}

    public static implicit operator Vector2(SerializedVector3 v) {
        return new Vector2(v.x, v.y);
    }

    public static implicit operator SerializedVector3(Vector3 v) {
		return new SerializedVector3(v.x, v.y, v.z);
	}

	public static implicit operator SerializedVector3(Vector2 v) {
        // The object initializer leaves z at its default of 0.
        return new SerializedVector3 ()
        {
            x = v.x,
            y = v.y,
        };
	}

    public static implicit operator SerializedVector3(SerializedVector2 v)
    {
        return new SerializedVector3(v.x, v.y, 0);
    }

    public static implicit operator SerializedVector2(SerializedVector3 v)
    {
        return new SerializedVector2 ()
        {
            x = v.x,
            y = v.y,
        };
    }
}

}

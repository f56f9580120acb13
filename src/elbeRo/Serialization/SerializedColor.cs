using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

[Serializable]
[DataContract]
public struct SerializedColor
{
	[DataMember]
	[SerializeField]
	public float r;
	[DataMember]
	[SerializeField]
	public float g;
	[DataMember]
	[SerializeField]
	public float b;
	[DataMember]
	[SerializeField]
	public float a;

	public SerializedColor(float r, float g, float b, float a) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static implicit operator Color(SerializedColor c) {
		return new Color(c.r, c.g, c.b, c.a);
	}

	public static implicit operator SerializedColor(Color c) {
		return new SerializedColor(c.r, c.g, c.b, c.a);
	}
}

}

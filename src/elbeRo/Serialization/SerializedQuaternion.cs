using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

[Serializable]
[DataContract]
public struct SerializedQuaternion
{
	[DataMember]
	[SerializeField]
	public float x;
	[DataMember]
	[SerializeField]
	public float y;
	[DataMember]
	[SerializeField]
	public float z;
	[DataMember]
	[SerializeField]
	public float w;

	public SerializedQuaternion(float x, float y, float z, float w) {
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static implicit operator Quaternion(SerializedQuaternion q) {
		return new Quaternion(q.x, q.y, q.z, q.w);
	}

	public static implicit operator SerializedQuaternion(Quaternion q) {
		return new SerializedQuaternion(q.x, q.y, q.z, q.w);
	}
}

}

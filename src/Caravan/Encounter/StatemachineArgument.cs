using System;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// A value an encounter passes to the parameter of the same name of its statemachine when the statemachine is
	/// set up. Only the value of the parameter's type is used.
	/// </summary>
	[Serializable]
	public class StatemachineArgument
	{
		[SerializeField]
		private string name;

		[SerializeField]
		private bool boolValue;

		[SerializeField]
		private int intValue;

		[SerializeField]
		private float floatValue;

		[SerializeField]
		private string stringValue;

		[SerializeField]
		private Vector2 vector2Value;

		[SerializeField]
		private Vector3 vector3Value;

		[SerializeField]
		private Quaternion quaternionValue = Quaternion.identity;

		[SerializeField]
		private Color colorValue = Color.white;

		[SerializeField]
		private GameObject gameObjectValue;

		public string Name
		{
			get { return name; }
		}

		public bool BoolValue
		{
			get { return boolValue; }
		}

		public int IntValue
		{
			get { return intValue; }
		}

		public float FloatValue
		{
			get { return floatValue; }
		}

		public string StringValue
		{
			get { return stringValue; }
		}

		public Vector2 Vector2Value
		{
			get { return vector2Value; }
		}

		public Vector3 Vector3Value
		{
			get { return vector3Value; }
		}

		public Quaternion QuaternionValue
		{
			get { return quaternionValue; }
		}

		public Color ColorValue
		{
			get { return colorValue; }
		}

		public GameObject GameObjectValue
		{
			get { return gameObjectValue; }
		}
	}
}

using UnityEngine;

namespace elbeRo.Statemachine.Actions.GameObject
{
	/// <summary>
	/// Base of the actions that work on a target game object.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class AbstractGameObjectAction : SerializedAction, IStatemachineAction
	{
		[SerializeField]
		protected GameObjectParameter gameObject;
	}
}

/*
 * Each LateUpdate, turns this object to face a target transform, using the main camera when
 * alwaysUseMain is set or no target is assigned. It can point away from the target instead, hold
 * one world coordinate of the look point at the object's own, and use a chosen axis as the up
 * vector, rotated by the target's rotation when applyTargetUp is set.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/Camera/Billboard")]
[ExecuteInEditMode]
public class Billboard : CachedMonoBehaviour
{
	public Transform target;
	public bool flipForward;
	public Axis axis;
	public Constrain constrain;
	public bool alwaysUseMain = true;
	public bool	applyTargetUp = true;
	
	public enum Axis
	{
		Up,
		Down,
		Left,
		Right,
		Forward,
		Back
	}
	
	public enum Constrain
	{
		None,
		X,
		Y,
		Z
	}
	
	/// <summary>
	/// The order must match the Axis enum, because LateUpdate indexes this array with (int)axis.
	/// </summary>
	private static Vector3[] axisVectors = new Vector3[]
	{ 
		Vector3.up, 
		Vector3.down, 
		Vector3.left, 
		Vector3.right, 
		Vector3.forward, 
		Vector3.back 
	};

	protected override void OnEnable ()
	{
		base.OnEnable();
	}
	
	protected virtual void OnDisable ()
	{
		
	}
	
	private void LateUpdate()
	{
		if(alwaysUseMain || !target)
		{
			target = Camera.main.transform;
		}
		
		if (target)
		{
			// flipForward mirrors the target through this object. With the object at (0,0,0) and
			// the target at (0,0,5), the point is (0,0,-5), so forward faces away from the target.
			Vector3 point = flipForward ? (cachedTransform.position + (cachedTransform.position - target.position)) : target.position;
			switch(constrain)
			{
				case Constrain.X:
					point.x = cachedTransform.position.x;
					break;
				case Constrain.Y:
					point.y = cachedTransform.position.y;
					break;
				case Constrain.Z:
					point.z = cachedTransform.position.z;
					break;
			}
			cachedTransform.LookAt(point, ((applyTargetUp)? target.rotation : Quaternion.identity) * axisVectors[(int) axis]);
		}
	}
}

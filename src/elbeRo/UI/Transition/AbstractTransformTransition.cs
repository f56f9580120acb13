/*
 * Holds the relative, local and speed settings that transform-based transitions pass to their
 * tween properties.
 */
using UnityEngine;

namespace elbeRo.UI.Transition
{
	[AddComponentMenu("")]
	public abstract class AbstractTransformTransition : AbstractTransition
	{
		
		[SerializeField] protected bool isRelativ = true;
		[SerializeField] protected bool islocal = true;
		[SerializeField] protected float speed = -1.0f;
	}
}

/*
 * Animator parameter kinds with explicit, non-sequential values 1, 3, 4 and 9 rather than
 * declaration order.
 */
using elbeRo.Audio;
using UnityEngine.Events;
using UnityEngine;
using elbeRo.Animation;
using UnityEngine.UI;

namespace elbeRo.Animation.Animator.StateMachineBehaviours {
	public enum AnimatorControllerParameterType {
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}
}

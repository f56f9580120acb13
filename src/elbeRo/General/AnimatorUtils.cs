/*
 * Holds noParameter, a compile-time constant string with the text <None>.
 */
using UnityEngine;

namespace elbeRo.General {
	public static class AnimatorUtils {
		public const string noParameter  = "<None>";
	}
}

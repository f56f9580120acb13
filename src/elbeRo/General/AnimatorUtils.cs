using UnityEngine;
using elbeRo.Core;

namespace elbeRo.General {
	public static class AnimatorUtils {
		public const string noParameter  = "<None>";
	}
}

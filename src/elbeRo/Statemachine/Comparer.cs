/*
 * Six comparison operators; NotEqual is zero and therefore the default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq.Expressions;

namespace elbeRo.Statemachine {
	public enum Comparer {
		NotEqual,
		Equal,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual
	}
}

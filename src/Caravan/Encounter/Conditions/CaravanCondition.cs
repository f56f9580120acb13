/*
 * Empty subclass of MapElementCondition with no behaviour of its own, used as a shared base.
 */
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("")]
	public class CaravanCondition : MapElementCondition
	{
	
	}
}

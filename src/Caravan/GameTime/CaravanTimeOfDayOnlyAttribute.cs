using UnityEngine;

namespace Caravan.GameTime
{
	/// <summary>
	/// Empty PropertyAttribute that marks fields, such as the initial game time setting.
	/// </summary>
	public class CaravanTimeOfDayOnlyAttribute : PropertyAttribute
	{
	}
}

using UnityEngine;

namespace Caravan.Route
{
	/// <summary>
	/// Names a parameter of a route level (e.g. the density of the vegetation) whose value along the track
	/// an <see cref="Caravan.Graphics.ILevelParameterProvider"/> gives.
	/// </summary>
	public class NamedRouteParameter : ScriptableObject
	{
	}
}

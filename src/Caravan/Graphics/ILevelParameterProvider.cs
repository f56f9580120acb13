/*
 * Contract for reading a named route parameter's value at a world position.
 */
using Caravan.Route;
using UnityEngine;

namespace Caravan.Graphics
{
	public interface ILevelParameterProvider
	{
		float GetLevelParameterValueAt(NamedRouteParameter parameter, Vector3 position);
	}
}

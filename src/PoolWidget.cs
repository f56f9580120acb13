/*
 * Records the colors of all UIWidgets under this object, inactive ones included, in Awake. When
 * the pool calls OnReturnedToPool, those colors are restored so tints changed during use don't
 * carry over.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("ELBERO/Base/PoolWidget")]
public class PoolWidget : CachedMonoBehaviour
{
	private Dictionary<UIWidget, Color> colors = new Dictionary<UIWidget,Color>();
	
	protected override void Awake()
	{
		base.Awake();
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		int length = widgets.Length;
		for(int i = 0; i < length; ++i)
		{
			colors[widgets[i]] = widgets[i].color;
		}
	}

	private void OnReturnedToPool()
	{
		foreach(var pair in colors)
		{
			pair.Key.color = pair.Value;
		}
	}
}

/*
 * Raises OnDestroyed with its GameObject when Unity destroys this component.
 */
using UnityEngine;

public class OnDestroyDelegate : CachedMonoBehaviour
{
	
	public delegate void Del(GameObject go);
	// ここ実際に登録されているわけではないことに注意
	public event Del OnDestroyed;

	void OnDestroy()
	{
		if(OnDestroyed != null) OnDestroyed(this.gameObject);
	}

}

/*
 * Raises OnEnabled or OnDisabled with its GameObject whenever Unity enables or disables this
 * component.
 */
using UnityEngine;

public class OnEnableDelegate : CachedMonoBehaviour
{
	public delegate void Del(GameObject go);
	// ここ実際に登録されているわけではないことに注意
	public event Del OnEnabled;
	public event Del OnDisabled;

	protected override void OnEnable()
	{
		base.OnEnable();

		if (OnEnabled != null) OnEnabled(this.gameObject);
	}

	void OnDisable()
	{
		if(OnDisabled != null) OnDisabled(this.gameObject);
	}
	
}

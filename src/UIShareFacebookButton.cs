/*
 * Deactivates its own game object every time it becomes enabled, right after the base enable logic
 * runs.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/UIShareFacebookButton")]
public class UIShareFacebookButton : UIBase
{
	public string message;
	public bool localize;
	public string link;
	public string linkName;
	public string imageLink;
	public string imageCaption;


	protected override void OnEnable()
	{
		base.OnEnable();
		NGUITools.SetActive(gameObject, false);
	}
}

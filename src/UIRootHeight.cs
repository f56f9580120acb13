/*
 * On start, sets the sibling UIRoot's manual height to its active height times 16/15 on screens
 * taller than 480 pixels, otherwise to minHeight.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/UIRootHeight")]
[RequireComponent(typeof(UIRoot))]
public class UIRootHeight : UIBase
{
	public int minHeight = 580;
	public int maxHeight = 768;

	void Start()
	{
		UIRoot root = cachedGameObject.GetComponent<UIRoot>();
		if (Screen.height > 480)
		{
			int height = Mathf.RoundToInt(root.activeHeight * 16 / 15);
			root.manualHeight = height;
		}
		else
		{
			root.manualHeight = minHeight;
		}
	}
}

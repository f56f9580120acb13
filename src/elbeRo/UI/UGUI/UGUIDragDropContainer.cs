/*
 * Declares a component type with no members of its own.
 */
using elbeRo.UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI
{
	public class UGUIDragDropContainer : CachedMonoBehaviour
	{
	}
}

/*
 * Adds no members; all behaviour comes from its WeakMonoBehaviourSingleton base.
 */
using elbeRo.Attributes;
using UnityEngine;

namespace elbeRo.UI.UGUI
{
	public class UGUIDragDropRoot : WeakMonoBehaviourSingleton<UGUIDragDropRoot>
	{
	}
}

/*
 * Makes particle renderers draw in step with NGUI: copies the nearest parent UIPanel's sorting
 * layer, and its sorting order plus offset, onto this object's renderer, or onto all child
 * renderers when includeChildren is set. Runs on Awake and whenever the parent changes.
 */
using elbeRo.Attributes;
using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.UI
{
	[AddComponentMenu("elbeRo/UI/UI: ParticleSystem")]
	[ExecuteInEditMode]
	public class UIParticleSystem : CachedMonoBehaviour
	{
		[HideInInspector][SerializeField][Spinner(1f)]private int depth = 0;
		[HideInInspector][SerializeField]private bool includeChildren = true;
		[HideInInspector][SerializeField][Spinner(1f)]private int offset = 1;

		/// <summary>
		/// Static scratch list shared by all instances; cleared after each update, so it holds no
		/// renderers between calls.
		/// </summary>
		static private List<Renderer> renderers = new List<Renderer>();

		protected override void Awake()
		{
			base.Awake();
			UpdateSortingOrder();
		}

		void OnTransformParentChanged()
		{
			UpdateSortingOrder();
		}

		public void UpdateSortingOrder()
		{
			UIPanel currentPanel = GetComponentInParent<UIPanel>();
			if (currentPanel)
			{
				if (includeChildren) GetComponentsInChildren(true, renderers);
				else
				{
					renderers.Clear();
					Renderer r = GetComponent<Renderer>();
					if (r) renderers.Add(r);
				}
				for (int i = renderers.Count, imax = 0; i-- > imax; )
				{
					Renderer r = renderers[i];
					r.sortingLayerName = currentPanel.sortingLayerName;
					r.sortingOrder = currentPanel.sortingOrder + offset;
				}
			}

			renderers.Clear();
		}

	}
}

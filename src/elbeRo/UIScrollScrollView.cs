using UnityEngine;

namespace elbeRo
{
	[AddComponentMenu("elbeRo/UI/Scroll ScrollView")]
	public class UIScrollScrollView : CachedMonoBehaviour
	{
		#region Serialized private properties
		[SerializeField]public UIScrollView scrollView;			// Link to the target scrollview that is scrolled by this component.
		#endregion
		#region Private properties
		UIScrollView internalScrollView;

		bool autoFind = false;
		bool started = false;
		#endregion

		void Start()
		{
			started = true;
			FindScrollView();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Searches again on enable only after Start, and only when auto-found or still unset.
			if (started && (autoFind || internalScrollView == null)) FindScrollView();
		}

		/// <summary>
		/// Tries to find a ScrollView to scroll. Called on start and on enable
		/// </summary>
		private void FindScrollView()
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(cachedTransform);

			// An empty link, or an auto-found link that no longer matches the parent, takes the
			// parent scroll view. A manual link to another view is kept.
			if (scrollView == null || (autoFind && sv != scrollView))
			{
				scrollView = sv;
				autoFind = true;
			}
			else if (scrollView == sv)
			{
				autoFind = true;
			}

			internalScrollView = scrollView;
		}

		/// <summary>
		/// Scrolls the attached scrollview by a delta value. This will make the NGUI wheel scroll work on the panel 
		/// and thus on any UI elements
		/// </summary>
		void OnScroll(float delta)
		{
			// Scrolls only while this component is active.
			if (scrollView && NGUITools.GetActive(this) && ShouldMove(scrollView))
			{
				scrollView.Scroll(delta);
			}
		}

		/// <summary>
		/// Determines if the scrollview can scroll on the current state
		/// </summary>
		bool ShouldMove (UIScrollView scrollView)
		{
			if (!scrollView.disableDragIfFits) return true;

			Vector4 clip = scrollView.panel.finalClipRegion;
			Bounds b = scrollView.bounds;

			// clip.z and clip.w are full sizes, so half of 400 gives 200. A zero size means no
			// clipping and uses the screen size.
			float hx = (clip.z == 0f) ? Screen.width : clip.z * 0.5f;
			float hy = (clip.w == 0f) ? Screen.height : clip.w * 0.5f;

			if (scrollView.canMoveHorizontally)
			{
				// Content past either edge defers to shouldMoveHorizontally. Content inside both
				// edges moves on to the vertical check.
				if (b.min.x < clip.x - hx || b.max.x > clip.x + hx) return scrollView.shouldMoveHorizontally;
			}

			if (scrollView.canMoveVertically)
			{
				if (b.min.y < clip.y - hy || b.max.y > clip.y + hy) return scrollView.shouldMoveVertically;
			}
			// Content that fits on every movable axis does not scroll when disableDragIfFits is
			// set.
			return false;
		}
	}
}

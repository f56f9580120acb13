/*
 * Moves this object around its resting local position so it follows the pointer, giving a parallax
 * effect. Each update turns the last NGUI event position into an offset of -1..1 per axis from the
 * screen centre and multiplies it by parallaxStrength. The stored offset eases toward that target,
 * and the object is placed at the captured start position plus the offset.
 */
using UnityEngine;

namespace Caravan.UI
{
	[AddComponentMenu("Caravan/UI/Parallax With Mouse")]
	public class ParallaxWithMouse : CachedMonoBehaviour
	{
		#region Private Properties

		/// <summary>
		/// Captured on first read. The first UpdateParallax runs in OnEnable, so the resting
		/// position is recorded before any offset is applied.
		/// </summary>
		private Vector2 StartPosition
		{
			get
			{
				if(!startPosition.HasValue)
				{
					startPosition = transform.localPosition;
				}

				return startPosition.Value;
			}
		}
		#endregion

		#region Serialized Fields

		[SerializeField]
		private Vector2 parallaxStrength = Vector2.zero;

		[SerializeField]
		private float range = 1.0f;
		#endregion

		#region Unserialized Fields
	
		private Vector2? startPosition = null;

		private Vector2 localPosition = Vector2.zero;

		#endregion

		#region Unity Events

		protected override void OnEnable()
		{
			// A delta of 1 makes Lerp jump straight to the target instead of easing toward it.
			UpdateParallax(1);
		}

		private void Update()
		{
			UpdateParallax(Time.unscaledDeltaTime  * 5.0f);
		}
		#endregion

		#region Logic

		private void UpdateParallax(float delta)
		{
			Vector2 mousePosition = UICamera.lastEventPosition;
			float halfWidth = Screen.width * 0.5f, halfHeight = Screen.height * 0.5f;
			
			// Floors range at 0.1 so the divisions below stay positive.
			if (range < 0.1f)
			{
				range = 0.1f;
			}
			
			// Example: width 1920, pointer x 1440 and range 0.5 give (1440 - 960) / 960 / 0.5 = 1,
			// the clamp edge; a smaller range reaches full strength nearer the centre.
			float posX = Mathf.Clamp((mousePosition.x - halfWidth) / halfWidth / range, -1, 1);
			float posY = Mathf.Clamp((mousePosition.y - halfHeight) / halfHeight / range, -1, 1);
			
			localPosition = Vector3.Lerp(localPosition, new Vector2(posX * parallaxStrength.x, posY * parallaxStrength.y), delta);
			cachedTransform.localPosition = StartPosition + localPosition;
		}
		#endregion
	}
}

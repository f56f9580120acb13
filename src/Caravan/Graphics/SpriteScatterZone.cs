using UnityEngine;
using System.Collections.Generic;
using System;
using Caravan.Route;
using elbeRo;

namespace Caravan.Graphics
{
	public class SpriteScatterZone : CachedMonoBehaviour
	{
		[SerializeField, elbeRo.VerifyNotEmpty]
		List<Sprite> sprites = new List<Sprite> ();

		[SerializeField, elbeRo.VerifyNotNull]
		ParallaxLayer parallaxLayer = null;

		[SerializeField]
		Rect spawnArea = new Rect (-1.0f, -1.0f, 2.0f, 2.0f);

		[SerializeField]
		int sortingOrder = 0;

		[SerializeField, Tooltip("If checked, the sortingOrder will be determined by the y coordinate.")]
		bool sortByPosition = false;

		[SerializeField, HideInInspector]
		NamedRouteParameter parameter = null;

		[SerializeField]
		float minScale = 1.0f;
		[SerializeField]
		float maxScale = 1.0f;

		[SerializeField]
		int randomSeed = 0;

		[SerializeField]
		int maxSpriteCount = 5;

		List<GameObject> generatedSprites = new List<GameObject> ();

		public int RandomSeed
		{
			get
			{
				return randomSeed;
			}

			set
			{
				randomSeed = value;
			}
		}

		public Rect SpawnArea
		{
			get
			{
				return spawnArea;
			}

			set
			{
				spawnArea = value;
			}
		}

		public ILevelParameterProvider ParameterProvider
		{
			get; set;
		}

		void Start ()
		{
			ScatterSprites ();
		}

		void OnDestroy ()
		{
			if (!IsApplicationShuttingDown) {
				RemoveSprites ();
			}
		}

		public void ScatterSprites ()
		{
			if (sprites.Count == 0) {
				return;
			}

			// A fixed seed gives the same layout every time ScatterSprites runs.
			System.Random rng = new System.Random (RandomSeed);

			// If we use a parameter, we do not want changing the level to change the number of sprites (just their location)
			// for this reason, we will actually do an extra call to rng so sprite generation stays consistent as possible
			int spriteCount = 0;
			// The parameter path always tries maxSpriteCount candidates. The discarded Next()
			// keeps the random sequence aligned with the other branch, which uses one draw for the
			// count.
			if (parameter != null && ParameterProvider != null) {
				spriteCount = maxSpriteCount;
				rng.Next ();
			} else {
				// The upper bound is exclusive, so a max of 5 yields 0 to 5 sprites.
				spriteCount = rng.Next (0, maxSpriteCount + 1);
			}

			int usedSprites = 0;
			for (int spriteIndex = 0; spriteIndex < spriteCount; spriteIndex++) {
				int index = rng.Next (0, sprites.Count);
				// All five draws happen even when a candidate is rejected, so every candidate
				// consumes the same amount of the sequence and later positions don't shift.
				float x = spawnArea.xMin + (float)rng.NextDouble () * spawnArea.width;
				float y = spawnArea.yMin + (float)rng.NextDouble () * spawnArea.height;
				float scale = minScale + (float)rng.NextDouble () * (maxScale - minScale);
				float randomThreshold = (float)rng.NextDouble ();

				bool generateSprite = true;
				if (parameter != null && ParameterProvider != null) {
					// The parameter value acts as a spawn probability in world space: at 0.3,
					// about 30% of candidates survive.
					if (randomThreshold > ParameterProvider.GetLevelParameterValueAt (parameter, transform.position + new Vector3 (x, y, 0.0f))) {
						generateSprite = false;
					}
				}

				if (generateSprite) {
					Sprite sprite = sprites [index];
					if (sprite != null) {
						// Find a sprite in the list of generated sprites that isn't being used, or create one if needed
						GameObject generatedGameObject = null;
						SpriteRenderer parallaxRenderer = null;
						// Pooled objects from earlier runs are reused in order before new ones are
						// created.
						if (usedSprites < generatedSprites.Count) {
							generatedGameObject = generatedSprites [usedSprites];
							parallaxRenderer = generatedGameObject.GetComponent<SpriteRenderer> ();
						} else {
							generatedGameObject = new GameObject ();
							parallaxRenderer = generatedGameObject.AddComponent<SpriteRenderer> ();
							generatedSprites.Add (generatedGameObject);
						}

						// Initialize generated sprite
						generatedGameObject.hideFlags = HideFlags.HideAndDontSave;
						generatedGameObject.transform.parent = transform;
						generatedGameObject.transform.localPosition = new Vector3 (x, y, 0.0f);
						generatedGameObject.transform.localScale = new Vector3 (scale, scale, 1.0f);
						// As this sprite is generated, assign it to the same parallax layer as the scatter zone (and update shader)
						parallaxRenderer.sprite = sprite;
						parallaxRenderer.sortingLayerID = parallaxLayer.UserId;
						if (sortByPosition) {
							parallaxRenderer.UpdateSortingOrderByPosition ();
						} else {
							parallaxRenderer.sortingOrder = sortingOrder;
						}

						parallaxRenderer.material = ParallaxLayerManager.Instance.DefaultSpriteMaterial;

						// Turn on sprite just in case it was turned off due to pooling
						generatedGameObject.SetActive (true);
					}
					usedSprites++;
				}
			} 

			// Hide all unused sprites
			for (int spriteIndex = usedSprites; spriteIndex < generatedSprites.Count; spriteIndex++) {
				generatedSprites [spriteIndex].SetActive (false);
			}
		}

		public void RemoveSprites ()
		{
			Transform cachedTransform = transform;
			int jMax = cachedTransform.childCount;
			// This iterates backwards because immediate destruction shrinks the child list. Every
			// child is removed, not only generated ones.
			for (int j = jMax - 1; j >= 0; j--) {
				ELBEROTools.DestroyImmediate (cachedTransform.GetChild (j).gameObject, false);
			}
			generatedSprites.Clear ();
		}
	}
}

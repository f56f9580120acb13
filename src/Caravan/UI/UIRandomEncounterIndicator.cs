/*
 * Shows a random encounter as a marker on the map. UpdateData picks the icon from the encounter
 * type and fades the sprite in; the marker is clickable only after that fade-in completes. Each
 * LateUpdate keeps the marker at constant size against the map scale, and fades it out once it
 * leaves the caravan's sight radius or its rolled lifetime ends. A finished fade-out returns the
 * object to the pool, and a click during quick travel fades it out and asks the route manager to
 * spawn the encounter.
 */
using UnityEngine;
using Caravan.Encounter;
using Caravan.GameTime;
using elbeRo;

namespace Caravan.UI
{
	public class UIRandomEncounterIndicator : CachedMonoBehaviour
	{
		[SerializeField]
		private UISprite sprite;
		
		[SerializeField, VerifyNotNull]
		private Transform caravanIndicator;
		[SerializeField]
		private SerializedSprite naturalPhenomenonSprite;
		[SerializeField]
		private SerializedSprite magicalEventSprite;
		[SerializeField]
		private SerializedSprite specialPlaceSprite;
		[SerializeField]
		private SerializedSprite treasureSprite;
		[SerializeField]
		private SerializedSprite travellingPersonsSprite;
		[SerializeField]
		private SerializedSprite fightSprite;
		[SerializeField]
		private SerializedSprite accidentSprite;
		[SerializeField]
		private SerializedSprite questionMarkSprite;
		
		private RandomEncounterSettings settings;
		private bool canClick;
		/// <summary>
		/// True while either tween runs. It blocks the LateUpdate checks and FadeOut, so a fade-in
		/// is never cut short.
		/// </summary>
		private bool fading;
		
		private GoTweenConfig fadeOutConfig;
		private GoTweenConfig fadeInConfig;
		
		private CaravanTime timeOfDestruction;
		
		private UIMapView mapView;
		
		protected override void Awake()
		{
			base.Awake();
			
			fadeOutConfig = new GoTweenConfig()
				.floatProp("alpha", 0)
				.onComplete(tween =>
				{
					fading = false;
					GameObjectPool.ReturnToPool(gameObject);
				});
				
			fadeInConfig = new GoTweenConfig()
				.floatProp("alpha", 1)
				.onComplete(tween =>
				{
					fading = false;
					canClick = true;
				});
				
			UIEventListener.Get(gameObject).onClick = HandleClicked;
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// Each activation rolls a new lifetime in game hours, counted from the current game
			// time.
			timeOfDestruction = MonoBehaviourSingleton<GameTimeManager>.Instance.Time + CaravanTime.FromHours(GameSettings.RandomEncounterLifetime.RandomRange(false));
		}
		
		protected void LateUpdate()
		{
			// Counter the scaling of the map
			float scale = mapView.cachedTransform.localScale.x;
			// Example: a map scale of 2 gives a local scale of 0.5, so the marker keeps its
			// on-screen size. mapView is set only in UpdateData, which must run before this.
			cachedTransform.localScale = Vector3.one / scale;
			
			float radiusSquared = LocalPlayer.Instance.Record.CaravanRecord.GetSightRadius();
			float distanceSquared = (caravanIndicator.localPosition - cachedTransform.localPosition).sqrMagnitude;
			
			if(!fading)
			{
				// Comparing squared lengths avoids a square root. Sight radius 3 and a marker 4
				// units away give 16 > 9, so the marker fades out.
				if(distanceSquared > radiusSquared * radiusSquared || MonoBehaviourSingleton<GameTimeManager>.Instance.Time >= timeOfDestruction)
				{
					FadeOut();
				}
			}
		}
		
		public void UpdateData(RandomEncounterSettings newSettings, UIMapView map)
		{
			settings = newSettings;
			mapView = map;
			
			switch(settings.Type)
			{
				case RandomEncounterType.Accident:
					sprite.ApplySerializedSprite(accidentSprite);
					break;
				case RandomEncounterType.Fight:
					sprite.ApplySerializedSprite(fightSprite);
					break;
				case RandomEncounterType.SpecialPlace:
					sprite.ApplySerializedSprite(specialPlaceSprite);
					break;
				case RandomEncounterType.TravellingPersons:
					sprite.ApplySerializedSprite(travellingPersonsSprite);
					break;
				case RandomEncounterType.Treasure:
					sprite.ApplySerializedSprite(treasureSprite);
					break;
				// Any type without a case here shows the question mark.
				default:
					sprite.ApplySerializedSprite(questionMarkSprite);
					break;
			}
			
			sprite.alpha = 0;
			
			canClick = false;
			fading = true;
			
			Go.to(sprite, 1, fadeInConfig);
		}
		
		private void HandleClicked(GameObject go)
		{
			// Clickable only after the fade-in, during quick travel and while the caravan is
			// alive. canClick is cleared first, so a second click does nothing.
			if(canClick && LocalPlayer.Instance.Record.CaravanRecord.MovementState == CaravanMovementState.QuickTravel && LocalPlayer.Instance.Record.CaravanRecord.IsAlive)
			{
				canClick = false;
				
				FadeOut();
				
				if(settings != null)
				{
					EncounterInstance instance = MonoBehaviourSingleton<Graphics.RouteManager>.Instance.SpawnRandomEncounter(settings);
				}
			}
		}
		
		public void FadeOut()
		{
			if(!fading)
			{
				// Stops any tween still running on the sprite before the fade-out starts.
				Go.killAllTweensWithTarget(sprite);
				
				fading = true;
				
				Go.to(sprite, 1, fadeOutConfig);
			}
		}
		
		/// <summary>
		/// Resets state so a pooled marker stays invisible and unclickable until the next
		/// UpdateData.
		/// </summary>
		private void OnReturnedToPool()
		{
			settings = null;
			canClick = false;
			fading = false;
			
			sprite.alpha = 0;
		}
	}
}

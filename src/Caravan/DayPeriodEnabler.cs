/*
 * Activates its game object only while the current day period shares a flag with enabledOn,
 * checking once on Start and again on each day-period event.
 */
using UnityEngine;

namespace Caravan
{
	public class DayPeriodEnabler : CachedMonoBehaviour
	{
		[EnumFlagMask]
		[SerializeField]
		private GameTime.DayPeriod enabledOn;

		protected void Start()
		{
			Singleton<EventSystem>.Instance.AddListener<GameTime.DayPeriodEvent>(HandleDayPeriodChangedEvent);
			UpdateVisibility();
		}

		private void OnDestroy()
		{
			if (!CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				Singleton<EventSystem>.Instance.RemoveListener<GameTime.DayPeriodEvent>(HandleDayPeriodChangedEvent);
			}
		}

		private void UpdateVisibility()
		{
			// Bitwise test: any flag common to the current period and the mask turns the object
			// on, and no common flag turns it off.
			cachedGameObject.SetActive(!((MonoBehaviourSingleton<Caravan.GameTime.GameTimeManager>.Instance.Period & enabledOn) == 0));
		}

		private void HandleDayPeriodChangedEvent(GameTime.DayPeriodEvent e)
		{
			UpdateVisibility();
		}
	}
}

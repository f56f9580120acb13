/*
 * Shows a highlight effect on the quest log button when a QuestStarted event arrives and hides it
 * when the button is clicked. The listener added in Awake is removed in OnDestroy, so the event
 * system keeps no handler for a destroyed button.
 */
using UnityEngine;
using Caravan.GameTime;
using elbeRo;
using elbeRo.UI.Menu;

namespace Caravan.UI
{
	public class UIQuestLogButton : CachedMonoBehaviour
	{
		[SerializeField, VerifyNotNull]
		private GameObject questChangedEffect;
		
		protected override void Awake()
		{
			base.Awake();
			
			Singleton<EventSystem>.Instance.AddListener<QuestStarted>(HandleQuestStartedEvent);
			
			// += adds to any other click handler on this object rather than replacing it.
			UIEventListener.Get(gameObject).onClick += HandleClick;
		}
		
		private void OnDestroy()
		{
			Singleton<EventSystem>.Instance.RemoveListener<QuestStarted>(HandleQuestStartedEvent);
		}
		
		private void HandleClick(GameObject go)
		{
			HideEffect();
		}
		
		private void HandleQuestStartedEvent(QuestStarted e)
		{
			ShowEffect();
		}
		
		private void ShowEffect()
		{
			questChangedEffect.SetActive(true);
		}
		
		private void HideEffect()
		{
			questChangedEffect.SetActive(false);
		}
	}
}

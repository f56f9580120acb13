using System;
using Caravan.Agent;
using Caravan.UI.Tooltip;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
	/// <summary>
	/// One hero in a list (heroes to hire or train in the guild, the heroes to pick for a duel): portrait, name,
	/// profession, rank and health, and a button that reports a click with the item.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Dialogs/Hero List Item")]
	public class UIHeroListItem : CachedMonoBehaviour
	{
		[Header("Portrait")]
		[SerializeField]
		private UISprite portrait;

		[Header("Description")]
		[SerializeField]
		private UILabel heroName;
		[SerializeField]
		private UILabel professionLabel;
		[SerializeField]
		private UILabel rankLabel;

		[Header("Main Stats")]
		[SerializeField]
		private UILabel healthLabel;

		[Header("Button")]
		[SerializeField]
		private GameObject mainButton;
		[SerializeField]
		private UILabel mainButtonLabel;

		[SerializeField]
		private GameObject portraitTooltip;

		private Action<UIHeroListItem> OnClick;

		/// <summary>
		/// The hero shown.
		/// </summary>
		public HeroRecord HeroRecord { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			if (mainButton)
			{
				UIEventListener.Get(mainButton).onClick = HandleMainButtonClicked;
			}

			if (portraitTooltip)
			{
				UIEventListener.Get(portraitTooltip).onTooltip = HandlePortraitTooltipEvent;
			}
		}

		/// <summary>
		/// Shows heroRecord; onClick is called when the button is clicked. buttonText replaces the button's label
		/// when given, localized first if localizeButtonText is set.
		/// </summary>
		public void UpdateData(HeroRecord heroRecord, Action<UIHeroListItem> onClick = null, string buttonText = null, bool localizeButtonText = false)
		{
			HeroRecord = heroRecord;

			if (portrait)
			{
				portrait.ApplySerializedSprite(heroRecord.Settings.PortraitImage);
			}
			if (mainButton && mainButtonLabel)
			{
				if (!string.IsNullOrEmpty(buttonText))
				{
					mainButtonLabel.text = localizeButtonText ? Localizer.Get(buttonText) : buttonText;
				}
				OnClick = onClick;
			}
			if (heroName)
			{
				heroName.text = heroRecord.GetLocalizedAgentName();
			}
			if (professionLabel)
			{
				professionLabel.text = Localizer.Get(HeroBehaviour.GetProfessionsLocaId(heroRecord.ProfessionType));
			}
			if (rankLabel)
			{
				rankLabel.text = Localizer.Get("HeroInfo.Label.Rank") + " " + heroRecord.Rank;
			}
			if (healthLabel)
			{
				healthLabel.text = heroRecord.Health + "/" + heroRecord.MaxHealth;
			}
		}

		private void HandlePortraitTooltipEvent(GameObject portrait, bool show)
		{
			if (show && HeroRecord)
			{
				UIAgentTooltip.Show(HeroRecord);
			}
			else
			{
				UIAgentTooltip.Show(null);
			}
		}

		private void HandleMainButtonClicked(GameObject go)
		{
			if (OnClick != null)
			{
				OnClick(this);
			}
		}

		private void OnReturnedToPool()
		{
			OnClick = null;
			HeroRecord = null;
		}
	}
}

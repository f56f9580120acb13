using System;
using System.Collections.Generic;
using elbeRo;
using elbeRo.Localization;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
	/// <summary>
	/// The options: the language of the game is picked from a popup list. The choice is applied to the
	/// <see cref="Localizer"/> at once; <see cref="Caravan.Localization.LanguageSettings"/> keeps it in the PlayerPrefs.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Dialogs/Options Dialog")]
	public class UIOptionsDialog : AbstractDialog<UIOptionsDialog>
	{
		/// <summary>
		/// A language that can be picked: its name in the localization table and the text shown for it.
		/// </summary>
		[Serializable]
		private class LanguageOption
		{
			public string language = string.Empty;
			public LocalizationSelector label = new LocalizationSelector();
		}

		//
		// Inspector
		//

		[VerifyNotNull, SerializeField, Header("Language")]
		UIPopupList languagePopup;

		[VerifyNotEmpty, SerializeField]
		LanguageOption[] languages;

		//
		// AbstractDialog
		//

		protected override void OnAwake()
		{
			base.OnAwake();
			EventDelegate.Add(languagePopup.onChange, HandleLanguagePopupChangedEvent);
		}

		//
		// Public
		//

		public void Show()
		{
			ShowInternal();
		}

		public override void UpdateData()
		{
			List<string> items = new List<string>();
			int selection = -1;
			string currentLanguage = Localizer.Instance.CurrentLanguage;

			for (int i = 0; i < languages.Length; i++)
			{
				items.Add(languages[i].label.LocalizedString);
				if (languages[i].language == currentLanguage)
				{
					selection = i;
				}
			}

			languagePopup.items = items;
			if (selection >= 0)
			{
				languagePopup.value = items[selection];
			}
		}

		//
		// Private
		//

		void HandleLanguagePopupChangedEvent()
		{
			int selection = languagePopup.GetSelectedIndex();
			if (selection >= 0)
			{
				Localizer.Instance.CurrentLanguage = languages[selection].language;
			}
		}
	}
}

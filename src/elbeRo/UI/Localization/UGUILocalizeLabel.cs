using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.Localization
{
	/// <summary>
	/// Localize the widget on start.
	/// </summary>
	[AddComponentMenu("ELBERO/UI/UIGUI/UGUI: LocalizeLabel")]
	public class UGUILocalizeLabel : CachedMonoBehaviour
	{
#region Serialized Properties
		[VerifyLocalizationAvailable]
		[LocalizedString]
		[SerializeField] private string key;																// Key of the localization

		[System.Serializable] public class UILocalizeLabelParameter { public string key; public string value; }
		[SerializeField] private UILocalizeLabelParameter[] parameters;
#endregion
#region Public Properties
		public string Key { get { return key; } }
#endregion
#region Private Properties
		/// <summary>
		/// Keeps OnEnable from localizing before Start has done the first pass.
		/// </summary>
		private bool started;
		private string language;
		private Text text;
#endregion

		protected override void Awake ()
		{
			base.Awake();
			text = GetComponent<Text>();

		}

		/// <summary>
		/// Localize the widget on start.
		/// </summary>
		void Start () { started = true; Localize(); }

		/// <summary>
		/// Localize the widget when enabling
		/// </summary>
		protected override void OnEnable () { base.OnEnable(); if (started) Localize(); }

		/// <summary>
		/// Manually localize the widget.
		/// </summary>
		public void Localize(Localizer localizer = null)
		{
			// Cache the Text
			if (!text) text = GetComponent<Text>();

			// With no key set, the label's current text becomes the key. This only happens before
			// the first pass, so translated text is never reused as a key.
			if (string.IsNullOrEmpty(language) && string.IsNullOrEmpty(key) && text)
			{
				key = text.text;
			}

			// An empty key yields an empty string. Substitution still runs on it.
			string finalText = string.IsNullOrEmpty(key) ? string.Empty
				: localizer == null ? Localizer.Get(key) : localizer.GetLocalizedString(key);

			int len = parameters.Length;
			// Substitutions run in array order, so a later one also sees values inserted by
			// earlier ones.
			for (int i = 0; i < len; i++) finalText = finalText.Substitute(parameters[i].key, parameters[i].value);

			if (text)
			{
				InputField field = GetComponent<InputField>();
				// A Text owned by an InputField is set through the field so the field's value
				// stays in step.
				if (field != null && field.textComponent == text){
					field.text = finalText;
				}else{
					text.text = finalText;
				}
			}
			// Recorded so OnLocalize skips the work when the language has not changed.
			language = localizer != null ? localizer.CurrentLanguage : AutoCreatedMonoBehaviourSingleton<Localizer>.Instance.CurrentLanguage;
		}

		/// <summary>
		/// Localize the widget on demand. Callback function if the SendMessage() option is used.
		/// </summary>
		void OnLocalize (Localizer localizer) { if (!language.Equals(localizer.CurrentLanguage)) Localize(localizer); }
	}
}

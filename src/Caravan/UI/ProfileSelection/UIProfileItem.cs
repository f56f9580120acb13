/*
 * Shows one profile slot in the profile list. UpdateData picks which of the play, create and
 * delete buttons and which labels are visible, based on whether a profile exists and whether
 * creation mode is on, and fills in name, portrait and playtime. Button clicks wired in Awake are
 * forwarded as events carrying this item, so a listener can read Profile and Index.
 * OnReturnedToPool drops the handlers and profile state.
 */
using UnityEngine;
using System.Text;
using Caravan.Profile;
using elbeRo;

namespace Caravan.UI.ProfileSelection
{
	[AddComponentMenu("Caravan/UI/Profile Item")]
	public class UIProfileItem : CachedMonoBehaviour
	{
		#region Private Properties

		private bool enableCharacterCreation;
		#endregion

		#region Public Properties

		public PlayerProfile Profile
		{ 
			get; 
			private set; 
		}

		public int Index
		{
			get; 
			private set; 
		}
		#endregion

		#region Serialized Fields

		[SerializeField, VerifyNotNull]
		private UISprite image;

		[SerializeField, VerifyNotNull]
		private UILabel nameLabel;

		[SerializeField, VerifyNotNull]
		private GameObject playButton;

		[SerializeField, VerifyNotNull]
		private GameObject createButton;

		[SerializeField, VerifyNotNull]
		private GameObject deleteButton;

		[SerializeField, VerifyNotNull]
		private UILabel descriptionLabel;
		#endregion

		#region Events

		public event System.Action<UIProfileItem> OnPlayClicked;

		public event System.Action<UIProfileItem> OnDeleteClicked;

		public event System.Action<UIProfileItem> OnCreateClicked;
		#endregion

		#region Unity Events

		protected override void Awake()
		{
			base.Awake();

			// Assigning with = replaces any earlier handler on each button's listener, so each
			// button drives exactly one of the three events.
			UIEventListener.Get(deleteButton).onClick = HandleDeleteButtonClickEvent;
			UIEventListener.Get(playButton).onClick = HandlePlayButtonClickEvent;
			UIEventListener.Get(createButton).onClick = HandleCreateButtonClickEvent;
		}
		#endregion

		#region Logic

		/// <summary>
		/// Updates the item with the <see cref="PlayerProfile"/>, the profile index 
		/// and option to enable character creation
		/// </summary>
		/// <param name="profile">
		/// The <see cref="PlayerProfile"/> that this item should hold.
		/// </param>
		/// <param name="index">
		/// The profile index.
		/// </param>
		/// <param name="enableCharacterCreation">
		/// Enables or disables character creation. 
		/// In that mode the play button is deactivated.
		/// </param>
		public void UpdateData(PlayerProfile profile, int index, bool enableCharacterCreation)
		{
			this.enableCharacterCreation = enableCharacterCreation;
			this.Index = index;
			this.Profile = profile;

			// With a profile, play shows outside creation mode and delete shows inside it. Without
			// a profile, only create shows, and only in creation mode.
			NGUITools.SetActive(image.gameObject, profile != null);
			NGUITools.SetActive(createButton, profile == null && enableCharacterCreation);
			NGUITools.SetActive(playButton, profile != null && !enableCharacterCreation);
			NGUITools.SetActive(deleteButton, profile != null && enableCharacterCreation);

			if(profile != null)
			{
				// The portrait is replaced only when the record has an avatar agent; otherwise the
				// image keeps whatever sprite it already had.
				if(profile.Record.AvatarAgent)
				{
					image.ApplySerializedSprite(profile.Record.AvatarAgent.PortraitImage, false, true);
				}

				System.TimeSpan time = profile.Playtime;
				descriptionLabel.text = GetLocalizedTimeString(time);
				
				NGUITools.SetActive(descriptionLabel.gameObject, true);
				NGUITools.SetActive(nameLabel.gameObject, true);

				nameLabel.text = profile.Record.Name;
			}
			else
			{
				// An empty slot gets a generic localized name and description, which are shown
				// only when a new character can be created here.
				nameLabel.text = Localizer.Get("ProfileSelection.Label.Name");
				descriptionLabel.text = Localizer.Get("ProfileSelection.Label.NewDescription");

				NGUITools.SetActive(descriptionLabel.gameObject, enableCharacterCreation);
				NGUITools.SetActive(nameLabel.gameObject, enableCharacterCreation);
			}
		}
		
		/// <summary>
		/// Gets the localized playing time as a string.
		/// </summary>
		/// <returns>
		/// A string that represents the localized playing time, 
		/// e.g. "14 Days 5 Hours 32 Minutes". Parts that are zero are left out.
		/// </returns>
		/// <param name="time">
		/// The <see cref="System.TimeSpan"/> to convert.
		/// </param>
		public string GetLocalizedTimeString(System.TimeSpan time)
		{
			// Example: 1 day, 5 hours and 0 minutes gives "1 " + Localizer "Day" + " 5 " +
			// Localizer "Hours". Zero minutes are skipped, seconds are never shown, and a span
			// under one minute returns an empty string.
			StringBuilder sb = new StringBuilder();
			
			if(time.Days != 0)
			{
				sb.Append(time.Days.ToString());
				sb.Append(" ");
				sb.Append(Localizer.Get(time.Days == 1 ? "Day" : "Days"));
			}
			
			if(time.Hours != 0)
			{
				// A space is added only when an earlier part was written, so the result never
				// starts with a separator.
				if(time.Days != 0)
				{
					sb.Append(" ");
				}
				
				sb.Append(time.Hours.ToString());
				sb.Append(" ");
				sb.Append(Localizer.Get(time.Hours == 1 ? "Hour" : "Hours"));
			}
			
			if(time.Minutes != 0)
			{
				if(time.Days != 0 || time.Hours != 0)
				{
					sb.Append(" ");
				}
				
				sb.Append(time.Minutes.ToString());
				sb.Append(" ");
				sb.Append(Localizer.Get(time.Minutes == 1 ? "Minute" : "Minutes"));
			}
			
			return sb.ToString();
		}
		#endregion

		#region GUI Events
		
		private void HandleDeleteButtonClickEvent(GameObject button)
		{
			// Raised only when there is a subscriber. Passing this lets the listener read Profile
			// and Index.
			if(OnDeleteClicked != null)
			{
				OnDeleteClicked(this);
			}
		}

		private void HandlePlayButtonClickEvent(GameObject button)
		{
			if(OnPlayClicked != null)
			{
				OnPlayClicked(this);
			}
		}

		private void HandleCreateButtonClickEvent(GameObject button)
		{
			if(OnCreateClicked != null)
			{
				OnCreateClicked(this);
			}
		}
		#endregion

		#region MiscEvents

		/// <summary>
		/// Clears every event subscriber and the profile, so a reused item neither calls old
		/// listeners nor holds the previous profile.
		/// </summary>
		private void OnReturnedToPool()
		{
			OnCreateClicked = null;
			OnPlayClicked = null;
			OnDeleteClicked = null;

			Profile = null;
			enableCharacterCreation = false;
		}
		#endregion
	}
}

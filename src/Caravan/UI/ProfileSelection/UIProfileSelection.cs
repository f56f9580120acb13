using Caravan.Profile;
using Caravan.UI.Dialogs;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.UI.ProfileSelection
{
	/// <summary>
	/// The menu that lists the profile slots. In load mode a filled slot can be played; in character creation
	/// mode an empty slot starts a new game with the entered name and the chosen avatar, and a filled slot can
	/// be deleted.
	/// </summary>
	[AddComponentMenu("Caravan/UI/Profile Selection")]
	public class UIProfileSelection : UIMenuSingleton<UIProfileSelection>
	{
		#region Serialized Fields

		[SerializeField, VerifyNotNull]
		private GameObject profileItemPrefab;

		[SerializeField, VerifyNotNull]
		private UIGrid profileGrid;

		[SerializeField, VerifyNotNull]
		private GameObject backButton;

		[Header("Character Creation"), SerializeField, VerifyNotNull]
		private GameObject characterCreationContainer;

		[SerializeField, VerifyNotNull]
		private UIInput nameInput;

		[SerializeField, VerifyNotNull]
		private ToggleGroup avatarToggleGroup;
		#endregion

		#region Public Properties

		/// <summary>
		/// Character creation mode (new game) instead of load mode; set before the menu is activated.
		/// </summary>
		public bool EnableCharacterCreation
		{
			get;
			set;
		}
		#endregion

		#region Unity Events

		protected override void Awake()
		{
			base.Awake();

			NGUITools.SetActive(profileItemPrefab, false);

			UIEventListener.Get(backButton).onClick = HandleBackButtonClickEvent;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			NGUITools.SetActive(characterCreationContainer, EnableCharacterCreation);

			UpdateProfiles();
		}

		protected override void OnDisable()
		{
			profileGrid.ClearItems<UIProfileItem>();

			base.OnDisable();
		}
		#endregion

		#region Logic

		/// <summary>
		/// Shows one item for each profile slot.
		/// </summary>
		private void UpdateProfiles()
		{
			profileGrid.ClearItems<UIProfileItem>();

			for (int index = 0; index < ProfileManager.NumProfiles; index++)
			{
				GameObject go = GameObjectPool.Instantiate(profileItemPrefab, profileGrid.transform);
				NGUITools.SetActive(go, true);

				UIProfileItem item = go.GetComponent<UIProfileItem>();
				item.UpdateData(ProfileManager.GetProfileAt(index), index, EnableCharacterCreation);
				item.OnPlayClicked += HandlePlayClicked;
				item.OnCreateClicked += HandleCreateClicked;
				item.OnDeleteClicked += HandleDeleteClicked;
			}

			profileGrid.Reposition();
		}

		/// <summary>
		/// Behind the loading screen, loads or creates the game of a slot and, if that succeeded, leaves this menu
		/// for the HUD.
		/// </summary>
		private void StartGame(System.Func<bool> loadGame)
		{
			UIProfileSelection menu = this;

			MonoBehaviourSingleton<UILoadingScreen>.Instance.Show(delegate()
			{
				if (loadGame())
				{
					MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately(menu);
					MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("HUD", null, MenuDeactivationType.Deactivate);
				}

				MonoBehaviourSingleton<UILoadingScreen>.Instance.Hide(null);
			});
		}
		#endregion

		#region GUI Events

		private void HandlePlayClicked(UIProfileItem item)
		{
			int index = item.Index;
			StartGame(() => ProfileManager.LoadProfile(index));
		}

		private void HandleCreateClicked(UIProfileItem item)
		{
			int index = item.Index;
			string name = nameInput.value;
			var avatar = GameSettings.Avatars[avatarToggleGroup.SelectedIndex];

			StartGame(delegate()
			{
				ProfileError error = ProfileManager.StartNewGame(index, name, avatar);

				if ((error & ProfileError.NameIsEmpty) != 0)
				{
					MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.NameIsEmpty", "MessageBox.Text.NameIsEmpty", false, false, null, null,
						new ButtonCallback("MessageBox.Button.Label.OK"));
				}

				return error == ProfileError.None;
			});
		}

		private void HandleDeleteClicked(UIProfileItem item)
		{
			int index = item.Index;

			MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.DeleteProfile", "MessageBox.Text.DeleteProfile", false, false, null, null,
				new ButtonCallback("MessageBox.Button.Label.Yes", () =>
				{
					ProfileManager.DeleteProfile(index);
					UpdateProfiles();
				}),
				new ButtonCallback("MessageBox.Button.Label.No"));
		}

		private void HandleBackButtonClickEvent(GameObject button)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MainMenu", null, MenuDeactivationType.Deactivate);
		}
		#endregion
	}
}

/*
 * Runs the main menu screen. Awake binds each button to its handler, and OnEnable shows Continue
 * and Load Game only when ProfileManager reports a latest profile. Continue loads that profile
 * behind the loading screen and switches to the HUD. New Game and Load Game open the profile
 * selection menu with character creation on or off; Credits opens its own menu, Options shows a
 * dialog and Exit quits.
 */
using elbeRo;
using elbeRo.UI.Menu;
using UnityEngine;
using Caravan.UI.Dialogs;
using Caravan.UI.ProfileSelection;
using Caravan.Utilities;
using Caravan.Profile;

namespace Caravan.UI
{
	[AddComponentMenu("Caravan/UI/Main Menu")]
	public class UIMainMenu : UIMenuSingleton<UIMainMenu>
	{
		[Header("Buttons"), SerializeField, VerifyNotNull]
		private GameObject continueButton;
		[SerializeField, VerifyNotNull]
		private GameObject loadGameButton;
		[SerializeField, VerifyNotNull]
		private GameObject newGameButton;
		[SerializeField, VerifyNotNull]
		private GameObject optionsButton;
		[SerializeField, VerifyNotNull]
		private GameObject creditsButton;
		[SerializeField, VerifyNotNull]
		private GameObject exitButton;
		[Space(32), SerializeField, VerifyNotNull]
		private UITable buttonTable;

		protected override void Awake()
		{
			base.Awake();
			
			UIEventListener.Get(continueButton).onClick = HandleContinueButtonClickEvent;
			UIEventListener.Get(newGameButton).onClick = HandleNewGameButtonClickEvent;
			UIEventListener.Get(optionsButton).onClick = HandleOptionsButtonClickEvent;
			UIEventListener.Get(creditsButton).onClick = HandleCreditsButtonClickEvent;
			UIEventListener.Get(exitButton).onClick = HandleExitButtonClickEvent;
			UIEventListener.Get(loadGameButton).onClick = HandleLoadGameButtonClickEvent;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			
			PlayerProfile profile = ProfileManager.GetLatestProfile();
			
			NGUITools.SetActive(continueButton, profile != null);
			NGUITools.SetActive(loadGameButton, profile != null);
			
			// Lays the table out again after toggling buttons, so hidden buttons leave no gap.
			buttonTable.Reposition();
		}

		private void HandleContinueButtonClickEvent(GameObject button)
		{
			// Local copy of this, used by the loading-screen callback below.
			UIMainMenu menu = this;
			// Looked up again on click rather than reused from OnEnable. When there is none, the
			// click does nothing.
			PlayerProfile profile = ProfileManager.GetLatestProfile();
			
			if(profile != null)
			{
				// All loading work runs inside the callback handed to Show, not in this method.
				MonoBehaviourSingleton<UILoadingScreen>.Instance.Show(delegate()
				{
					// We're loading from the main menu, so disable it and then load the latest profile
					MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenuImmediately(menu);
					
					// Load the game and switch to the HUD, if it was successful
					if(ProfileManager.LoadProfile(profile, true))
					{
						// Runs only on a successful load. If loading fails, the main menu stays
						// deactivated and the loading screen is still hidden.
						MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("HUD", null, MenuDeactivationType.Deactivate);
					}
					
					// Hide the loading screen afterwards
					MonoBehaviourSingleton<UILoadingScreen>.Instance.Hide(null);
				});
			}
		}
		
		/// <summary>
		/// Same flow as Load Game except for the creation flag, which is set on the
		/// ProfileSelection menu before that menu is activated.
		/// </summary>
		private void HandleNewGameButtonClickEvent(GameObject button)
		{
			// Enable character creation
			(MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("ProfileSelection") as UIProfileSelection).EnableCharacterCreation = true;
			
			// Show the profile menu
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ProfileSelection", delegate()
			{
				// Keep the profile menu on top
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MainMenu");
			}, MenuDeactivationType.None);
		}
		
		private void HandleLoadGameButtonClickEvent(GameObject button)
		{
			// Disable character creation
			(MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("ProfileSelection") as UIProfileSelection).EnableCharacterCreation = false;
			
			// Show the profile menu
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ProfileSelection", delegate()
			{
				// Keep the profile menu on top
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MainMenu");
			}, MenuDeactivationType.None);
		}

		private void HandleOptionsButtonClickEvent(GameObject button)
		{
			MonoBehaviourSingleton<UIOptionsDialog>.Instance.Show();
		}

		private void HandleCreditsButtonClickEvent(GameObject button)
		{
			// Opens the credits with no automatic deactivation; the main menu is deactivated in
			// the callback instead.
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("Credits", delegate()
			{
				// Keep the credits on top
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MainMenu");
			}, MenuDeactivationType.None);
		}

		private void HandleExitButtonClickEvent(GameObject button)
		{
			GameUtilities.QuitGame(true);
		}
	}
}

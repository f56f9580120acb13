/*
 * Pause menu dialog: Show freezes game time by setting the time scale to zero, and a hide that the
 * base dialog handles sets it back to one. The Pause button closes it unless it is already hiding,
 * and its buttons continue, reload the last checkpoint, return to the main menu, open the options
 * or quit.
 */
using Caravan.Utilities;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
	[AddComponentMenu("Caravan/UI/Dialogs/Pause Dialog")]
	public class UIPauseDialog : AbstractDialog<UIPauseDialog>
	{
		//
		// Inspector
		//

		[VerifyNotNull, SerializeField, Header("Buttons")]
		GameObject continueButton;

		[VerifyNotNull, SerializeField]
		GameObject loadLastCheckpointButton;

		[VerifyNotNull, SerializeField]
		GameObject backToMainMenuButton;

		[VerifyNotNull, SerializeField]
		GameObject optionsButton;

		[VerifyNotNull, SerializeField]
		GameObject exitGameButton;

		//
		// AbstractDialog
		//

		protected override void OnAwake()
		{
			base.OnAwake();
			UIEventListener.Get(backToMainMenuButton).onClick = HandleBackToMainMenuButtonClickEvent;
			UIEventListener.Get(continueButton).onClick = HandleContinueButtonClickEvent;
			UIEventListener.Get(loadLastCheckpointButton).onClick = HandleLoadLastCheckpointButtonClickEvent;
			UIEventListener.Get(optionsButton).onClick = HandleOptionsButtonClickEvent;
			UIEventListener.Get(exitGameButton).onClick = HandleExitButtonClickEvent;
		}

		protected override void Update()
		{
			base.Update();

			// The IsHiding check stops a second press from starting another hide while one is
			// already running.
			if (Input.GetButtonDown("Pause") && !IsHiding)
			{
				Hide();
			}
		}

		//
		// Public
		//

		public void Show()
		{
			// Time is frozen before the dialog is shown, so gameplay stops while the menu is open.
			Time.timeScale = 0.0f;
			ShowInternal();
		}

		/// <summary>
		/// There is no data to refresh in this dialog.
		/// </summary>
		public override void UpdateData()
		{

		}

		public override bool Hide(System.Action onComplete = null)
		{
			bool handled = base.Hide(onComplete);

			// Time is restored only when the base dialog accepted the hide, so a refused hide
			// leaves the game paused.
			if (handled)
			{
				Time.timeScale = 1.0f;
			}

			return handled;
		}

		//
		// Private
		//

		void HandleBackToMainMenuButtonClickEvent(GameObject button)
		{
			// The dialog hides only when the callback reports that the exit happened; otherwise
			// the pause menu stays open.
			GameUtilities.ExitToMainMenu(true, (bool wasExit) => {
				if (wasExit)
				{
					Hide();
				}
			});
		}

		void HandleContinueButtonClickEvent(GameObject button)
		{
			Hide();
		}

		void HandleLoadLastCheckpointButtonClickEvent(GameObject button)
		{
			// Hiding after starting the checkpoint load sets the time scale back to one.
			GameUtilities.LoadLastCheckpoint();
			Hide();
		}

		void HandleOptionsButtonClickEvent(GameObject button)
		{
			UIOptionsDialog.Instance.Show();
		}

		void HandleExitButtonClickEvent(GameObject button)
		{
			GameUtilities.QuitGame(true);
		}
	}
}

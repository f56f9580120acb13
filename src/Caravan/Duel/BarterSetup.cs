using System;
using Caravan.DialogSystem;
using UnityEngine;

namespace Caravan.Duel
{
	/// <summary>
	/// The settings of a scripted barter: the number of rounds and the dialogs shown when the player wins
	/// or loses.
	/// </summary>
	[Serializable]
	public class BarterSetup
	{
		[SerializeField]
		private int numberOfRounds = 3;

		[SerializeField]
		private DialogController winDialog;

		[SerializeField]
		private DialogController loseDialog;

		public int NumberOfRounds => numberOfRounds;

		public DialogController WinDialog => winDialog;

		public DialogController LoseDialog => loseDialog;
	}
}

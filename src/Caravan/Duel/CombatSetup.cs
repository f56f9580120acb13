using System;
using Caravan.DialogSystem;
using UnityEngine;

namespace Caravan.Duel
{
	/// <summary>
	/// The settings of a scripted combat: the number of rounds, the dialogs shown when the player wins or
	/// loses, and the reward for winning.
	/// </summary>
	[Serializable]
	public class CombatSetup
	{
		[SerializeField]
		private int numberOfRounds = 3;

		[SerializeField]
		private DialogController winDialog;

		[SerializeField]
		private DialogController loseDialog;

		[SerializeField]
		private DuelReward reward = new DuelReward();

		public int NumberOfRounds => numberOfRounds;

		public DialogController WinDialog => winDialog;

		public DialogController LoseDialog => loseDialog;

		public DuelReward Reward => reward;
	}
}

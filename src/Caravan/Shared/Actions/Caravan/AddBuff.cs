/*
 * Applies a buff to the local player's caravan when the state is entered, either to each
 * sub-caravan's hero or only to the avatar.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using System;
using UnityEngine;
using Caravan.Buffs;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add Buff (Avatar)")]
	public class AddBuff : CaravanAction
	{
		#region Fields

		[SerializeField]
		[Parameter(AllowedType = ParameterAttribute.Type.All, ClassType = typeof(BuffSettings))]
		private ObjectParameter buffSettings = default(ObjectParameter);
		[SerializeField]
		private Type type = Type.Heroes;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Add buff to all heroes
			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			// Every hero gets its own new BuffRecord built from the same settings, so the records
			// are not shared.
			if (this.type == Type.Heroes)
			{
				var iter = caravan.SubCaravans;
				while (iter.MoveNext())
					iter.Current.GetHero().AddBuff(new BuffRecord(this.buffSettings.Value as BuffSettings));
			}
			else
				caravan.GetAvatar().AddBuff(new BuffRecord(this.buffSettings.Value as BuffSettings));
		}

		#endregion

		/// <summary>
		/// Heroes buffs each sub-caravan hero; Caravan buffs only the avatar.
		/// </summary>
		private enum Type
		{
			Heroes,
			Caravan
		}
	}
}

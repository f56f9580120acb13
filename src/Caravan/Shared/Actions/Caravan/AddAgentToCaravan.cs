/*
 * Adds an agent described by AgentSettings to the local player's caravan and writes the added
 * record into a result parameter. A unique agent is created or loaded directly. A non-unique one
 * first reuses an idle matching agent in the caravan's current encounter, and only if none exists
 * is a new one created. AddAgentRecord then chooses the path: heroes through AddHero, everyone
 * else into the first sub-caravan that has a free slot.
 */
using Caravan.Agent;
using Caravan.Attributes;
using Caravan.GameTime;
using elbeRo.Statemachine;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add Agent")]
	public class AddAgentToCaravan : CaravanAction
	{
		#region Parameters

		[Parameter(AllowedType = ParameterAttribute.Type.All, ClassType = typeof(AgentSettings))]
		[SerializeField]
		private ObjectParameter agent;
		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private InstanceParameter result;

		#endregion

		#region Properties

		/// <summary>
		/// Each read calls CreateOrLoadAgentRecord again. It logs an error and returns null when
		/// the parameter holds no AgentSettings.
		/// </summary>
		public AgentRecord Agent
		{
			get
			{
				AgentSettings agentSettings = this.agent.Value as AgentSettings;
				if (agentSettings)
					return AgentUtility.CreateOrLoadAgentRecord(this.agent.Value as AgentSettings);
				else
				{
					UnityEngine.Debug.LogError("Missing agent settings assignment!");
					return null;
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The sub-caravan that AddHero reports is discarded. A non-hero with no free slot anywhere
		/// is only logged, so it stays outside the caravan while result still points to it.
		/// </summary>
		private void AddAgentRecord(AgentRecord agent)
		{
			if (agent is HeroRecord)
			{
				SubCaravanRecord dummy;
				LocalPlayer.Instance.Record.CaravanRecord.AddHero(agent as HeroRecord, out dummy);
			}
			else
			{
				SubCaravanRecord record = LocalPlayer.Instance.Record.CaravanRecord.FindFirstSubCaravanWithFreeSlots(false);
				if (record)
					record.AddAgent(agent, false);
				else
					UnityEngine.Debug.LogWarning("Can not add agent to caravan: No free slots!");
			}
		}

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			AgentRecord result = null;

			base.OnStateEnter();

			// Get agent
			AgentSettings settings = this.agent.Value as AgentSettings;
			if (settings)
			{
				// Add directly if unique
				if (settings.Unique)
				{
					// The Agent property is read twice here, so CreateOrLoadAgentRecord runs
					// twice. The stored result and the added record are the same object only if
					// that call returns the same record both times.
					result = this.Agent;
					this.AddAgentRecord(this.Agent);
				}
				else
				{
					// Candidates share the settings id, belong to no caravan, and sit in the same
					// encounter as the player's caravan. For example, two idle matches give a
					// count of 2, and the first one is used.
					List<AgentRecord> npcs = LocalPlayer.Instance.Record.WorldRecord.Agents.FindAll(a => a.Settings.Id == settings.Id && a.CaravanRecord == null && a.CurrentEncounterRecord == LocalPlayer.Instance.Record.CaravanRecord.CurrentEncounterRecord);
					if (npcs.Count > 0)
					{
						// Use the first free one
						result = npcs[0];
						this.AddAgentRecord(result);
					}
					else
					{
						// Create a new one
						result = AgentUtility.CreateOrLoadAgentRecord(settings);
						this.AddAgentRecord(result);
					}
				}
			}
			else
				UnityEngine.Debug.LogError("Missing agent settings assignment!");
			
			// The result is written even when settings are missing, so the referenced parameter is
			// set to null in that case.
			this.result.Value = result;
		}

		#endregion
	}
}

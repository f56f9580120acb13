using Caravan.Agent;
using Caravan.Encounter;
using Caravan.Route;
using elbeRo.Database;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan
{
	/// <summary>
	/// The saved state of the world a player travels: every agent, caravan, encounter and route record that exists,
	/// so that references (<see cref="AgentRef"/>, <see cref="CaravanRef"/>, ...) can be resolved by GUID.
	/// </summary>
	[Serializable]
	[DataContract]
	public class WorldRecord
	{
		[DataMember]
		[SerializeField]
		private AgentRuntimeDatabase agents = new AgentRuntimeDatabase();

		[DataMember]
		[SerializeField]
		private CaravanRuntimeDatabase caravans = new CaravanRuntimeDatabase();

		[DataMember]
		[SerializeField]
		private RuntimeDatabase<EncounterRecord> encounters = new RuntimeDatabase<EncounterRecord>();

		[DataMember]
		[SerializeField]
		private RouteRuntimeDatabase routes = new RouteRuntimeDatabase();

		[IgnoreDataMember]
		public AgentRuntimeDatabase Agents
		{
			get { return agents; }
		}

		[IgnoreDataMember]
		public CaravanRuntimeDatabase Caravans
		{
			get { return caravans; }
		}

		[IgnoreDataMember]
		public RuntimeDatabase<EncounterRecord> Encounters
		{
			get { return encounters; }
		}

		[IgnoreDataMember]
		public RouteRuntimeDatabase Routes
		{
			get { return routes; }
		}
	}
}

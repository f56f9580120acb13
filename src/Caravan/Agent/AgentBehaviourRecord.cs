using System;
using UnityEngine;
using System.Runtime.Serialization;
using elbeRo.Serialization;
using Caravan.Encounter;
using Caravan.ItemSystem;
using elbeRo.Attributes;

namespace Caravan.Agent
{
	/// <summary>
	/// Serialized record. May handle custom content for specific behaviours.
	/// </summary>
  [Serializable]
	[DataContractAttribute]
  public class AgentBehaviourRecord : SerializedUnique
  {
    [SerializeField]
    [DataMember]
    protected AgentRef agentRecord;
    
    public AgentBehaviourRecord(AgentRecord record)
    {
      // The AgentRecord is stored as an AgentRef, and later read back through Record.
      this.agentRecord = record;
    }
    
    /// <summary>
    /// Runs once per game time cycle. It does nothing here, so subclasses override it to refresh
    /// their state.
    /// </summary>
    public virtual void OnGameTimeCycle()
    {
      // template method
    }
  }
}

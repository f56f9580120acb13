/*
 * Keeps the saved state of one buff component inside a buff. It holds the component's Guid, which
 * pairs the record back to its settings; an optional target agent; and a one-shot applied flag.
 * The properties read and write the serialized fields directly.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Serialization;
using Caravan.Agent;

namespace Caravan.Buffs
{
    [Serializable, DataContract]
    public class BuffComponentRecord : SerializedUnique
    {
        [SerializeField, DataMember] private string componentGuid;
        [DataMember, SerializeField] private AgentRef target;
        [DataMember, SerializeField] private bool applied;

        public BuffComponentRecord(AbstractBuffComponent component)
        {
            // Only the Guid is copied here; the target stays null and applied stays false until a
            // controller sets them.
            componentGuid = component.Guid;
        }

        [IgnoreDataMember]
        public string ComponentGuid
        {
            get { return componentGuid; }
        }

        [IgnoreDataMember]
        public AgentRecord TargetAgent
        {
            // A null reference yields null, and the controllers below then fall back to the agent
            // passed to them through `TargetAgent ?? agent`.
            get { return target != null ? target.Record : null; }
            set { target = (AgentRef) value; }
        }

        /// <summary>
        /// Whether a one-shot component has taken its effect; saved, so that a loaded buff does not take it again.
        /// </summary>
        [IgnoreDataMember]
        public bool Applied
        {
            get { return applied; }
            set { applied = value; }
        }
    }
}

/*
 * Record reference for AgentRecord. It looks up its Guid in the agent collection of the local
 * player's world record and converts implicitly to and from AgentRecord.
 */
using Caravan.Agent;
using System;

namespace Caravan
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class AgentRef : AbstractRecordRef<AgentRecord>
    {
        #region Constructors

        public AgentRef() : base()
        {
        }

        public AgentRef(AgentRecord record) : base(record)
        {
        }

        public AgentRef(string guid) : base(guid)
        {
        }

        /// <summary>
        /// LocalPlayer.Instance and its world record must be available when Record is first read.
        /// </summary>
        protected override AgentRecord FindRecord(string guid)
        {
            return LocalPlayer.Instance.Record.WorldRecord.Agents.GetByGUID(guid);
        }

        public static implicit operator AgentRef(AgentRecord agent)
        {
            return new AgentRef(agent);
        }

        /// <summary>
        /// Converting a null AgentRef throws, because this reads Record on the reference itself.
        /// </summary>
        public static implicit operator AgentRecord(AgentRef reference)
        {
            return reference.Record;
        }
        #endregion // Constructors
    }
}

using System;
using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Database;


namespace Caravan.Agent
{
    [Serializable]
    [DataContract]
    public class AgentRuntimeDatabase : RuntimeDatabase<AgentRecord>
    {
        /// <summary>
        /// Initializes a new instance as a copy of the specified RHS.
        /// </summary>
        /// <param name="rhs">The RHS.</param>
        public AgentRuntimeDatabase(AgentRuntimeDatabase rhs) : base(rhs)
        {
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AgentRuntimeDatabase" /> class.
        /// </summary>
        public AgentRuntimeDatabase()
        {
        }


        #region Methods

        /// <summary>
        /// Tries to get the record by agent id.
        /// </summary>
        /// <param name="agentId">The agent id.</param>
        /// <param name="record">The record.</param>
        public bool TryGetByAgentId(string agentId, out AgentRecord record)
        {
            // Linear search that returns the first record whose settings id matches. A match on a
            // non-unique agent is still returned and only logged as an error. Records without
            // settings are logged and skipped.
            record = null;
            foreach (var agentRecord in this)
            {
                if (agentRecord.Settings)
                {
                    if (agentRecord.Settings.Id == agentId)
                    {
                        if (!agentRecord.Settings.Unique)
                        {
                            Debug.LogError("You should not reference an Agent by its asset ID when not unique!");
                        }
                        record = agentRecord;
                        return true;
                    }
                }
                else
                {
                    Debug.LogError("There is an agent inside the agent runtime database that does not map to an asset.");
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the record by agent id.
        /// </summary>
        /// <param name="agentId">The agent id.</param>
        /// <param name="autoCreate">if set to <c>true</c> [automatic create].</param>
        public AgentRecord GetByAgentId(string agentId, bool autoCreate = true)
        {
            AgentRecord record;
            // A record is created only when none exists and autoCreate is set. It is then added,
            // so later lookups find it. In every other case the result can be null.
            if (TryGetByAgentId(agentId, out record) == false && autoCreate)
            {
                AgentSettings agentSettings;
                if (Data.TryGetAsset(agentId, out agentSettings))
                {
                    if (!agentSettings.Unique)
                    {
                        Debug.LogError("You should not reference an Agent by its asset ID when not unique!");
                    }
                    // If creation yields null, nothing is added and null is returned after the
                    // error.
                    record = AgentUtility.CreateOrLoadAgentRecord(agentSettings);
                    if (record != null)
                    {
                        Add(record);
                    }
                    else
                    {
                        Debug.LogError("The agent record is null!");
                    }
                }
                else
                {
                    Debug.LogError("Can not find AgentSettings for id " + agentId);
                }
            }

            return record;
        }

        /// <summary>
        /// Gets the by agent.
        /// </summary>
        /// <param name="agentSettings">The agent.</param>
        /// <param name="autoCreate">if set to <c>true</c> [automatic create].</param>
        public AgentRecord GetByAgent(AgentSettings agentSettings, bool autoCreate = true)
        {
            // agentSettings must not be null, because its Id is read directly.
            return GetByAgentId(agentSettings.Id, autoCreate);
        }

        /// <summary>
        /// Called when [game time cycle].
        /// </summary>
        public void OnGameTimeCycle()
        {
            // Iterates a database built from this one, so changes this database receives during a
            // record's cycle do not disturb the loop.
            var db = new AgentRuntimeDatabase(this);

            foreach (var record in db)
            {
                record.OnGameTimeCycle();
            }
        }

        #endregion
    }
}

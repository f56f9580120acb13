/*
 * Scriptable asset holding a caravan's hero agent settings, a list of further agents, a controller
 * asset and attributes; all are serialized but hidden from the inspector and exposed read-only,
 * and agents are reached by index through a bounds-checked accessor.
 */
using Caravan.Agent;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan {
    public class CaravanSettings : ScriptableObject {
        [SerializeField]
        [HideInInspector]
        private AgentSettings hero;
        public AgentSettings Hero {
            get { return this.hero; }
        }

        [SerializeField]
        [HideInInspector]
        private List<AgentSettings> agents;

        public int NumberOfAgents {
            get { return this.agents.Count; }
        }

        [SerializeField]
        [HideInInspector]
        private CaravanAsset controller;
        public CaravanAsset Controller {
            get { return this.controller; }
        }

        [SerializeField]
        [HideInInspector]
        private CaravanAttributes attributes;
        public CaravanAttributes Attributes {
            get { return this.attributes; }
        }

        protected virtual void OnEnable( ) {
            hideFlags = HideFlags.HideInHierarchy;
            // An asset created or loaded without serialized agents gets an empty list here, so
            // NumberOfAgents and GetAgentAt see zero agents instead of dereferencing null.
            if ( agents == null ) {
                agents = new List<AgentSettings>();
            }
        }

        public AgentSettings GetAgentAt( int index ) {
            if ( index < 0 || index >= NumberOfAgents ) {
                throw new System.IndexOutOfRangeException();
            }
            return this.agents[ index ];
        }
    }
}

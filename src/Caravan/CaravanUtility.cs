/*
 * Builds a caravan record from a caravan asset and registers it with a player. The private builder
 * creates one sub-caravan record per non-null settings entry, in order, and gives the avatar name
 * and avatar only to entries whose hero is a caravan master.
 */
using Caravan.Agent;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan {
    public static class CaravanUtility {
        /// <summary>
        /// Utility to create the caravan record for the player.
        /// </summary>
        public static CaravanRecord CreateCaravanRecord( IPlayer player, CaravanAsset caravanAsset, string avatarName = null, AgentSettings avatar = null ) {
            List<AgentRecord> caravanAgents;
            CaravanRecord record = CreateCaravanRecord( caravanAsset, avatarName, avatar, out caravanAgents );
            // A null player and a refused AddCaravan both reach the error log and return null, and
            // the built record is discarded.
            if ( player != null && player.Record.AddCaravan( record ) ) {
                return record;
            }
            UnityEngine.Debug.LogError( "CreatePlayerCaravan: there is already a caravan with the same guid in the world record." );
            return null;
        }

        /// <summary>
        /// Utility to create the caravan record.
        /// </summary>
        private static CaravanRecord CreateCaravanRecord( CaravanAsset caravanAsset, string avatarName, AgentSettings avatar, out List<AgentRecord> caravanAgents ) {
            // One agent list is passed by ref through every sub-caravan call, so agents accumulate
            // across all of them.
            caravanAgents = new List<AgentRecord>();
            CaravanRecord record = new CaravanRecord();
            if ( caravanAsset ) {
                record.CaravanAssetId = caravanAsset.Id;
                int numCaravans = caravanAsset.NumCaravans;
                for ( int i = 0; i < numCaravans; ++i ) {
                    CaravanSettings caravanSettings = caravanAsset.GetCaravanSettingsAt( i );
                    if ( caravanSettings ) {
                        bool isMaster = caravanSettings.Hero.GetBehaviour<CaravanMasterProfession>() != null;
                        // With three entries where only the second hero is a master, entries one
                        // and three receive a null name and a null avatar.
                        record.CreateSubCaravanRecord( caravanSettings, ref caravanAgents, isMaster ? avatarName : null, isMaster ? avatar : null );
                    }
                }
            }
            return record;
        }

    }
}

/*
 * Serializable runtime database of caravan records, with copy and default constructors and a
 * lookup that matches each record's caravan asset id against a controller id.
 */
using elbeRo.Database;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan {
    [Serializable]
    [DataContract]
    public class CaravanRuntimeDatabase : RuntimeDatabase<CaravanRecord> {
        public CaravanRuntimeDatabase( CaravanRuntimeDatabase rhs ) : base( rhs ) {
        }

        public CaravanRuntimeDatabase() : base() {
        }

        public bool TryGetByControllerId( string controllerId, out CaravanRecord record ) {
            record = null;
            // This is a linear scan that returns the first match; when nothing matches, record
            // stays null and the method returns false.
            foreach ( CaravanRecord caravanrecord in this ) {
                if ( caravanrecord.CaravanAssetId == controllerId ) {
                    record = caravanrecord;
                    return true;
                }
            }
            return false;
        }
    }
}

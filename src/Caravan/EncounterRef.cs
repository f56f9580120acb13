/*
 * Record reference for EncounterRecord. It looks up its Guid in the encounter collection of the
 * local player's world record and converts implicitly to and from EncounterRecord.
 */
using Caravan.Encounter;

namespace Caravan
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class EncounterRef : AbstractRecordRef<EncounterRecord> 
    {
        #region Constructors

        public EncounterRef() : base()
        {
        }

        public EncounterRef(EncounterRecord record) : base(record)
        {
        }

        public EncounterRef(string guid) : base(guid)
        {
        }

        /// <summary>
        /// LocalPlayer.Instance and its world record must be available when Record is first read.
        /// </summary>
        protected override EncounterRecord FindRecord(string guid)
        {
            return LocalPlayer.Instance.Record.WorldRecord.Encounters.GetByGUID(guid);
        }

        public static implicit operator EncounterRef(EncounterRecord Encounter)
        {
            return new EncounterRef(Encounter);
        }

        /// <summary>
        /// Converting a null EncounterRef throws, because this reads Record on the reference
        /// itself.
        /// </summary>
        public static implicit operator EncounterRecord(EncounterRef reference)
        {
            return reference.Record;
        }

        #endregion // Constructors
    }
}

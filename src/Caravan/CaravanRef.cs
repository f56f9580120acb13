/*
 * Record reference for CaravanRecord. It looks up its Guid in the caravan collection of the local
 * player's world record and converts implicitly to and from CaravanRecord.
 */
namespace Caravan
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class CaravanRef : AbstractRecordRef<CaravanRecord>
    {
        #region Constructors

        public CaravanRef() : base()
        {
        }

        public CaravanRef(CaravanRecord record) : base(record)
        {
        }

        public CaravanRef(string guid) : base(guid)
        {
        }

        /// <summary>
        /// LocalPlayer.Instance and its world record must be available when Record is first read.
        /// </summary>
        protected override CaravanRecord FindRecord(string guid)
        {
            return LocalPlayer.Instance.Record.WorldRecord.Caravans.GetByGUID(guid);
        }

        public static implicit operator CaravanRef(CaravanRecord record)
        {
            return new CaravanRef(record);
        }

        /// <summary>
        /// Converting a null CaravanRef throws, because this reads Record on the reference itself.
        /// </summary>
        public static implicit operator CaravanRecord(CaravanRef reference)
        {
            return reference.Record;
        }
        
        #endregion // Constructors
    }
}

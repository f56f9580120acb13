/*
 * Record reference for RouteRecord. It looks up its Guid in the route collection of the local
 * player's world record and converts implicitly to and from RouteRecord.
 */
namespace Caravan
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class RouteRef : AbstractRecordRef<Caravan.Route.RouteRecord>
    {
        #region Constructors

        public RouteRef() : base()
        {
        }

        public RouteRef(Caravan.Route.RouteRecord record) : base(record)
        {
        }

        public RouteRef(string guid) : base(guid)
        {
        }

        /// <summary>
        /// LocalPlayer.Instance and its world record must be available when Record is first read.
        /// </summary>
        protected override Caravan.Route.RouteRecord FindRecord(string guid)
        {
            return LocalPlayer.Instance.Record.WorldRecord.Routes.GetByGUID(guid);
        }

        public static implicit operator RouteRef(Caravan.Route.RouteRecord record)
        {
            return new RouteRef(record);
        }

        /// <summary>
        /// Converting a null RouteRef throws, because this reads Record on the reference itself.
        /// </summary>
        public static implicit operator Caravan.Route.RouteRecord(RouteRef reference)
        {
            return reference.Record;
        }

        #endregion // Constructors
    }
}

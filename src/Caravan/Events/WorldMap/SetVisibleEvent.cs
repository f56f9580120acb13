namespace Caravan.Events.WorldMap
{
    /// <summary>
    /// Fired when the world map is activated or deactivated.
    /// </summary>
    public class SetVisibleEvent : WorldMapEvent
    {
        public bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// Visible falls back to false, so a reused event reports hidden unless set.
        /// </summary>
        public override void OnReturnedToPool()
        {
            Visible = false;
            base.OnReturnedToPool();
        }
    }
}

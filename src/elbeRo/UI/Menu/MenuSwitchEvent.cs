namespace elbeRo.UI.Menu
{
    /// <summary>
    ///     Sent by the <see cref="MenuManager"/> when it switches from one Menu to another.
    /// </summary>
    public class MenuSwitchEvent : GameEvent
    {
        /// <summary>
        ///     The Menu that is being activated.
        /// </summary>
        public Menu Menu { get; set; }

        /// <summary>
        ///     The Menu that was active before, if any.
        /// </summary>
        public Menu PreviousMenu { get; set; }

        public override void OnReturnedToPool()
        {
            Menu = null;
            PreviousMenu = null;

            base.OnReturnedToPool();
        }
    }
}

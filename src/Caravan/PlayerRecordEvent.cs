/*
 * Player event reporting which parts of the player record changed, stored as a combination of flag
 * bits in changeType.
 */
using System;

namespace Caravan
{
    /// <summary>
    /// Fired when properties in the player record change.
    /// </summary>
    public class PlayerRecordEvent : PlayerEvent
    {
        /// <summary>
        /// Each value is a single bit so they can be combined: Credits | XP is 0x3, meaning both
        /// changed in one event.
        /// </summary>
        [Flags]
        public enum RecordChangeType
        {
            Credits   = 0x1,
            XP        = 0x2,
            Level     = 0x4,
            Caravan   = 0x8,
            Quest     = 0x10,
            Luck      = 0x20,
            GameTime  = 0x40
        }

        public PlayerRecordEvent()
        {
        }

        public PlayerRecordEvent(IPlayer player, RecordChangeType changeType) : base(player)
        {
            this.changeType = changeType;
        }

        /// <summary>
        /// Which part of the record changed?
        /// </summary>
        public RecordChangeType changeType
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            // Zero sets no flag, so a pooled event reports no change until it is filled again.
            changeType = 0;
        }
    }
}

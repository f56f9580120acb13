/*
 * Game event carrying a MusicManager music type; it defines no reset of Type.
 */
using System;

using Caravan.Audio;


namespace Caravan.Events.Audio
{
    public class MusicEvent : GameEvent
    {
        public MusicManager.MusicType Type
        {
            get;
            set;
        }
    }
}

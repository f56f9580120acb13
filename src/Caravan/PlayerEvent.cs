/*
 * Base for player events carrying an IPlayer set by the constructor or the property; pool return
 * runs the base reset first, then clears the player.
 */
namespace Caravan
{
    public class PlayerEvent : GameEvent
    {
        public PlayerEvent()
        {
        }

        public PlayerEvent(IPlayer player)
        {
            Player = player;
        }

        public IPlayer Player
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Player = null;
        }
    }
}

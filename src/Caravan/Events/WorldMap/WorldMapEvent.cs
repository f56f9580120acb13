/*
 * Base for world map events holding one map element, which is nulled on pool return before the
 * base reset.
 */
using Caravan.WorldMap;



namespace Caravan.Events.WorldMap
{
    public class WorldMapEvent : GameEvent
    {
        public IMapElementBaseRecord WorldMapElement
        {
            get;
            set;
        }
        
        public override void OnReturnedToPool()
        {
            WorldMapElement = null;

            base.OnReturnedToPool();
        }
    }
}

/*
 * Base for quest events holding the quest record; pool return runs the base reset first, then
 * clears the quest.
 */
using Caravan.QuestSystem;

namespace Caravan
{
    public class QuestEvent : GameEvent
    {
        public QuestEvent()
        {
        }

        public QuestRecord Quest
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Quest = null;
        }
    }
}

using Caravan.QuestSystem;



namespace Caravan
{
    /// <summary>
    /// Fired when subquest records gets enabled, disabled or updated.
    /// </summary>
    public class SubQuestChanged : QuestEvent
    {
        /// <summary>
        /// Changed subquest record.
        /// </summary>
        public SubQuestState SubQuestState
        {
            get;
            set;
        }
        
        /// <summary>
        /// Clears the subquest state before the base clears the quest, so nothing stale is kept.
        /// </summary>
        public override void OnReturnedToPool()
        {
            SubQuestState = null;
            
            base.OnReturnedToPool();
        }
    }
}

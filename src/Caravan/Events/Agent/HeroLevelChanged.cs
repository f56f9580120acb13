/*
 * Hero event holding a level-up result, cleared after the base has already cleared the agent
 * record.
 */
using Caravan.Agent;



namespace Caravan.Events.Agent
{
    public class HeroLevelChanged : HeroEvent
    {
        public LevelUpResult Result
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Result = null;
        }
    }
}

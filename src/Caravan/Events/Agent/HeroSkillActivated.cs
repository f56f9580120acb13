/*
 * Hero event naming an activated skill record and a Notify flag; pool return clears both before
 * the inherited agent record.
 */
using Caravan.Agent.Skills;




namespace Caravan.Events.Agent
{
    public class HeroSkillActivated : HeroEvent
    {
        public SkillRecord Skill
        {
            get;
            set;
        }

        public bool Notify
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            Notify = false;
            Skill = null;

            base.OnReturnedToPool();
        }
    }
}

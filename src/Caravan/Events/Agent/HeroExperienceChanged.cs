/*
 * Hero event carrying an experience amount and a level-up flag; pool return resets them to zero
 * and false.
 */
namespace Caravan.Events.Agent
{
    public class HeroExperienceChanged : HeroEvent
    {
        public int Points
        {
            get;
            set;
        }

        public bool CanLevelUp
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            CanLevelUp = false;
            Points = 0;

            base.OnReturnedToPool();
        }
    }
}

/*
 * Unlocks the configured achievement through the stats-and-achievements singleton each time its
 * state is entered.
 */
using Caravan.Steamworks;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Steamworks
{
    [AddComponentMenu("Steamworks/Unlock Achievement")]
    public class UnlockAchievement : SteamAction
    {
        [SerializeField]
        private AchievementType achievement;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            SteamStatsAndAchievements.Instance.UnlockAchievement(achievement);
        }
    }
}

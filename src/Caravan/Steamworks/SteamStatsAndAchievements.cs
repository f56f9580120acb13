using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using Steamworks;
using UnityEngine;

namespace Caravan.Steamworks
{
    /// <summary>
    /// The game's link to the Steam achievements. Quests and dialogs unlock the story achievements directly;
    /// the achievements about the player's caravan and its inventory are checked whenever they change.
    /// </summary>
    public class SteamStatsAndAchievements : AutoCreatedMonoBehaviourSingleton<SteamStatsAndAchievements>
    {
        [SerializeField]
        private int camelBreederDromedaries = 5;

        [SerializeField]
        private int horseLordHorses = 5;

        [SerializeField]
        private int noahsCaravanAnimalsPerType = 2;

        [SerializeField]
        private int threeWiseMenSages = 3;

        protected override void OnAwake()
        {
            base.OnAwake();

            // Steam only accepts achievements after the user's stats were requested
            if (SteamManager.Initialized)
            {
                SteamUserStats.RequestCurrentStats();
            }
        }

        /// <summary>
        /// Unlocks the achievement on Steam, if it isn't unlocked yet.
        /// </summary>
        public void UnlockAchievement(AchievementType achievement)
        {
            if (!SteamManager.Initialized)
            {
                return;
            }

            string name = achievement.ToString();
            bool achieved;

            if (SteamUserStats.GetAchievement(name, out achieved) && !achieved)
            {
                SteamUserStats.SetAchievement(name);
                SteamUserStats.StoreStats();
            }
        }

        /// <summary>
        /// Checks the achievements about the members of the player's caravan (heroes and animals).
        /// </summary>
        public void CheckCaravanAchievements()
        {
            if (!LocalPlayer.Instance.IsInitialized)
            {
                return;
            }

            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;

            int sages = 0;
            Dictionary<AnimalType, int> animals = new Dictionary<AnimalType, int>();

            IEnumerator<SubCaravanRecord> subCaravans = caravan.SubCaravans;
            while (subCaravans.MoveNext())
            {
                SubCaravanRecord subCaravan = subCaravans.Current;

                HeroRecord hero = subCaravan.GetHero();
                if (hero != null && hero.ProfessionType == HeroProfessionType.Sage)
                {
                    sages++;
                }

                subCaravan.ForEachAgent(agent =>
                {
                    AnimalBehaviour animal = agent.Settings.GetBehaviour<AnimalBehaviour>();
                    if (animal)
                    {
                        int count;
                        animals.TryGetValue(animal.Type, out count);
                        animals[animal.Type] = count + 1;
                    }
                });
            }

            if (sages >= threeWiseMenSages)
            {
                UnlockAchievement(AchievementType.ThreeWiseMen);
            }

            if (GetCount(animals, AnimalType.Dromedary) >= camelBreederDromedaries)
            {
                UnlockAchievement(AchievementType.CamelBreeder);
            }

            if (GetCount(animals, AnimalType.Horse) >= horseLordHorses)
            {
                UnlockAchievement(AchievementType.HorseLord);
            }

            bool allAnimalTypes = true;
            foreach (AnimalType type in Enum.GetValues(typeof(AnimalType)))
            {
                allAnimalTypes &= GetCount(animals, type) >= noahsCaravanAnimalsPerType;
            }

            if (allAnimalTypes)
            {
                UnlockAchievement(AchievementType.NoahsCaravan);
            }
        }

        /// <summary>
        /// Checks the achievements about the trading goods in the player's caravan inventory.
        /// </summary>
        public void CheckInventoryAchievements()
        {
            if (!LocalPlayer.Instance.IsInitialized)
            {
                return;
            }

            CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
            AbstractInventory inventory = caravan.Inventory;

            TradingGoodType carriedTypes = 0;
            foreach (ItemRecord itemRecord in inventory.GetFilteredItems(ItemType.TradingGood))
            {
                carriedTypes |= itemRecord.Item.GetExtension<TradingGood>().Type;
            }

            TradingGoodType allTypes = 0;
            foreach (TradingGoodType type in Enum.GetValues(typeof(TradingGoodType)))
            {
                allTypes |= type;
            }

            if (carriedTypes == allTypes)
            {
                UnlockAchievement(AchievementType.Diversity);
            }

            int maxSlots = caravan.GetMaxInventorySlots();
            if (maxSlots > 0 && inventory.GetItemCount(false) >= maxSlots)
            {
                UnlockAchievement(AchievementType.FilledToTheBrim);
            }
        }

        private static int GetCount(Dictionary<AnimalType, int> animals, AnimalType type)
        {
            int count;
            animals.TryGetValue(type, out count);
            return count;
        }
    }
}

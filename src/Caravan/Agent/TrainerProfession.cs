/*
 * Trainer profession component holding inspector settings for training, hiring heroes and offering
 * auxiliary items, exposed through read-only properties. GetTrainingCosts decides whether a
 * profession and rank can be trained here and, if so, takes the price from GameSettings. It
 * returns -1 to signal refusal. CreateRecord builds a TrainerProfessionRecord from the agent
 * record.
 */
using System;
using UnityEngine;
using elbeRo;
using Caravan.ItemSystem;

namespace Caravan.Agent {
    /// <summary>
    /// A script component holding the profession specific components and informations for heroes of such profession.  
    /// </summary>
    [AddComponentMenu("Class/Hero/Trainer")]
    public class TrainerProfession : HeroBehaviour {

        #region editor_settings

        [Header("Training")]

        [SerializeField]
        [EnumFlagMask]
        private HeroProfessionType trainableProfessions;

        /// <summary>
        /// The inspector limits this to 2 through 12. GetTrainingCosts accepts levels up to and
        /// including this value.
        /// </summary>
        [SerializeField] [Range(2,12)]
        private int maxTrainableRank;

        [Header ("Heroes")]

        [SerializeField]
        private HiringData[] hiringData;

        /// <summary>
        /// One hireable hero together with its cost range.
        /// </summary>
        [Serializable]
        public class HiringData {
            [SerializeField]
            [VerifyNotNull]
            public AgentSettings agent;
            [SerializeField]
            public elbeRo.MinMaxInt costs;
        }

        /// <summary>
        /// Range for how many heroes the hiring list holds.
        /// </summary>
        [SerializeField]
        private elbeRo.MinMaxInt numHeroesInList;
        [Tooltip("Enable this to level up heroes to match player's rank.")]
        [SerializeField]
        private bool levelUpHeroes;

        [Header ("Auxiliaries")]

        [SerializeField] [ReorderableList(foldable:true, removable:true)]
        private Item[] items;

        /// <summary>
        /// Defaults to between 0 and 10 items.
        /// </summary>
        [SerializeField] private elbeRo.MinMaxInt itemCount = new elbeRo.MinMaxInt(0, 10);
        
#endregion

#region properties
        public HiringData[] HireableHeroes {
            get { return hiringData; }
        }

        public elbeRo.MinMaxInt NumHeroesInList {
            get { return numHeroesInList; }
        }

        public bool LevelUpHeroes {
            get { return levelUpHeroes; }
        }

        public Item[] Items {
            get { return items; }            
        }

        public MinMaxInt ItemCount {
            get { return itemCount;}
        }

        public int MaxTrainableRank {
        	get { return maxTrainableRank; }
        }

        #endregion

        /// <summary>
        /// Example: with Merchant and Scout in the mask and a maximum rank of 5, a Scout at level 5
        /// gets the GameSettings cost for rank 5. A Scout at level 6, or a Sage at any level, gets
        /// -1.
        /// </summary>
        public int GetTrainingCosts(HeroProfessionType profession, int level) {
            // This is a bitwise test, so a profession value with several bits counts as trainable
            // if any one of them is in the mask.
            if ((trainableProfessions & profession) == 0) {
                return -1;
            }
            if (level > maxTrainableRank) {
                return -1;
            }
            return GameSettings.Instance.GetTrainingCostsForRank(level);
        }

#region abstract_impl

        public override HeroProfessionType ProfessionType {
            get { return HeroProfessionType.Trainer; }
        }

        public override AgentBehaviourRecord CreateRecord (AgentRecord agent)
        {
            return new TrainerProfessionRecord (agent);
        }

#endregion
    }

}

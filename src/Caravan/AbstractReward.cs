/*
 * Serializable reward data that is set in the Unity inspector: an inventory settings reference for
 * item rewards, plus credit and experience amounts that each default to 100, all exposed through
 * getter-only properties.
 */
using System;
using UnityEngine;
using Caravan.ItemSystem;


namespace Caravan
{
    [Serializable]
    public abstract class AbstractReward
    {
        #region MemberDeclarations

        [SerializeField]
        private InventorySettings items;

        [SerializeField]
        private int credits = 100;

        [SerializeField]
        private int xp = 100;

        #endregion


        #region Properties

        public int Credits {
            get {
                return credits;
            }
        }

        public InventorySettings Items {
            get {
                return items;
            }
        }

        public int Experience {
            get {
                return xp;
            }
        }

        #endregion
    }
}

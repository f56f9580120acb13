/*
 * Stores an ordered list of caravan settings, with the first entry treated as the root. OnEnable
 * creates the list if it is missing. The index lookup returns null outside the valid range instead
 * of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Database;

namespace Caravan
{
    public class CaravanAsset : IdAsset
    {
        [UnityEngine.HideInInspector, SerializeField]
        private List<CaravanSettings> caravans;

        public CaravanSettings Root
        {
            // An empty list gives a null root.
            get { return (NumCaravans > 0) ? caravans[0] : null; }
        }

        public int NumCaravans
        {
            get { return caravans.Count; }
        }

        protected virtual void OnEnable()
        {
            if (caravans == null)
            {
                caravans = new List<CaravanSettings>();
            }
        }

        public CaravanSettings GetCaravanSettingsAt(int index)
        {
            // Negative indexes or indexes at or past NumCaravans return null.
            return (index >= 0 && index < NumCaravans) ? caravans[index] : null;
        }
    }
}

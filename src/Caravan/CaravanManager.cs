/*
 * Keeps a singleton list of active caravan controllers and drives their Update and LateUpdate each
 * frame from Unity's callbacks. Static helpers build a controller from a record, optionally
 * creating a new record for a player first, and register it in the list. Destroying a caravan
 * tears the controller down, unregisters it and disposes it. For non-player caravans it also
 * removes the record from the local player's record. FindCaravans filters the registered records
 * with a caller-supplied predicate.
 */
using System.Collections.Generic;
using UnityEngine;
using Caravan.Agent;

namespace Caravan
{
    [AddComponentMenu("Caravan/Caravan Manager")]
    public class CaravanManager : AutoCreatedMonoBehaviourSingleton<CaravanManager>
    {
        List<CaravanController> caravans = new List<CaravanController>();

        private void Update()
        {
            UpdateCaravans();
        }

        private void LateUpdate()
        {
            LateUpdateCaravans();
        }
        
        public static CaravanController CreateCaravanForPlayer(IPlayer player, CaravanAsset asset = null, string name = null, AgentSettings avatar = null)
        {
            CaravanRecord newCaravanRecord = CaravanUtility.CreateCaravanRecord(player, asset, name, avatar);
            // If record creation returns null, CreateCaravanController also returns null.
            return CreateCaravanController(newCaravanRecord);
        }

        public static CaravanController CreateCaravanController(CaravanRecord caravanRecord)
        {
            if (caravanRecord != null)
            {
                CaravanController newCaravan = new CaravanController(caravanRecord);

                // The list receives whatever the record's Controller property returns at this
                // point, not the local newCaravan.
                CaravanManager.Instance.AddCaravan(caravanRecord);

                return newCaravan;
            }

            return null;
        }

        public static void DestroyAllCaravans()
        {
            CaravanManager instance = CaravanManager.Instance;
            // Each pass destroys the entry at index 0 and relies on that call removing it from the
            // list. The loop ends only when the list is empty.
            while(instance.caravans.Count > 0)
            {
                DestroyCaravan(instance.caravans[0].Record);
            }
        }

        public static void DestroyCaravan(CaravanRecord caravanRecord)
        {
            DestroyCaravan(caravanRecord.Controller);
        }

        public static void DestroyCaravan(CaravanController caravanController)
        {
            // Player caravans keep their entry in the local player's record. All other caravans
            // are removed from it.
            CaravanManager.Instance.RemoveCaravan(caravanController, !caravanController.IsPlayerCaravan);
        }

        void AddCaravan(CaravanRecord caravanRecord)
        {
            caravans.Add(caravanRecord.Controller);
        }

        /// <summary>
        /// Teardown runs in order: the player record first, then destroying the controller, then
        /// unregistering it. Dispose comes last, so the controller is still usable during teardown.
        /// </summary>
        void RemoveCaravan(CaravanController caravanContoller, bool removeAgentsFromWorldRecord)
        {
            if (removeAgentsFromWorldRecord)
            {
                LocalPlayer.Instance.Record.RemoveCaravan(caravanContoller.Record);
            }

            caravanContoller.DestroyCaravan(removeAgentsFromWorldRecord);

            caravans.Remove(caravanContoller);

            caravanContoller.Dispose();
        }

        void UpdateCaravans()
        {
            // The count is read once, so caravans added during this pass wait until the next
            // frame. Null entries are skipped.
            int shoeCount = caravans.Count;
            for (int iShoe = 0; iShoe < shoeCount; ++iShoe)
            {
                CaravanController shoe = caravans[iShoe];
                if (shoe != null)
                {
                    shoe.Update();
                }
            }
        }

        void LateUpdateCaravans()
        {
            int shoeCount = caravans.Count;
            for (int iShoe = 0; iShoe < shoeCount; ++iShoe)
            {
                CaravanController shoe = caravans[iShoe];
                if (shoe != null)
                {
                    shoe.LateUpdate();
                }
            }
        }

        /// <summary>
        /// Matches are appended, not cleared first, so the caller's list keeps its earlier
        /// contents. For example, two earlier entries plus one match give three.
        /// </summary>
        public static void FindCaravans(List<CaravanRecord> result, System.Predicate<CaravanRecord> predicate)
        {
            CaravanManager instance = Instance;
            int size = instance.caravans.Count;
            for(int i = 0; i < size; ++i)
            {
                if(predicate(instance.caravans[i].Record))
                {
                    result.Add(instance.caravans[i].Record);
                }
            }
        }
    }
}

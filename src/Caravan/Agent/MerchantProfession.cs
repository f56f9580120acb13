/*
 * Merchant profession component that exposes its inspector-set merchant settings through read-only
 * properties. It also turns its home marker into a record whenever the agent's record is built.
 * CreateRecord pairs the passed agent record with a marker record from
 * EncounterUtility.CreateOrLoadRecord, cast to MarkerRecord.
 */
using elbeRo;
using UnityEngine;
using System;
using Caravan.ItemSystem;
using Caravan.GameTime;
using Caravan.Encounter;

namespace Caravan.Agent {
    /// <summary>
    /// A script component holding the profession specific components and informations for heroes of such profession.  
    /// </summary>
    [AddComponentMenu ("Class/Hero/Merchant")]
    public class MerchantProfession : HeroBehaviour {

        #region editor_settings
        
        [SerializeField]
        private MerchantType type;
        
        [SerializeField] [ReorderableList(foldable:true, removable:true)]
        private Item[] items;
        
        /// <summary>
        /// These are ranges with defaults: item count 50 to 100 and credits 2000 to 5000. The code
        /// here only exposes them and draws no values from them.
        /// </summary>
        [SerializeField] private elbeRo.MinMaxInt itemCount = new elbeRo.MinMaxInt(50, 100);
        
        [SerializeField] private elbeRo.MinMaxInt credits =  new elbeRo.MinMaxInt(2000, 5000);

        [SerializeField] private MarkerSettings homeMarker;

        [SerializeField] private bool canBarter = true;

        #endregion

        #region properties

        public MerchantType Type {
            get { return type; }
        }        

        public Item[] Items {
            get { return items; }            
        }

        public MinMaxInt Credits {
            get { return credits; }
        }

        public MinMaxInt ItemCount {
            get { return itemCount;}
        }

        public MarkerSettings HomeMarker {
            get { return homeMarker; }
        }

        public bool CanBarter {
            get { return canBarter; }
        }
        #endregion
        #region abstract_impl

        public override HeroProfessionType ProfessionType {
            get { return HeroProfessionType.Merchant; }
        }

        /// <summary>
        /// The "as MarkerRecord" cast gives null instead of throwing when the loaded record is of
        /// another type, so MerchantProfessionRecord can receive a null marker.
        /// </summary>
        public override AgentBehaviourRecord CreateRecord (AgentRecord record)
        {
            return new MerchantProfessionRecord (record, EncounterUtility.CreateOrLoadRecord (homeMarker) as MarkerRecord);
        }
        #endregion
    }
}

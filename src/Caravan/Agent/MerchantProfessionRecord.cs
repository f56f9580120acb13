/*
 * Restocks a merchant agent's inventory and credits from its MerchantProfession settings, once in
 * the constructor and again on every game time cycle. The stock itself lives in the agent record's
 * inventory, which is reset before each refill.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using Caravan.Encounter;
using Caravan.ItemSystem;

namespace Caravan.Agent
{
	/// <summary>
	/// Serialized record.
	/// </summary>
  [Serializable]
	[DataContractAttribute]
  public class MerchantProfessionRecord : AgentBehaviourRecord
  {
    [SerializeField]
    [DataMember]
    private EncounterRef homeMarker = new EncounterRef();

    public MerchantProfessionRecord(AgentRecord record, MarkerRecord homeMarker)
      : base(record)
    {
      this.homeMarker = homeMarker;
      RefreshMerchant();
    }

    public MarkerRecord HomeMarker
    {
      get { return this.homeMarker.Record as MarkerRecord; }
      set { this.homeMarker = value;  }
    }
    
    public override void OnGameTimeCycle()
    {
      base.OnGameTimeCycle();
      RefreshMerchant();
    }
    
    public void RefreshMerchant()
    {
      AgentRecord rec = agentRecord.Record;
      if (rec)
      {
        AgentSettings settings = rec.Settings;
        if (settings)
        {
          MerchantProfession profession = settings.GetBehaviour<MerchantProfession>();
          // Restocking runs only for an agent that has a MerchantProfession behaviour, belongs to
          // no caravan and has an inventory; otherwise inventory and credits are left unchanged.
          if (profession && rec.CaravanRecord == null && rec.Inventory != null)
          {
            rec.Inventory.Reset(settings.Inventory);
            MarkerRecord marker = rec.CurrentEncounterRecord as MarkerRecord;
            Item[] itemTemplates = profession.Items;
            if (itemTemplates.Length > 0)
            {
              int num = profession.ItemCount.RandomRange(false);
              for (int i = 0; i < num; i++)
              {
                // Templates are drawn with repetition, so one item can appear several times; a
                // null template is logged and skipped, so fewer than num items may be added.
                Item itemTemplate = itemTemplates[UnityEngine.Random.Range(0, itemTemplates.Length)];
                if (itemTemplate)
                {
                  var itemRecord = itemTemplate.CreateItemRecord(rec, null, marker, null);
                  // The price is the selling price at the current marker, which is null when the
                  // agent is not at a MarkerRecord.
                  itemRecord.Price = itemRecord.GetSellingPrice(marker, 1);
                  rec.Inventory.AddItem(itemRecord, true, false);
                }
                else
                  Debug.LogError("There is an empty item in the template inventory of this merchant: " + settings);
              }
            }

            rec.Credits = profession.Credits.RandomRange(false);
          }
        }        
      }
    }

  }
}

/*
 * Keeps a trainer agent's list of hireable heroes with their hiring costs and, for agents outside
 * a caravan, restocks its inventory; both are rebuilt in the constructor and on every game time
 * cycle. Heroes are generated from the profession's entries, optionally levelled toward the local
 * player's avatar rank, and looked up later by reference.
 */
using System;
using UnityEngine;
using elbeRo.Attributes;
using System.Runtime.Serialization;
using Caravan.ItemSystem;
using Caravan.Encounter;
using System.Collections.Generic;

namespace Caravan.Agent
{
	/// <summary>
	/// Serialized record.
	/// </summary>
  [Serializable]
	[DataContractAttribute]
  public class TrainerProfessionRecord : AgentBehaviourRecord
  {
    /// <summary>
    /// Pairs a generated hero record with the cost rolled for hiring it.
    /// </summary>
    [Serializable]
		[DataContractAttribute]
    private class HireableHero
    {
      [DataMember]
      [SerializeField]
      public HeroRecord hero;

      [DataMember]
      [SerializeField]
      public int costs;
      
      public HireableHero()
      {}
    }

    [SerializeField]
    [DataMember]
    private List<HireableHero> generatedHeroes = new List<HireableHero>();

    public TrainerProfessionRecord(AgentRecord record)
      : base(record)
    {
      RefreshTrainer();
    }

    public override void OnGameTimeCycle()
    {
      base.OnGameTimeCycle();
      RefreshTrainer();
    }

    private void RefreshTrainer()
    {
      AgentRecord rec = agentRecord.Record;
      TrainerProfession profession = rec.Settings.GetBehaviour<TrainerProfession>();
      // Clearing on every refresh means records handed out earlier stop resolving in GetHeroCosts
      // and RemoveHireableHero.
      generatedHeroes.Clear();
      int numHeroes = profession.NumHeroesInList.RandomRange(true);
      for (int i = 0; i < numHeroes; i++)
      {
        // Entries are picked with repetition; a unique agent is only logged, leaving fewer than
        // numHeroes heroes.
        var professionHiringData = profession.HireableHeroes.RandomElement();
        var heroAgent = professionHiringData.agent;
        int heroCost = professionHiringData.costs.RandomRange(true);
        if (!heroAgent.Unique)
        {
          //generate a hero
          var generatedHero = heroAgent.CreateRecord(null) as HeroRecord;

          //train hero
          if (profession.LevelUpHeroes)
          {
            // Target rank is the avatar's rank capped by MaxTrainableRank: avatar rank 7, cap 5
            // and hero rank 2 give 3 level-ups; a hero at or above the target gets none.
            int dstLevel = Mathf.Min(LocalPlayer.Instance.Record.CaravanRecord.GetAvatar().Rank, profession.MaxTrainableRank);
            int numLevelUps = dstLevel - generatedHero.Rank;
            for (int j = 0; j < numLevelUps; j++)
            {
              if(generatedHero.LevelUp(false, true))
              {
                // The cost for the rank just reached is added only when positive; a failed LevelUp
                // adds nothing but still uses up one iteration.
                var trainingCost = profession.GetTrainingCosts(generatedHero.ProfessionType, generatedHero.Rank);
                if(trainingCost > 0)
                    heroCost += trainingCost;
              }
            }
          }

          generatedHeroes.Add(new HireableHero(){hero = generatedHero, costs = heroCost});
        }
        else
        {
          Debug.LogError("Trainer Profession: List must not contain unique hero!");
        }
      }

      // Only agents without a caravan get their inventory reset and refilled from the profession's
      // item templates, priced at the current marker.
      if (rec.CaravanRecord == null)
      {
        //freicaravan reset inventory
        rec.Inventory.Reset(rec.Settings.Inventory);
        MarkerRecord marker = rec.CurrentEncounterRecord as MarkerRecord;
        Item[] itemTemplates = profession.Items;
        if (itemTemplates.Length > 0)
        {
          int num = profession.ItemCount.RandomRange(false);
          for (int i = 0; i < num; i++)
          {
            Item itemTemplate = itemTemplates[UnityEngine.Random.Range(0, itemTemplates.Length)];
            if (itemTemplate)
            {
              var itemRecord = itemTemplate.CreateItemRecord(rec, null, marker, null);
              itemRecord.Price = itemRecord.GetSellingPrice(marker, 1);
              rec.Inventory.AddItem(itemRecord, true, false);
            }
            else
              Debug.LogError("There is an empty item in the template inventory of this merchant: " + rec.Settings);
          }
        }
      }
    }

    public void RemoveHireableHero(HeroRecord heroRecord)
    {
      var hiringData = GetHeroData(heroRecord);
      if (hiringData != null)
      {
        generatedHeroes.Remove(hiringData);
      }
      else
      {
        Debug.LogError("Hero could not be removed from guild master");
      }
    }

    private HireableHero GetHeroData(HeroRecord heroRecord)
    {
      for (int i = 0, iend = generatedHeroes.Count; i < iend; i++)
      {
        HireableHero heroData = generatedHeroes[i];
        if (ReferenceEquals(heroData.hero, heroRecord))
        {
          return heroData;
        }
      }
      return null;
    }

    public int GetHeroCosts(HeroRecord heroRecord)
    {
        var heroData = GetHeroData(heroRecord);
        if(heroData != null)
            return heroData.costs;

        // -1 means the hero is not in the current list, for instance after a refresh or a removal.
        return -1;
    }

    public int GetAgentCosts(ItemRecord itemRecord)
    {
        return Mathf.RoundToInt(itemRecord.Price);
    }
    
    public List<HeroRecord> GetHeroes()
    {
      var heroList = new List<HeroRecord>();
      for (int i = 0, iend = generatedHeroes.Count; i < iend; i++)
      {
        HireableHero heroData = generatedHeroes[i];
        if (heroData != null)
        {
          heroList.Add(heroData.hero);
        }
      }
      return heroList;
    }

    public List<ItemRecord> GetAgents()
    {
      // Agents for sale are the items in the trainer agent's own inventory, the stock filled by
      // RefreshTrainer.
      return agentRecord.Record.Inventory.Items;
    }
  }
}

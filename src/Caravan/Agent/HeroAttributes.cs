using System;
using UnityEngine;
using System.Runtime.Serialization;
using Caravan.ItemSystem;
using Caravan.Buffs;

namespace Caravan.Agent
{
  /// <summary>
  /// Attributes for a Hero. Attributes are Offense, Defense, Guile, Rank.
  /// </summary>
  [Serializable]
	[DataContract]
  public class HeroAttributes
  {
    /// <summary>
    /// Upper bound of the Range on rank below, so ranks run from 1 to 12.
    /// </summary>
    public const int MaxRank = 12;

    [DataMember]
    [SerializeField]
    public int experience = 0;

    [DataMember]
    [SerializeField]
    public HeroState state = HeroState.None;

    [DataMember]
    [SerializeField]
    [Header("Battle")]
    public IntStat offense = (IntStat)0;

    [DataMember]
    [SerializeField]
    public IntStat defense = (IntStat)0;

    [DataMember]
    [SerializeField]
    public IntStat guile = (IntStat)0;

    [DataMember]
    [SerializeField]
    [Header("Barter")]
    public IntStat aggressive = (IntStat)0;

    [DataMember]
    [SerializeField]
    public IntStat rational = (IntStat)0;

    [DataMember]
    [SerializeField]
    public IntStat emotional = (IntStat)0;

    /// <summary>
    /// Range only limits the Unity inspector. Code can still set a rank outside 1..MaxRank.
    /// </summary>
    [DataMember]
    [Range(1,MaxRank)]
    [SerializeField]
    public int rank = 1;

    /// <summary>
    /// Returns a copy with stats of their own (the template of a hero behaviour stays untouched).
    /// </summary>
    public HeroAttributes Clone() {
      // Only BaseValue is read from each stat. The clone's stats are built from those numbers
      // rather than taken over from this instance.
      return new HeroAttributes {
        experience = experience,
        state = state,
        offense = offense.BaseValue,
        defense = defense.BaseValue,
        guile = guile.BaseValue,
        aggressive = aggressive.BaseValue,
        rational = rational.BaseValue,
        emotional = emotional.BaseValue,
        rank = rank
      };
    }
    
  }
}

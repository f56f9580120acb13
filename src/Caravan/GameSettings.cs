/*
 * Holds the game's tunable settings in one asset. The asset is loaded from Resources on first use
 * and then read through static properties, each of which goes through Instance. Besides plain
 * values for exhaustion, water, speed, encounters, colors and combat XP, it keeps per-profession
 * stat increases and a progression table in which row i describes rank i + 1. OnEnable fills
 * missing arrays with defaults. The XP, skill and auxiliary-slot queries index or walk that table,
 * treating rank as 1-based.
 */
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.WorldMap;
using elbeRo;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Caravan
{
	public class GameSettings : ScriptableObject
	{
		private static GameSettings instance;

		[Serializable]
		public class StatsIncrease
		{
			[SerializeField]
			public int healthBase;

			[SerializeField]
			public MinMaxInt health;

			[SerializeField]
			[HeaderAttribute("Combat")]
			public int offensiveBase;

			[SerializeField]
			public MinMaxInt offensive;

			[SerializeField]
			public int defensiveBase;

			[SerializeField]
			public MinMaxInt defensive;

			[SerializeField]
			public int guileBase;

			[SerializeField]
			public MinMaxInt guile;

			[SerializeField]
			[HeaderAttribute("Barter")]
			public int aggressiveBase;

			[SerializeField]
			public MinMaxInt aggressive;

			[SerializeField]
			public int rationalBase;

			[SerializeField]
			public MinMaxInt rational;

			[SerializeField]
			public int emotionalBase;

			[SerializeField]
			public MinMaxInt emotional;
		}

		[Serializable]
		public class Progression
		{
			[SerializeField]
			public int xp;

			[SerializeField]
			public int auxiliaries;

			[SerializeField]
			public bool skill;
		}

		[SerializeField]
		[VerifyNotNull]
		private MarkerSettings startMarker;

		[SerializeField]
		[VerifyNotNull]
		private CaravanAsset initialCaravan;

		[SerializeField]
		[VerifyNotNull]
		private WorldMapController worldMap;

		[SerializeField]
		[FormerlySerializedAs("waterConsumptionMultiplier")]
		[Tooltip("Multiplier applied to the water consumption depending on the current amount of exhaustion.")]
		private AnimationCurve waterConsumptionExhaustionMultiplier;

		[Tooltip("Multiplier applied to the speed depending on the current amount of exhaustion.")]
		[FormerlySerializedAs("speedMultiplier")]
		[SerializeField]
		private AnimationCurve speedExhaustionMultiplier;

		[SerializeField]
		[Tooltip("Amount for exhaustion the caravan gets per day when wandering (in percent/100).")]
		[Clamp(0, float.MaxValue)]
		private float exhaustingPerDay = 2f;

		[SerializeField]
		[Clamp(0, float.MaxValue)]
		[Tooltip("Amount for exhaustion the caravan looses per day when resting (in percent/100).")]
		private float regenerationPerDay = 4f;

		[SerializeField]
		[Tooltip("Amount of HP drained when dehydrated.")]
		private AnimationCurve hpDrainPerDehydration;

		[Clamp(0, int.MaxValue)]
		[Tooltip("The initial amount of credits.")]
		[SerializeField]
		private int initialCredits;

		[SerializeField]
		[Range(0f, 1f)]
		private float exhaustedDisplayBound = 0.7f;

		[SerializeField]
		private bool disableWaterConsumption;

		[SerializeField]
		private bool disableExhaustion;

		[Tooltip("Wander speed range of the agents.")]
		[SerializeField]
		private MinMaxFloat wanderSpeed = new MinMaxFloat(2f, 4f);

		[SerializeField]
		[Range(0f, 1f)]
		private float waterDistributionByClickPercent = 0.2f;

		[SerializeField]
		private int defaultRestingTime = 2;

		[CaravanTimeOfDayOnly]
		[Tooltip("intial game time the game should start with")]
		[SerializeField]
		private CaravanTime intialGameTime = (CaravanTime)480f;

		/// <summary>
		/// Hidden from the inspector; when null, OnEnable fills it with a twelve-row default table.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private Progression[] progression;

		[SerializeField]
		private StatsIncrease caravanMasterStatsIncrease;

		[SerializeField]
		private StatsIncrease mercenaryStatsIncrease;

		[SerializeField]
		private StatsIncrease merchantStatsIncrease;

		[SerializeField]
		private StatsIncrease thiefStatsIncrease;

		[SerializeField]
		private StatsIncrease sageStatsIncrease;

		[SerializeField]
		private StatsIncrease scoutStatsIncrease;

		[HeaderAttribute("Enemy Stats Increase")]
		[SerializeField]
		private StatsIncrease ghoulStatsIncrease;

		[SerializeField]
		private StatsIncrease djinnStatsIncrease;

		[SerializeField]
		private StatsIncrease wildAnimalStatsIncrease;

		[SerializeField]
		private StatsIncrease banditStatsIncrease;

		[SerializeField]
		[VerifyNotNull]
		[VerifyNotEmpty]
		[VerifyContiguous]
		private AgentSettings[] avatars;

		[HideInInspector]
		[SerializeField]
		private int[] trainingCosts;

		[SerializeField]
		[VerifyContiguous]
		[VerifyNotEmpty]
		private float[] caravanSpeedMultiplier = new float[3]
		{
			0.5f,
			1f,
			1.5f
		};

		[VerifyNotEmpty]
		[SerializeField]
		[VerifyContiguous]
		private float[] caravanSpeedWaterConsumptionMultiplier = new float[3]
		{
			0.5f,
			1f,
			1.5f
		};

		[SerializeField]
		private float randomEncounterRadius = 0.2f;

		[SerializeField]
		private MinMaxInt randomEncounterInterval = new MinMaxInt(3, 6);

		[SerializeField]
		private MinMaxInt randomEncounterLifetime = new MinMaxInt(5, 6);

		[SerializeField]
		public Color positiveColor = Color.green;

		[SerializeField]
		public Color negativeColor = Color.red;

		[SerializeField]
		public Color regularColor = Color.white;

		[HeaderAttribute("Combat")]
		[SerializeField]
		private int combatXPBase = 100;

		[SerializeField]
		private int combatMinXP = 50;

		[SerializeField]
		private int combatXPRankMultiplier = 100;

		public static GameSettings Instance
		{
			get
			{
				// Unity's overloaded bool check treats a destroyed or unloaded asset as missing,
				// so it is reloaded instead of returned. If Resources holds no GameSettings asset,
				// the result stays null and the static properties below throw.
				if (!instance)
				{
					instance = Resources.Load<GameSettings>("GameSettings");
				}
				return instance;
			}
		}

		public static MarkerSettings StartMarker => Instance.startMarker;

		public static CaravanAsset InitialCaravan => Instance.initialCaravan;

		/// <summary>
		/// Null when the world map reference is unset or destroyed; otherwise, the graph the
		/// controller exposes.
		/// </summary>
		public static WorldMapGraph WorldMap => (!Instance.worldMap) ? null : Instance.worldMap.WorldMap;

		public static float ExhaustingPerDay => Instance.exhaustingPerDay;

		public static float RegenerationPerDay => Instance.regenerationPerDay;

		public static AnimationCurve WaterConsumptionExhaustionMultiplier => Instance.waterConsumptionExhaustionMultiplier;

		public static AnimationCurve SpeedExhaustionMultiplier => Instance.speedExhaustionMultiplier;

		public static float ExhaustedDisplayBound => Instance.exhaustedDisplayBound;

		public static AnimationCurve HpDrainPerDehydration => Instance.hpDrainPerDehydration;

		public static int InitialCredits => Instance.initialCredits;

		public static float WaterDistributionByClickPercent => Instance.waterDistributionByClickPercent;

		public static bool DisableExhaustion => false;

		public static bool DisableWaterConsumption => false;

		public static MinMaxFloat WanderSpeed => Instance.wanderSpeed;

		public static int DefaultRestingTime => Instance.defaultRestingTime;

		public static AgentSettings[] Avatars => Instance.avatars;

		public static CaravanTime InitialTime => Instance.intialGameTime;

		public static float[] CaravanSpeedMultiplier => Instance.caravanSpeedMultiplier;

		public static float[] CaravanSpeedWaterConsumptionMultiplier => Instance.caravanSpeedWaterConsumptionMultiplier;

		public static float RandomEncounterRadius => Instance.randomEncounterRadius;

		public static MinMaxInt RandomEncounterInterval => Instance.randomEncounterInterval;

		public static MinMaxInt RandomEncounterLifetime => Instance.randomEncounterLifetime;

		public static Color PositiveColor => Instance.positiveColor;

		public static Color NegativeColor => Instance.negativeColor;

		public static Color RegularColor => Instance.regularColor;

		public static int CombatXPBase => Instance.combatXPBase;

		public static int CombatMinXP => Instance.combatMinXP;

		public static int CombatXPRankMultiplier => Instance.combatXPRankMultiplier;

		private void OnEnable()
		{
			// Each null array gets a default so the queries below do not index null; arrays that
			// already exist, even empty ones, keep their serialized contents.
			if (avatars == null)
			{
				avatars = new AgentSettings[0];
			}
			if (progression == null)
			{
				// Row i is rank i + 1; for example, rank 3 needs 1000 XP and unlocks a skill.
				// Ranks 3, 6, 9 and 12 unlock skills, and each of the other eight adds one
				// auxiliary slot.
				progression = new Progression[12]
				{
					new Progression
					{
						auxiliaries = 1
					},
					new Progression
					{
						xp = 400,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 1000,
						skill = true
					},
					new Progression
					{
						xp = 1600,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 2500,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 3500,
						skill = true
					},
					new Progression
					{
						xp = 5000,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 6500,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 8000,
						skill = true
					},
					new Progression
					{
						xp = 10000,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 12000,
						auxiliaries = 1
					},
					new Progression
					{
						xp = 15000,
						skill = true
					}
				};
			}
			if (trainingCosts == null)
			{
				trainingCosts = new int[0];
			}
		}

		/// <summary>
		/// Enemy kinds share the profession enum here. Any value without a case returns null, so
		/// callers must handle a missing increase.
		/// </summary>
		public StatsIncrease GetStatsIncreaseByProfession(HeroProfessionType profession)
		{
			switch (profession)
			{
			case HeroProfessionType.CaravanMaster:
				return caravanMasterStatsIncrease;
			case HeroProfessionType.Mercenary:
				return mercenaryStatsIncrease;
			case HeroProfessionType.Merchant:
				return merchantStatsIncrease;
			case HeroProfessionType.Thief:
				return thiefStatsIncrease;
			case HeroProfessionType.Sage:
				return sageStatsIncrease;
			case HeroProfessionType.Scout:
				return scoutStatsIncrease;
			case HeroProfessionType.Ghoul:
				return ghoulStatsIncrease;
			case HeroProfessionType.Djinn:
				return djinnStatsIncrease;
			case HeroProfessionType.WildAnimal:
				return wildAnimalStatsIncrease;
			case HeroProfessionType.Bandit:
				return banditStatsIncrease;
			default:
				return null;
			}
		}

		public int GetTrainingCostsForRank(int rank)
		{
			// Rank 2 reads trainingCosts[0] and rank 3 reads [1]; rank 1, lower ranks and ranks
			// past the array's end return -1.
			int index = rank - 2;
			if (index >= 0 && index < trainingCosts.Length)
			{
				return trainingCosts[index];
			}
			return -1;
		}

		public static int GetNeededXP(int currentLevel)
		{
			// Clamped only at the top: with the default table, level 3 gives 1600 and level 20
			// gives the last row's 15000. A negative level or an empty table throws
			// IndexOutOfRangeException.
			return Instance.progression[Mathf.Min(currentLevel, Instance.progression.Length - 1)].xp;
		}

		public static int GetMaxXP()
		{
			if (Instance.progression.Length > 0)
			{
				return Instance.progression[Instance.progression.Length - 1].xp;
			}
			return 0;
		}

		public static int GetMinXP(int rank)
		{
			if (Instance.progression.Length > 0)
			{
				// Start of a rank's XP span: rank 3 reads row 2 (1000), and rank 0 or below reads
				// row 0. Only the low end is clamped, so a rank above the table length throws.
				return Instance.progression[Mathf.Max(rank - 1, 0)].xp;
			}
			return 0;
		}

		public static int GetMaxXP(int rank)
		{
			if (Instance.progression.Length > 0)
			{
				// End of a rank's XP span, taken from the next row: rank 3 reads row 3 (1600), so
				// with GetMinXP rank 3 spans 1000 to 1600. Ranks at or past the last row return
				// its XP, and a negative rank throws.
				return Instance.progression[Mathf.Min(rank, Instance.progression.Length - 1)].xp;
			}
			return 0;
		}

		public static int GetUnlockedSkillCount(int rank)
		{
			int count = 0;
			int length = Instance.progression.Length;
			// Counts skill rows among ranks 1 to rank: default rank 6 sees rows 2 and 5, giving 2;
			// rank 0 or less gives 0.
			for (int i = 0; i < length && i < rank; i++)
			{
				Progression progression = Instance.progression[i];
				if (progression.skill)
				{
					count++;
				}
			}
			return count;
		}

		public static int GetSkillUnlockRank(int index)
		{
			int count = 0;
			int length = Instance.progression.Length;
			for (int i = 0; i < length; i++)
			{
				Progression progression = Instance.progression[i];
				if (progression.skill)
				{
					count++;
				}
				// The check runs after every row, but count only grows on skill rows, so the first
				// match is the row holding skill number index + 1, and i + 1 makes it a rank. With
				// the defaults, index 0 gives 3, index 3 gives 12 and index 4 returns -1.
				if (count == index + 1)
				{
					return i + 1;
				}
			}
			return -1;
		}

		public static int GetAuxSlotUnlockRank(int index)
		{
			int count = 0;
			int length = Instance.progression.Length;
			for (int i = 0; i < length; i++)
			{
				Progression progression = Instance.progression[i];
				count += progression.auxiliaries;
				// An exact match against the running total: default index 2 reaches a total of 3
				// at row 3, giving rank 4. A row adding two or more slots can step past index + 1,
				// and that index then returns -1.
				if (count == index + 1)
				{
					return i + 1;
				}
			}
			return -1;
		}

		public static int GetUnlockedAuxSlotCount(int rank)
		{
			int count = 0;
			int length = Instance.progression.Length;
			// Sums the slot grants of ranks 1 to rank: default rank 4 gives 1 + 1 + 0 + 1 = 3.
			for (int i = 0; i < length && i < rank; i++)
			{
				count += Instance.progression[i].auxiliaries;
			}
			return count;
		}

		public static bool UnlocksSkill(int rank)
		{
			// Reads this rank's own row with no bounds check, so rank must run from 1 to the table
			// length; default rank 3 returns true.
			return Instance.progression[rank - 1].skill;
		}

		public static int NumUnlockedAuxiliarySlots(int rank)
		{
			// Slots added at this rank alone, not the running total from GetUnlockedAuxSlotCount;
			// rank has the same 1-based range with no bounds check.
			return Instance.progression[rank - 1].auxiliaries;
		}
	}
}

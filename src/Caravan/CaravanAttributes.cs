/*
 * Holds a caravan's tunable stats as FloatStat fields that both Unity and data-contract
 * serialization save. Each defaults to 1 except additional speed, which defaults to 0, and
 * defaults are restored after loading when a value is absent.
 */
using UnityEngine;
using Caravan.Buffs;
using System.Runtime.Serialization;

namespace Caravan
{
				[System.Serializable , DataContract ]
				public class CaravanAttributes
				{
								[SerializeField, DataMember]
								public FloatStat inventorySize = 1F;
								[SerializeField, DataMember]
								public FloatStat sightRadius = 1F;
								[SerializeField, DataMember]
								public FloatStat randomIndicatorInterval = 1F;
								// v2
								[SerializeField, DataMember, OptionalField(VersionAdded = 2)]
								public FloatStat fightEncounterProbability = 1F;
								[SerializeField, DataMember, OptionalField(VersionAdded = 2)]
								public FloatStat treasureEncounterProbability = 1F;
								// v3
								[SerializeField, DataMember, OptionalField(VersionAdded = 3)]
								public FloatStat additionalSpeed = 0F;

								/// <summary>
								/// Data-contract deserialization skips field initializers, so
								/// members missing from older saved data come back null. This hook
								/// reapplies the same defaults as the declarations, checking only
								/// the three fields marked as optional.
								/// </summary>
								[OnDeserialized ]
								void OnDeserialized(StreamingContext streamingContext) {
												if (fightEncounterProbability == null) {
																fightEncounterProbability = 1F;
												}
												if (treasureEncounterProbability == null) {
																treasureEncounterProbability = 1F;
												}
												if (additionalSpeed == null) {
																additionalSpeed = 0F;
												}
								}
				}

}

/*
 * Database of EncounterSettings assets; it adds nothing to the generic AbstractDatabase.
 */
using elbeRo.Database;
using UnityEngine;

namespace Caravan.Encounter
{
	public class EncounterDatabase : AbstractDatabase<EncounterSettings>
	{

	}
}

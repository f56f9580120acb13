/*
 * Eight random encounter categories, each its own bit from 1 to 128, so values can combine.
 */
using System;

namespace Caravan.Encounter
{
    [Flags]
	public enum RandomEncounterType
	{
		NaturalPhenomenon = 1 << 0,
        MagicalEvent = 1 << 1,
        SpecialPlace = 1 << 2, 
        Treasure = 1 << 3, 
        TravellingPersons = 1 << 4, 
        Fight = 1 << 5, 
        Accident = 1 << 6, 
        CaravanEvent = 1 << 7, 
	}
}

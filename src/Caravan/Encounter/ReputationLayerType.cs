/*
 * Reputation layers numbered upward from zero, starting outside the gates.
 */
namespace Caravan.Encounter
{
	public enum ReputationLayerType
	{
	    OutsideGates = 0,
	    CommonerDistrict,
	    NobleDistrict,
	    TempleDistrict,
	    PalaceDistrict
	}

}

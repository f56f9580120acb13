/*
 * Kinds of map marker, numbered from zero in declaration order.
 */
namespace Caravan.Encounter
{
	public enum MarkerType
	{
		BigCity,
		City,
		Village,
		Caravansary,
		TentCity,
		Oasis,
		Cave,
		Ruin,
	}
}

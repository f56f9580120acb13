/*
 * Typed database of BuffSettings assets that adds nothing to AbstractDatabase.
 */
namespace Caravan.Buffs
{
	using elbeRo;
	using elbeRo.UI;

	public class BuffDatabase : elbeRo.Database.AbstractDatabase<BuffSettings>
	{
	}
}

using elbeRo.Database;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// All item assets, so that item records find their item by id after a load.
	/// </summary>
	public class ItemDatabase : AbstractDatabase<Item>
	{
	}
}

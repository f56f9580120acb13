/// <summary>
/// A container of <see cref="IItem"/>s with a count per item (see <see cref="ItemArray"/>).
/// </summary>
public interface IItemArray
{
	IItem GetItem(int id);

	bool Contains(int id);

	bool Contains(IItem item);

	bool AddItem(IItem item, int count = 1);

	bool RemoveItem(IItem item, int count = 1);

	void Clear();

	int Count(IItem item);

	int Count(int id);
}

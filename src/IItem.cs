/// <summary>
/// An item kept in an <see cref="ItemArray"/> or <see cref="ItemManager{ItemType}"/>.
/// </summary>
public interface IItem
{
	/// <summary>
	/// The item's id; items with the same id count as one kind.
	/// </summary>
	int Id { get; }

	/// <summary>
	/// Whether several of the item add up to one count.
	/// </summary>
	bool Stackable { get; }
}

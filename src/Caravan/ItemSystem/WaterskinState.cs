using System;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// Represents the different states a waterskin can have.
	/// </summary>
	[Flags]
	public enum WaterskinState : short
	{
		/// <summary>
		/// Represents an "empty" waterskin.
		/// </summary>
		Empty = 1 << 0,
		/// <summary>
		/// Represents a "filled" waterskin.
		/// </summary>
		Filled = 1 << 1,
		/// <summary>
		/// Represents a "full" waterskin.
		/// </summary>
		Full = 1 << 2,
		/// <summary>
		/// Use this value when you need to specify 
		/// all states. This can be used for filters
		/// or when indexing collections. In that case must you keep in mind,
		/// that this flag will also be part of that indexation.
		/// </summary>
		All = Empty | Filled | Full
	}
}

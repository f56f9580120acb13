using System;

namespace Caravan
{
	/// <summary>
	/// What can go wrong when heroes, agents or sub caravans are added to or removed from a caravan, or when it is moved.
	/// </summary>
	[Flags]
	public enum CaravanError
	{
		None = 0,
		MaxNumberOfSubCaravansReached = 1 << 0,
		HeroIsAlreadyPartInsideYourCaravan = 1 << 1,
		SubCaravanAlreadyInCaravan = 1 << 2,
		SubCaravanIsNotPartOfTheCaravan = 1 << 3,
		CaravanOverloaded = 1 << 4,
		IsInDuel = 1 << 5,
		HeroCannotBeRemoved = 1 << 6,
		AgentIsNotInSubCaravan = 1 << 7,
		MaxNumberOfAgentsReached = 1 << 8,
		AgentIsAlreadyInSubCaravan = 1 << 9,
		HeroIsQuestMember = 1 << 10
	}
}

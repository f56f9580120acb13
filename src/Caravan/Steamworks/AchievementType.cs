/*
 * Achievement identifiers numbered by declaration order, so inserting or reordering members shifts
 * every later numeric value.
 */
namespace Caravan.Steamworks
{
    public enum AchievementType
    {
        HumbleBeginnings,
        HeroOfSaba,
        FriendsInHighPlaces,

        CitiesOfStone,
        ColoniesOfRome,
        ReturningHome,

        CamelBreeder,
        HorseLord,

        SpiceGirls,

        NoahsCaravan,
        ThreeWiseMen,

        Diversity,
        FilledToTheBrim,
        Specialist
    }
}

using Caravan.Agent;

namespace Caravan.UI
{
    /// <summary>
    /// A UI element that shows a hero; the duel screens hand it the hero to show.
    /// </summary>
    public interface IHeroView
    {
        HeroRecord CurrentHero { get; set; }
    }
}

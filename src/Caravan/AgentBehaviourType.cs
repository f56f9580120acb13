using System;

namespace Caravan
{
    /// <summary>
    /// The kind of an agent by its class behaviour; used as a filter over the members of a caravan.
    /// </summary>
    [Flags]
    public enum AgentBehaviourType
    {
        Hero = 1 << 0,
        Auxiliary = 1 << 1,
        Animal = 1 << 2,
        All = Hero | Auxiliary | Animal
    }
}

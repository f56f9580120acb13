using System;

namespace Caravan.Agent
{
    /// <summary>
    /// Which agents <see cref="SteeringAgent.GetAgentAhead"/> skips.
    /// </summary>
    [Flags]
    public enum AgentAheadIgnoreFlag
    {
        None = 0,
        IgnoreOwnSubCaravan = 1 << 0,
        IgnoreOtherSubCaravans = 1 << 1
    }
}

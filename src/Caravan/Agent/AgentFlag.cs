using System;

namespace Caravan.Agent
{
    /// <summary>
    /// What a spawned agent does by itself each frame: fall onto the track and steer along it.
    /// </summary>
    [Flags]
    public enum AgentFlag
    {
        Gravity = 1 << 0,
        Steering = 1 << 1
    }
}

using System;

namespace Caravan.Agent
{
    /// <summary>
    /// The kinds of Spine skin of an agent model; artifacts name the kinds their skins fit.
    /// </summary>
    [Flags]
    public enum SpineSkinType
    {
    }
}

using Caravan.Agent;

namespace Caravan.UI
{
    /// <summary>
    /// A UI element that shows an agent; the duel screens hand it the agent to show.
    /// </summary>
    public interface IAgentView
    {
        AgentRecord CurrentAgent { get; set; }
    }
}

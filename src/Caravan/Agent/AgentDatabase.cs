/*
 * Database of agent settings whose behaviour comes entirely from the generic base.
 */
using elbeRo.Database;


namespace Caravan.Agent
{
    public class AgentDatabase : AbstractDatabase<AgentSettings>
    {
    }
}

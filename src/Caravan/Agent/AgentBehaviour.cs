/*
 * Base asset for agent behaviours, kept hidden from the hierarchy, that holds its owning settings
 * and the spawned agent, with empty virtual hooks for subclasses to override.
 */
namespace Caravan.Agent {
  using elbeRo.Serialization;
  using UnityEngine;

  [AddComponentMenu("")]
  public class AgentBehaviour : ScriptableObject {
    [HideInInspector]
    [SerializeField]
    private AgentSettings agentSettings = null;
    [SerializeField]
    [HideInInspector]
    private AbstractAgent agent = null;

    public AgentSettings AgentSettings {
      get {
        return agentSettings;
      }
    }

    public virtual AbstractAgent Agent {
      get {
        return agent;
      }
      set {
        agent = value;
      }
    }

    protected virtual void OnEnable() {
      hideFlags = HideFlags.HideInHierarchy;
    }

    public virtual void Start() { }

    public virtual void Update() { }

    /// <summary>
    /// Returning null means AgentSettings.CreateRecord attaches no behaviour record for this
    /// behaviour.
    /// </summary>
    public virtual AgentBehaviourRecord CreateRecord(AgentRecord agent) { return null; }

    public virtual void TryInteraction() { }
  }
}

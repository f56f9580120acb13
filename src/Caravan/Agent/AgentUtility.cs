/*
 * Bridges agent assets, saved records and scene objects. CreateOrLoadAgentRecord turns an
 * AgentSettings asset into an AgentRecord, reusing the world's record for unique assets and
 * registering new ones with the local player. SpawnAgent then places that record's model in the
 * scene, or reuses its live object, and links the record to the agent. SelectTarget resolves which
 * record a dialog or quest graph should act on.
 */
using Caravan.Encounter;
using Caravan.Graphics;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Graphs;
using elbeRo.Serialization;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Agent {
  public static class AgentUtility {
    /// <summary>
    /// Unique assets are first looked up by asset id in the local player's world record, and a hit
    /// is returned as is, ignoring the other arguments. Otherwise a fresh record is built. It is
    /// added to the player record only when a local player with a record exists.
    /// </summary>
    public static AgentRecord CreateOrLoadAgentRecord(AgentSettings agentSettings, string nameOverride = null, CaravanRecord caravanRecord = null, string subCaravanRecordGUID = null) {
      AgentRecord agentRecord = null;

      // get existing agent record if asset is unique
      if (agentSettings.Unique && LocalPlayer.Instance != null && LocalPlayer.Instance.Record != null && LocalPlayer.Instance.Record.WorldRecord.Agents.TryGetByAgentId(agentSettings.Id, out agentRecord)) {
        return agentRecord;
      }

      // create if not unique or not existing
      agentRecord = agentSettings.CreateRecord(nameOverride, caravanRecord, subCaravanRecordGUID);

      // add to global player record
      if (agentRecord && LocalPlayer.Instance != null && LocalPlayer.Instance.Record != null) {
        LocalPlayer.Instance.Record.AddAgent(agentRecord);
      }

      return agentRecord;
    }

    /// <summary>
    /// Returns the agent component of the placed model, or logs an error and returns null when the
    /// record lacks settings or the settings lack a model. A record that already has a live agent
    /// keeps its GameObject, which is moved rather than instantiated again.
    /// </summary>
    public static AbstractAgent SpawnAgent(AgentRecord agentRecord, Transform parent = null, Spawnpoint.FlipMode flip = Spawnpoint.FlipMode.None, Vector3? worldPosition = null, Quaternion? worldRotation = null, float? scale = null, bool onTrack = true, AgentFlag flag = AgentFlag.Gravity | AgentFlag.Steering) {
      AgentSettings agentSettings = agentRecord.Settings;
      if (agentSettings) {
        if (agentSettings.Model) {
          worldPosition = worldPosition.HasValue ? worldPosition : Vector3.zero;
          worldRotation = worldRotation.HasValue ? worldRotation : Quaternion.identity;
          scale = scale.HasValue ? scale : 1.0f;

          GameObject c = null;

          // if the agent is new, instantiate model, if not we recycle the last agent model
          if (!agentRecord.Agent) {
            c = (GameObject)GameObject.Instantiate(agentSettings.Model, worldPosition.Value, worldRotation.Value);
          } else {
            c = agentRecord.Agent.gameObject;
          }

          // if placed on track, align position to track
          if (onTrack) {
            // Casts straight down from the requested point against the Track layer with no length
            // limit. On a hit, the position snaps to the hit point, which becomes a Vector3 with z
            // set to 0. Without a hit, the requested position stays.
            var hit = Physics2D.Raycast(worldPosition.Value, -Vector2.up, Mathf.Infinity, LayerMask.GetMask("Track"));
            if (hit.collider) {
              worldPosition = hit.point;
            }
          }

          c.transform.position = worldPosition.Value;
          c.transform.rotation = worldRotation.Value;
          c.transform.parent = parent;

          Vector3 scaleTemp = c.transform.localScale;
          // The flip flags set the sign, the prefab keeps the magnitude, then the scale factor
          // applies: a localScale x of -2 with FlipMode.X and scale 0.5 becomes -1; without the
          // flag it becomes 1.
          scaleTemp.x = (flip & Spawnpoint.FlipMode.X) == Spawnpoint.FlipMode.X ? -Mathf.Abs(scaleTemp.x) : Mathf.Abs(scaleTemp.x);
          scaleTemp.y = (flip & Spawnpoint.FlipMode.Y) == Spawnpoint.FlipMode.Y ? -Mathf.Abs(scaleTemp.y) : Mathf.Abs(scaleTemp.y);
          c.transform.localScale = scaleTemp * scale.Value;

          AbstractAgent agent = c.GetComponent<AbstractAgent>();
          var steeringAgent = c.GetComponent<SteeringAgent>();
          if (steeringAgent) {
            steeringAgent.Flag = flag;
          }

          // Includes inactive children, so renderers that are enabled later also get a sorting
          // order and any parallax group settings.
          Renderer[] renderer = c.GetComponentsInChildren<Renderer>(includeInactive: true);
          renderer.UpdateSortingOrderByPosition();

          ParallaxLayerGroup group = c.GetComponentInParents<ParallaxLayerGroup>();
          if (group != null) {
            group.ApplyGroupSettings(renderer);
          }

          c.name = agentRecord.AgentName;

          // connect spawned agent with agent record
          agentRecord.Agent = agent;

          // connect nested sub agents
          SubCaravanRecord subCaravan = agentRecord.GetSubCaravan();
          // For a record inside a sub-caravan, the equipped artifact is passed to the record, and
          // the agent is told about the sub-caravan.
          if (subCaravan != null) {
            Artifact artifact = subCaravan.GetEquippedArtifact();
            if (artifact != null) {
              agentRecord.OnEquippedArtifact(artifact);
            }

            agent.HandleAddedToSubCaravan(subCaravan);
          }

          return agent;
        } else {
          Debug.LogError("The agent settings has no model.", agentSettings);
        }
      } else {
        Debug.LogError("The agent record has no settings asset.");
      }

      return null;
    }

    /// <summary>
    /// Starts from the default asset's record through CreateOrLoadAgentRecord, so that step runs
    /// even when a case below replaces the result. The dialog and quest targets replace it only
    /// when the statemachine is a SerializedGraph whose controller has the matching type.
    /// </summary>
    public static AgentRecord SelectTarget(AgentTarget target, IStatemachine statemachine, UnityEngine.Object @default) {
      AgentRecord record = @default ? CreateOrLoadAgentRecord(@default as AgentSettings) : null;
      switch (target) {
        case AgentTarget.DialogListener:
          var graphListenerStatemachine = statemachine as SerializedGraph;
          if (graphListenerStatemachine != null) {
            var controller = graphListenerStatemachine.Controller as DialogSystem.DialogController;
            if (controller != null) {
              record = controller.Listener;
            }
          }
          break;
        case AgentTarget.DialogSpeaker:
          var graphSpeakerStatemachine = statemachine as SerializedGraph;
          if (graphSpeakerStatemachine != null) {
            var controller = graphSpeakerStatemachine.Controller as DialogSystem.DialogController;
            if (controller != null) {
              record = controller.Speaker;
            }
          }
          break;
        case AgentTarget.QuestGiver:
          var graphQuestStatemachine = statemachine as SerializedGraph;
          if (graphQuestStatemachine != null) {
            var quest = graphQuestStatemachine.Controller as QuestAsset;
            if (quest != null) {
              record = QuestUtility.CreateOrLoadRecord(quest).QuestGiver;
            }
          }
          break;
      }

      return record;
    }
  }
}

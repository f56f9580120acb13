/*
 * Drives a caravan hero agent and shows a pooled tent while the hero rests. The tent design is
 * picked once on wake. A state change to Resting pops the tent up with a tween, and an encounter
 * or the end of preparing to wander shrinks it away before it goes back to the pool. Translate and
 * Warp carry the tent along with the hero. Disable and destroy return the tent to the pool at
 * once. Clicks and hover or tooltip events are routed to the hero info window and to this record's
 * HUD medal.
 */
namespace Caravan.Agent
{
    using System;
    using System.Collections.Generic;
    using Graphics;
    using elbeRo;
    using elbeRo.Serialization;
    using Rendering;
    using UI;
    using UI.Dialogs;
    using UnityEngine;

    /// <summary>
    /// Hero agent behaviour.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Caravan/Agents/Hero")]
    public class HeroAgent : SteeringAgent
    {
        [SerializeField]
        [VerifyContiguous]
        [VerifyNotEmpty]
        private GameObject[] tentPrefabs;

        private List<SteeringAgent> subCaravanAgents = new List<SteeringAgent>();
        private SubCaravanRecord cachedSubCaravanRecord;

        private GameObject tentInstance;
        /// <summary>
        /// -1 means no tent will be shown.
        /// </summary>
        private int tentIndex = -1;

        public override AgentRecord Record
        {
            get { return base.Record; }
            set
            {
                base.Record = value;
                cachedSubCaravanRecord = null;

                if (Record != null)
                {
                    cachedSubCaravanRecord = Record.GetSubCaravan();
                }
            }
        }

        public HeroRecord HeroRecord
        {
            get { return Record as HeroRecord; }
        }

        protected override void Awake()
        {
            base.Awake();
            // Random.Range with integer arguments excludes the upper bound, so three prefabs give
            // an index of 0, 1 or 2, and every rest shows the same design.
            tentIndex = tentPrefabs.Length > 0 ? UnityEngine.Random.Range(0, tentPrefabs.Length) : -1;
        }

        protected override void OnDestroy()
        {
            // Running tweens are killed before the tent goes back to the pool, so a pop-up or
            // shrink tween does not keep scaling an object that is pooled or reused.
            if (!IsApplicationShuttingDown && tentInstance)
            {
                Go.killAllTweensWithTarget(tentInstance.transform);
                GameObjectPool.ReturnToPool(tentInstance);
                tentInstance = null;
            }

            base.OnDestroy();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (tentInstance)
            {
                Go.killAllTweensWithTarget(tentInstance.transform);
                GameObjectPool.ReturnToPool(tentInstance);
                tentInstance = null;
            }
        }

        private void FollowPreviousSubCaravan()
        {
            SubCaravanRecord subCaravanRecord = Record.GetSubCaravan();
            // The sub-caravan is used without a null check, so a record must be assigned and
            // belong to a sub-caravan.
            SubCaravanRecord subCaravanRecord2 = subCaravanRecord.GetPreviousSubCaravan();

            if (subCaravanRecord2 != null)
            {
                subCaravanAgents.Clear();
                subCaravanRecord2.GetAllAgents(ref subCaravanAgents);

                if (subCaravanAgents.Count > 0)
                {
                    // Sort the subcaravan agents by x position
                    subCaravanAgents.Sort((a, b) => a.cachedTransform.position.x.CompareTo(b.cachedTransform.position.x));

                    // After the ascending sort, index 0 is the agent with the smallest x in the
                    // previous sub-caravan.
                    SteeringAgent agentAhead = subCaravanAgents[0];
                    // Heroes keep three times their own radius plus the target's radius, e.g.
                    // radii 1 and 0.5 give 3.5, which leaves a wider gap between sub-caravans.
                    ApplySteering(FollowAgent(agentAhead, Radius * 3f + agentAhead.Radius));
                }
            }
        }

        private bool FollowSubCaravanAhead()
        {
            if (Record != null)
            {
                if (CaravanController != null)
                {
                    // Casting -1 sets every flag bit, so an agent of any type qualifies, while
                    // agents of the hero's own sub-caravan are skipped.
                    SteeringAgent agentAhead = GetAgentAhead(int.MaxValue, (AgentBehaviourType)(-1), AgentAheadIgnoreFlag.IgnoreOwnSubCaravan);
                    if (agentAhead)
                    {
                        ApplySteering(FollowAgent(agentAhead, Radius * 3f + agentAhead.Radius));
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void SetSteeringState(SteeringState state)
        {
            // The base state change runs first, and only then is the tent shown or hidden for the
            // new state.
            base.SetSteeringState(state);

            switch (state)
            {
                case SteeringState.Resting:
                    ShowTent();
                    break;

                case SteeringState.InEncounter:
                case SteeringState.FinishedPrepareToWander:
                    HideTent();
                    break;
            }
        }

        private void ShowTent()
        {
            // A negative index means there are no prefabs, so no tent is spawned.
            if (tentIndex >= 0)
            {
                GameObject tentPrefab = tentPrefabs[tentIndex];
                tentInstance = GameObjectPool.Instantiate(tentPrefab, position: cachedTransform.position);
 
                Renderer[] renderers = tentInstance.GetComponentsInChildren<Renderer>(true);
                // Sorting order is set from the tent's position, and then the parent parallax
                // group's settings are applied to the same renderers.
                renderers.UpdateSortingOrderByPosition();

                ParallaxLayerGroup group = tentInstance.GetComponentInParents<ParallaxLayerGroup>();
                if (group != null)
                {
                    group.ApplyGroupSettings(renderers);
                }

                Tent t = tentInstance.GetComponent<Tent>();

                // Make sure we have the correct scale
                Tent tentPrefabComponent = tentPrefab.GetComponent<Tent>();
                ((t && t.Root)
                    ? t.Root.transform
                    : tentInstance.transform).localScale = ((tentPrefabComponent && tentPrefabComponent.Root)
                    ? tentPrefabComponent.Root.transform
                    : tentPrefab.transform).localScale;

                // Tween into popping up
                Go.from((t && t.Root) ? t.Root.transform : tentInstance.transform, 1f, new GoTweenConfig()
                    .scale(0.01f).setEaseType(GoEaseType.BounceOut));
            }
        }

        private void HideTent()
        {
            if (tentInstance)
            {
                GameObject instance = tentInstance;
                // The field is cleared before the shrink starts, so a new rest can spawn another
                // tent while this one is still shrinking; the callback holds the local reference
                // and returns that object to the pool.
                tentInstance = null;

                Tent t = instance.GetComponent<Tent>();
                Go.to((t && t.Root) ? t.Root.transform : instance.transform, 1f, new GoTweenConfig()
                    .scale(0.01f).setEaseType(GoEaseType.BackIn).onComplete((tween) =>
                    {
                        GameObjectPool.ReturnToPool(instance);
                    }));
            }
        }

        public override void Translate(Vector3 translation)
        {
            base.Translate(translation);

            if (tentInstance)
            {
                // The tent moves by the same amount as the hero, so it keeps its place relative to
                // the hero.
                tentInstance.transform.Translate(translation);
            }
        }

        public override void Warp(Vector2 worldPosition)
        {
            base.Warp(worldPosition);

            if (tentInstance)
            {
                // The Vector2 becomes a Vector3 with z set to 0.
                tentInstance.transform.position = worldPosition;
            }
        }

        protected override void OnClick()
        {
            base.OnClick();
            // Only the local player's caravan opens the hero window; the hero's outline is then
            // removed.
            if (Record.CaravanRecord && Record.CaravanRecord.IsLocalPlayerCaravan)
            {
                UIHeroInfoWindow.Instance.Show(Record.GetSubCaravan());
                CameraController.Instance.RemoveOutline(cachedGameObject);
            }
        }

        private void OnHover(bool isOver)
        {
            UIHeroItem medal = UIHUD.Instance.GetMedal(Record);
            if (medal)
            {
                // DontRequireReceiver keeps SendMessage from logging an error when the medal has
                // no OnHover handler.
                medal.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected override void OnTooltip(bool show)
        {
            // The tooltip is forwarded to the HUD medal for this record instead of being shown by
            // the agent itself.
            UIHeroItem medal = UIHUD.Instance.GetMedal(Record);
            if (medal)
            {
                medal.SendMessage("OnTooltip", show, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

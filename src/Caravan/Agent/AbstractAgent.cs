namespace Caravan.Agent
{
    using Caravan.Encounter;
    using Caravan.Graphics;
    using Caravan.Rendering;
    using UnityEngine;

    /// <summary>
    /// The scene entity of an agent: the spawned model of an <see cref="AgentRecord"/>. Holds the link to the record,
    /// the model, the collider and the animation, and moves, warps and highlights the entity.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class AbstractAgent : CachedMonoBehaviour
    {
        [SerializeField]
        protected GameObject model;

        [SerializeField]
        protected AgentFlag flag = AgentFlag.Gravity | AgentFlag.Steering;

        private AgentRecord record;

        private Collider2D cachedCollider;

        private AgentAnimation cachedAnimation;

        /// <summary>
        /// The record of this agent. Setting it hands the record to the agent's components.
        /// </summary>
        public virtual AgentRecord Record
        {
            get { return record; }
            set
            {
                record = value;

                if (value != null)
                {
                    if (value.Agent != this)
                    {
                        value.Agent = this;
                    }

                    AbstractAgentComponent[] components = GetComponentsInChildren<AbstractAgentComponent>(true);
                    for (int i = 0; i < components.Length; i++)
                    {
                        components[i].InitializeRecord(value);
                    }
                }
            }
        }

        /// <summary>
        /// What the agent does by itself each frame (fall onto the track, steer).
        /// </summary>
        public AgentFlag Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        public AgentAnimation Animation
        {
            get { return cachedAnimation; }
        }

        public Collider2D Collider
        {
            get { return cachedCollider; }
        }

        /// <summary>
        /// The half width of the agent, used to keep distance to other agents.
        /// </summary>
        public float Radius
        {
            get { return cachedCollider ? cachedCollider.bounds.extents.x : 0f; }
        }

        protected override void Awake()
        {
            base.Awake();

            cachedCollider = GetComponentInChildren<Collider2D>();
            cachedAnimation = GetComponentInChildren<AgentAnimation>();
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Sent by the UI camera when the agent is clicked.
        /// </summary>
        protected virtual void OnClick()
        {
        }

        /// <summary>
        /// Sent by the UI camera when the tooltip of the agent is to be shown or hidden.
        /// </summary>
        protected virtual void OnTooltip(bool show)
        {
        }

        public virtual void Translate(Vector3 translation)
        {
            cachedTransform.Translate(translation);
        }

        /// <summary>
        /// Puts the agent at the given world position at once.
        /// </summary>
        public virtual void Warp(Vector2 worldPosition)
        {
            cachedTransform.position = new Vector3(worldPosition.x, worldPosition.y, cachedTransform.position.z);
        }

        /// <summary>
        /// Called when the agent was spawned as a member of the given sub caravan.
        /// </summary>
        public virtual void HandleAddedToSubCaravan(SubCaravanRecord subCaravan)
        {
        }

        public T GetBehaviour<T>() where T : AgentBehaviour
        {
            return record != null && record.Settings ? record.Settings.GetBehaviour<T>() : null;
        }

        /// <summary>
        /// Shows or hides the outline of the agent.
        /// </summary>
        public void Highlight(bool highlight)
        {
            if (highlight)
            {
                CameraController.Instance.AddOutline(cachedGameObject);
            }
            else
            {
                CameraController.Instance.RemoveOutline(cachedGameObject);
            }
        }

        public Bounds GetWorldBounds()
        {
            return cachedCollider ? cachedCollider.bounds : new Bounds(cachedTransform.position, Vector3.zero);
        }

        /// <summary>
        /// Leaves the agent behind in the track layer of its current encounter, standing still.
        /// </summary>
        /// <returns>False if the agent is not at a spawned encounter.</returns>
        public bool MoveToEncounterLayer()
        {
            AbstractEncounter encounter = record != null ? EncounterUtility.FindEncounter(record.CurrentEncounterRecord) : null;
            ParallaxLayerGroup trackLayer = encounter ? encounter.FindTrackLayer() : null;
            if (!trackLayer)
            {
                return false;
            }

            cachedTransform.parent = trackLayer.OffsetTransform;
            flag = AgentFlag.Gravity;

            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            trackLayer.ApplyGroupSettings(renderers);

            return true;
        }
    }
}

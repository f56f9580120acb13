/*
 * Drives a caravan member's movement each frame through a steering state machine. Stop,
 * EnterEncounter, Rest, PrepareToWander and Wander (and HandleAddedToSubCaravan, which follows the
 * caravan's movement state) change state through SetSteeringState, and each first cancels any
 * pending delayed start. Update clears acceleration, applies gravity against the Track layer, then
 * adds state-specific steering through ApplySteering. It clamps the sum and integrates it into
 * desiredVelocity, which LateUpdate applies only while the animation produces root motion. While
 * wandering, the model is also swayed sideways along a randomly chosen curve.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Caravan.Agent
{
    [AddComponentMenu("")]
    public class SteeringAgent : AbstractAgent
    {
        private static readonly float maxSeparationForce = 8f;

        /// <summary>
        /// Range of the random pause, in seconds, before a sitting agent finishes preparing to
        /// wander.
        /// </summary>
        private static readonly MinMaxFloat minMaxWanderStartDelay = new MinMaxFloat(0f, 1f);

        /// <summary>
        /// Raised by SetSteeringState only when the state actually changes.
        /// </summary>
        [field: NonSerialized]
        public event Action<SteeringAgent> OnSteeringStateChanged;

        /// <summary>
        /// Awake picks one curve at random; its value over time becomes the model's local x offset
        /// while wandering, and the last key's time sets the loop length (10 s for the second
        /// curve).
        /// </summary>
        [SerializeField]
        private AnimationCurve[] fakeWanderCurves = new []
        {
            new AnimationCurve(new []
            {
                new Keyframe(0f, 0f),
            }),
            new AnimationCurve(new []
            {
                new Keyframe(0f, 0f),
                new Keyframe(3.3f, 2f),
                new Keyframe(6.6f, -2f),
                new Keyframe(10f, 0f),
            }),
            new AnimationCurve(new []
            {
                new Keyframe(0f, 0f),
                new Keyframe(3f, 1f),
                new Keyframe(6f, 0f),
            }),
            new AnimationCurve(new []
            {
                new Keyframe(0f, 0f),
                new Keyframe(3f, -1f),
                new Keyframe(6f, 0f),
            }),
        };

        /// <summary>
        /// Change only through SetSteeringState, so the sitting animation, speed cap and event stay
        /// in step with the state.
        /// </summary>
        private SteeringState steeringState;
        /// <summary>
        /// Speed cap used by ClampVelocity and Arrive; SetSteeringState zeroes it for states
        /// without their own case, and Update resets it to TargetSpeed in the wander and prepare
        /// states.
        /// </summary>
        protected float currentMaxSpeed;

        private int cachedTrackLayerMask;

        /// <summary>
        /// Caps the summed steering each frame and sets the deceleration assumed by the stopping
        /// distance.
        /// </summary>
        protected float maxAcceleration = 4f;

        protected float maxDistanceToAgentAhead = 1f;

        /// <summary>
        /// Integrated from acceleration and kept across frames; zeroed when the agent is dead.
        /// </summary>
        private Vector2 desiredVelocity = Vector2.zero;
        /// <summary>
        /// Reset at the start of each steering Update and summed by ApplySteering.
        /// </summary>
        private Vector2 acceleration = Vector2.zero;

        private Animator cachedAnimator;

        /// <summary>
        /// Pending delayed state change; every state-entry method kills it first so an old callback
        /// cannot overwrite a newer state.
        /// </summary>
        private Coroutine prepareToWander;
        private float currentTime;

        private AnimationCurve currentFakeWanderCurve;

        /// <summary>
        /// Upper speed used to normalise the wander sway and as the top of FollowAgent's catch-up
        /// range.
        /// </summary>
        protected float MaxSpeed
        {
            get
            {
                return (TargetSpeed * 2f);
            }
        }

        /// <summary>
        /// Starts from the maximum wander speed in GameSettings and adds the caravan's average
        /// speed, given in km/h and converted to m/s; without a record or caravan record, only the
        /// base value is used.
        /// </summary>
        protected float TargetSpeed
        {
            get
            {
                var result = GameSettings.WanderSpeed.max;
                var caravanRecord = (Record ? Record.CaravanRecord : null);
                if (caravanRecord != null)
                    result += Utilities.MathUtilities.ConvertKMHToMPS(caravanRecord.GetAverageSpeed(caravanRecord.CaravanSpeed));

                return result;
            }
        }

        public Vector2 DesiredVelocity
        {
            get
            {
                return desiredVelocity;
            }
        }

        /// <summary>
        /// Derived from the animation's root-motion delta per frame; zero outside play mode or
        /// without an animation.
        /// </summary>
        public Vector2 Velocity
        {
            get
            {
                if (Application.isPlaying && Animation)
                    return (Animation.DeltaPosition / Time.deltaTime);

                return Vector3.zero;
            }
        }

        public CaravanController CaravanController { get; set; }

        public float ExhaustionSpeedMultiplier 
        { 
            get 
            {
                return 1f;
            } 
        }

        public float CurrentMaxSpeed
        {
            get
            {
                return currentMaxSpeed;
            }
        }

        public SteeringState SteeringState
        {
            get
            {
                return steeringState;
            }
        }

        private float FakeWanderCurveLength
        {
            get
            {
                return currentFakeWanderCurve.keys[currentFakeWanderCurve.keys.Length - 1].time;
            }
        }

        /// <summary>
        /// Root motion is enabled so the animator's movement feeds Animation.DeltaPosition. A
        /// random start time keeps agents that share a curve out of phase.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            cachedTrackLayerMask = LayerMask.GetMask("Track");
            cachedAnimator = GetComponentInChildren<Animator>();
            if (cachedAnimator)
                cachedAnimator.applyRootMotion = true;
            
            currentFakeWanderCurve = fakeWanderCurves[UnityEngine.Random.Range(0, fakeWanderCurves.Length)];
            currentTime = UnityEngine.Random.Range(0f, FakeWanderCurveLength);
        }

        protected override void Update()
        {
            base.Update();

            // Dead agents stop steering, and the cleared velocity keeps them from resuming old
            // motion.
            if (Record && Record.IsDead)
            {
                desiredVelocity = Vector2.zero;
                return;
            }

            acceleration = Vector2.zero;

            // The scaled gravity is passed as a velocity, so Move multiplies it by deltaTime
            // again; the Track raycast shortens the step so the agent stops on the track instead
            // of passing through it.
            if ((flag & AgentFlag.Gravity) == AgentFlag.Gravity)
            {
                Move(10f * Physics2D.gravity * Time.deltaTime, true);
            }

            if ((flag & AgentFlag.Steering) == AgentFlag.Steering)
            {
                if (steeringState == SteeringState.Wandering)
                {
                    currentMaxSpeed = TargetSpeed;
                    UpdateWanderSteering();
                }
                else if (steeringState == SteeringState.PrepareToRest || steeringState == SteeringState.PrepareForEncounter)
                {
                    currentMaxSpeed = TargetSpeed;
                    UpdatePostWanderSteering();
                }
                else
                {
                    // Any state without steering brakes against the agent's facing direction;
                    // ClampVelocity then stops the velocity at zero rather than letting it
                    // reverse.
                    acceleration = cachedTransform.right * -maxAcceleration;
                }

                // Example: summed steering (6, 8) has magnitude 10 and is cut to (2.4, 3.2),
                // magnitude 4.
                acceleration = Vector2.ClampMagnitude(acceleration, maxAcceleration);

                desiredVelocity += acceleration * Time.deltaTime;
                desiredVelocity = ClampVelocity(desiredVelocity);
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (Record && Record.IsDead)
                return;

            // Movement happens only while the animation is moving the root, so idle or sitting
            // poses hold position.
            if (Animation.DeltaPosition.sqrMagnitude > 0f)
                Move(desiredVelocity);
        }

        /// <summary>
        /// Steers to the slot that CaravanController reports for this record while the slot is
        /// still ahead and the agent is not sitting. Once the slot is reached or left behind, the
        /// prepare state resolves to InEncounter or Resting. If no slot is found, no steering is
        /// added this frame.
        /// </summary>
        protected virtual void UpdatePostWanderSteering()
        {
            Vector2 targetPosition;
            if (CaravanController.GetOptimalPositionInCaravan(Record, out targetPosition) == true)
            {
                if (IsInFront(targetPosition) == true && !Animation.IsSitting)
                {
                    ApplySteering(Arrive(targetPosition));
                }
                else
                {
                    switch (steeringState)
                    {
                        case SteeringState.PrepareForEncounter:
                            {
                                SetSteeringState(SteeringState.InEncounter);
                            } 
                            break;
                        case SteeringState.PrepareToRest:
                            {
                                SetSteeringState(SteeringState.Resting);
                            } 
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Vector2.Max works per component, so both negative x and negative y are clamped: (-1, 3)
        /// becomes (0, 3). The magnitude is then capped at currentMaxSpeed, since the exhaustion
        /// multiplier is 1.
        /// </summary>
        protected virtual Vector2 ClampVelocity(Vector2 velocity)
        {
            //make sure we can't move backwards, relative to the caravan direction
            velocity = Vector2.Max(Vector2.zero, velocity);

            if (velocity.sqrMagnitude != 0f)
                velocity = Vector2.ClampMagnitude(velocity, currentMaxSpeed * ExhaustionSpeedMultiplier);

            return velocity;
        }

        protected virtual void OnAnimatorMove()
        {
            var deltaPosition = (Animation.DeltaPosition / Time.deltaTime);

            //make sure we can't move backwards, relative to the caravan direction
            deltaPosition = ClampVelocity(deltaPosition);
        }

        /// <summary>
        /// Advances and wraps the curve time, then scales the sway by how close the desired speed
        /// is to MaxSpeed. With a desired speed of 5 and a MaxSpeed of 10, half the curve value is
        /// applied. Forward steering uses world right, not the agent's facing.
        /// </summary>
        protected virtual void UpdateWanderSteering()
        {
            currentTime += Time.deltaTime;
            currentTime %= FakeWanderCurveLength;

            if (model)
            {
                try
                {
                    float speedFactor = MaxSpeed > 0 ? Mathf.Clamp01(DesiredVelocity.magnitude / MaxSpeed) : 1f;
                    model.transform.localPosition = new Vector3(currentFakeWanderCurve.Evaluate(currentTime) * speedFactor, model.transform.localPosition.y, model.transform.localPosition.z);
                }
                catch (DivideByZeroException e)
                {
                    Debug.LogException(e, this);
                }
            }

            currentMaxSpeed = TargetSpeed;
            ApplySteering(Vector3.right * TargetSpeed);
        }

        /// <summary>
        /// Converts a velocity into this frame's step. With checkCollision, a Track-layer raycast
        /// along the step shortens it to the hit distance before Translate.
        /// </summary>
        public void Move(Vector2 velocity, bool checkCollision = false)
        {
            var delta = velocity * Time.deltaTime;

            if (checkCollision == true)
            {
                var hit = Physics2D.Raycast(cachedTransform.position, delta, delta.magnitude, cachedTrackLayerMask);
        
                if (hit.collider)
                {
                    delta = Vector2.ClampMagnitude(delta, hit.distance);
                }
            }

            Translate(delta);
        }

        private Vector2 CheckCollision(Vector2 direction)
        {
            return direction;
        }

        private bool Raycast(Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            Physics2D.raycastsStartInColliders = false;

            hit = Physics2D.Raycast(origin, direction, distance);
            return hit.collider;
        }

        /// <summary>
        /// Contributions only add up here; Update clamps the total once all steering has been
        /// applied.
        /// </summary>
        protected void ApplySteering(Vector2 steering)
        {
            acceleration += steering;
        }

        /// <summary>
        /// Beyond targetDistance, the speed cap is lerped from TargetSpeed toward MaxSpeed by
        /// targetDistance/distance; at a target of 2 and a distance of 4 it sits halfway. The goal
        /// point lies targetDistance behind the leader, opposite its velocity; if the leader's
        /// velocity is zero, the goal is the leader's position.
        /// </summary>
        protected Vector2 FollowAgent(SteeringAgent agent, float targetDistance)
        {
            var worldPosition = agent.cachedTransform.position - cachedTransform.position;
            if( worldPosition.sqrMagnitude > targetDistance*targetDistance )
                currentMaxSpeed = Mathf.Lerp(TargetSpeed, MaxSpeed, Mathf.Clamp01(targetDistance / worldPosition.magnitude));
            
            var direction = (agent.Velocity.normalized * -1);
            var target = agent.cachedTransform.position + ((Vector3)direction * targetDistance);
            return Arrive(target);
        }

        /// <summary>
        /// Distance needed to stop at maxAcceleration, v²/(2a): a speed of 4 with an acceleration
        /// of 4 needs 2 units.
        /// </summary>
        private float GetCurrentStoppingDistance()
        {
            return (desiredVelocity.sqrMagnitude / (2.0f * maxAcceleration));
        }

        /// <summary>
        /// Scales speed by how far the target is relative to the stopping distance, capped at
        /// currentMaxSpeed, and returns the change from the current desiredVelocity. With a cap of
        /// 4, a distance of 1 and a stopping distance of 2, the wanted speed is 2.
        /// </summary>
        protected Vector2 Arrive(Vector2 destination)
        {
            // obtain direction to target
            var direction = destination - (Vector2)cachedTransform.position;
            var distance = direction.magnitude;

            // check our current stopping distance
            var stoppingDistance = GetCurrentStoppingDistance();

            // calculate how fast we should be heading to decelerate
            var speed = currentMaxSpeed * (distance / stoppingDistance);
            var minSpeed = Mathf.Min(speed, currentMaxSpeed);
            direction = direction.normalized * minSpeed;

            return direction - desiredVelocity;
        }

        /// <summary>
        /// Averages the horizontal offsets (y dropped) to each other agent within
        /// separationDistance, after subtracting both agents' squared radii from the squared gap.
        /// It then negates the average to point away from the group. With no neighbours in range,
        /// it returns zero.
        /// </summary>
        protected Vector2 Separate(List<AgentRecord> agents, float separationDistance)
        {
            var steering = Vector2.zero;

            var averageCount = 0;
            var separationDistanceSqr = separationDistance * separationDistance;

            for (int i = 0, iMax = agents.Count; i < iMax; i++)
            {
                var separationAgent = agents[i].Agent as SteeringAgent;

                if (separationAgent != this)
                {
                    var worldPosition = (separationAgent.cachedTransform.position - cachedTransform.position);
                    worldPosition.y = 0f;

                    if ((worldPosition.sqrMagnitude - (separationAgent.Radius * separationAgent.Radius) - (Radius * Radius)) <= separationDistanceSqr)
                {
                        steering += (Vector2)worldPosition;
                    averageCount++;
                }
            }
            }


            if (averageCount != 0)
            {
                steering /= averageCount;
                steering = -steering;
            }

            return steering;
        }

        /// <summary>
        /// When a hero, auxiliary or animal of the same controller is ahead, returns steering that
        /// cancels 80% of this frame's acceleration and all of desiredVelocity. Within radius, it
        /// also cuts desiredVelocity to 30% at once. Without a controller or an agent ahead, it
        /// returns zero.
        /// </summary>
        protected Vector2 Queue(float radius)
        {
            var radiusSqr = radius * radius;

            var queueSteering = Vector2.zero;
            var velocity = desiredVelocity;

            if (this.CaravanController != null)
            {
                var agentAhead = GetAgentAhead(int.MaxValue, AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal);
                if (agentAhead)
            {
                    queueSteering = -acceleration * .8f;
                    queueSteering -= velocity;

                    if( ((Vector2)cachedTransform.position - (Vector2)agentAhead.cachedTransform.position).sqrMagnitude <= radiusSqr )
                        desiredVelocity *= .3f;
            }
            }

            return queueSteering;
        }

        /// <summary>
        /// Box-casts along the agent's facing on the caravan layers, using the collider's extents
        /// or a unit box. It skips its own collider, hits whose centre is not further along world
        /// x, agents of another controller, and hits filtered out by the sub-caravan flags. It
        /// returns the first remaining hit, in array order, whose type matches the filter, or null
        /// if none does.
        /// </summary>
        public SteeringAgent GetAgentAhead(float maxAhead, AgentBehaviourType agentTypeFilter, AgentAheadIgnoreFlag ignoreFlag = AgentAheadIgnoreFlag.None)
        {
            var layerMask = LayerMask.GetMask("Caravan", "CaravanAuxiliary");

            var hits = Physics2D.BoxCastAll(cachedTransform.position, Collider ? (Vector2)Collider.bounds.extents : Vector2.one, 0.0f, transform.right, maxAhead, layerMask);
            for (int i = 0, length = hits.Length; i < length; i++)
            {
                var hit = hits[i];

                if (hit.collider != Collider)
                {
                    if (hit.collider.bounds.center.x > cachedTransform.position.x)
                    {
                        var agent = hit.collider.attachedRigidbody.GetComponent<SteeringAgent>();

                        if (agent && agent.CaravanController == this.CaravanController)
                        {
                            var isInSameSubCaravan = agent.Record.GetSubCaravan() == Record.GetSubCaravan();

                            if (ignoreFlag.EnumHasFlag(AgentAheadIgnoreFlag.IgnoreOtherSubCaravans) && !isInSameSubCaravan)
                                continue;
                            else if (ignoreFlag.EnumHasFlag(AgentAheadIgnoreFlag.IgnoreOwnSubCaravan) && isInSameSubCaravan)
                                continue;

                            if (agentTypeFilter.EnumHasFlag(AgentBehaviourType.Hero) && agent.Record is HeroRecord)
                                return agent;
                            else if (agentTypeFilter.EnumHasFlag(AgentBehaviourType.Auxiliary) && agent.GetBehaviour<AuxiliaryBehaviour>())
                                return agent;
                            else if (agentTypeFilter.EnumHasFlag(AgentBehaviourType.Animal) && agent.GetBehaviour<AnimalBehaviour>())
                                return agent;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// None falls to the default case, so the speed cap drops to 0 and Update brakes the agent.
        /// </summary>
        public void Stop()
        {
            if (prepareToWander != null)
            {
                prepareToWander.KillCoroutine();
                prepareToWander = null;
            }

            SetSteeringState(SteeringState.None);
        }

        /// <summary>
        /// With a search, the agent walks in PrepareForEncounter until UpdatePostWanderSteering
        /// reaches its slot; without one, it enters InEncounter directly.
        /// </summary>
        public void EnterEncounter(bool searchForOptimalPosition = true)
        {
            if (prepareToWander != null)
            {
                prepareToWander.KillCoroutine();
                prepareToWander = null;
            }

            if (searchForOptimalPosition)
            {
                Animation.Walk(true);
                SetSteeringState(SteeringState.PrepareForEncounter);
            }
            else
            {
                SetSteeringState(SteeringState.InEncounter);
            }
        }

        /// <summary>
        /// PrepareToRest is resolved to Resting by UpdatePostWanderSteering once the slot is
        /// reached.
        /// </summary>
        public virtual void Rest()
        {
            if (prepareToWander != null)
            {
                prepareToWander.KillCoroutine();
                prepareToWander = null;
            }

            SetSteeringState(SteeringState.PrepareToRest);
        }

        /// <summary>
        /// Entering PrepareToWander stands the agent up. A sitting agent then waits a random 0–1 s
        /// before FinishedPrepareToWander, while a standing one finishes at once.
        /// </summary>
        public void PrepareToWander()
        {
            if (prepareToWander != null)
            {
                prepareToWander.KillCoroutine();
                prepareToWander = null;
            }

            SetSteeringState(SteeringState.PrepareToWander);

            if (Animation.IsSitting == true)
            {
                prepareToWander = Coroutine.Create(Wait(minMaxWanderStartDelay.RandomRange(), () =>
                    {
                        SetSteeringState(SteeringState.FinishedPrepareToWander);
                        prepareToWander = null;
                    }), waitForEndOfFrame: true);
            }
            else
            {
                SetSteeringState(SteeringState.FinishedPrepareToWander);
            }
        }

        private IEnumerator Wait(float seconds, Action onCompleted)
        {
            yield return new WaitForSeconds(seconds);
            if (onCompleted != null)
                onCompleted();

            yield break;
        }

        /// <summary>
        /// Staggers starts by caravan order: delay = startInterval × index, so an interval of 0.5
        /// at index 3 gives 1.5 s. Any positive interval goes through the coroutine, even with zero
        /// delay; an interval of 0 starts immediately.
        /// </summary>
        public void Wander(float startInterval = 0f)
        {
            if (prepareToWander != null)
            {
                prepareToWander.KillCoroutine();
                prepareToWander = null;
            }

            var index = CaravanController.IndexOf(Record);

            var delay = 0f;

            if (index > 0)
            {
                delay += startInterval * index;
            }

            if (startInterval > 0)
            {
                prepareToWander = Coroutine.Create(Wait(delay, () =>
                    {
                        SetSteeringState(SteeringState.Wandering);
                        Animation.Walk(false);
                    }), waitForEndOfFrame: true);
            }
            else
            {
                SetSteeringState(SteeringState.Wandering);
                Animation.Walk(false);
            }
        }

        /// <summary>
        /// Setting the current state again does nothing, so side effects and the event fire only on
        /// real transitions.
        /// </summary>
        protected virtual void SetSteeringState(SteeringState state)
        {
            if (steeringState != state)
            {
                steeringState = state;

                switch (steeringState)
                {
                    case SteeringState.PrepareToWander: Animation.EnableSitting(false);
                        break;
                    case SteeringState.FinishedPrepareToWander: Animation.EnableSitting(false);
                        break;

                    // Agents in an encounter sit down about half the time.
                    case SteeringState.InEncounter: Animation.EnableSitting(UnityEngine.Random.value > 0.5f);
                        break;

                    case SteeringState.Resting: Animation.EnableSitting(true);
                        break;

                    // Wandering reads TargetSpeed so the cap matches the caravan's speed from the
                    // first frame.
                    case SteeringState.Wandering:
                        currentMaxSpeed = TargetSpeed;
                        break;

                    default:
                        currentMaxSpeed = 0f;
                        break;
                }

                if (OnSteeringStateChanged != null)
                    OnSteeringStateChanged(this);
            }
        }

        /// <summary>
        /// Uses the agent's local x axis, so a point exactly level with the agent counts as behind.
        /// </summary>
        public bool IsInFront(Vector3 worldPosition)
        {
            var localPosition = cachedTransform.InverseTransformPoint(worldPosition);
            return (localPosition.x > 0f);
        }

        public bool IsBehind(Vector3 worldPosition)
        {
            return !IsInFront(worldPosition);
        }
        
        /// <summary>
        /// A new sub-caravan member follows the caravan's movement state: resting states call Rest
        /// and wandering states call PrepareToWander. Other states, or a missing caravan, leave
        /// steering unchanged.
        /// </summary>
        public override void HandleAddedToSubCaravan(SubCaravanRecord subCaravan)
        {
            base.HandleAddedToSubCaravan(subCaravan);

            var caravan = subCaravan.CaravanRecord;
            if (caravan)
            {
                var state = caravan.MovementState;

                if (state == CaravanMovementState.PrepareToRest || state == CaravanMovementState.Resting)
                {
                    Rest();
                }
                else if (state == CaravanMovementState.PrepareToWander || state == CaravanMovementState.Wandering)
                {
                    PrepareToWander();
                }
            }
        }
    }

    /// <summary>
    /// Exposes a serialized root transform as a read-only property.
    /// </summary>
    [AddComponentMenu("Caravan/Logic/Agents/Tent")]
    public class Tent : CachedMonoBehaviour
    {
        [SerializeField]
        private Transform root;

        public Transform Root
        {
            get
            {
                return root;
            }
        }
    }
}

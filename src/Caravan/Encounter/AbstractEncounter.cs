/*
 * Base component for an encounter placed along the caravan track. In play mode, Awake builds three
 * trigger strips on the track layer: one at the enter offset, one at the dead-zone start and one
 * at the dead-zone end. When the local player's caravan touches a strip, the strip disables
 * itself, LocalPlayer is told, and the matching event goes to each child action and then as a
 * trigger to the state machine controller. Start needs Record to be set already: it creates or
 * loads unique agents that start here and then assigns agents to the interactable points.
 * Subclasses override the virtual hooks and the reputation defaults.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Encounter.Action;
using Caravan.Graphics;
using elbeRo.Database;
using elbeRo.Physics;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter
{
	[AddComponentMenu("")]
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public abstract class AbstractEncounter : CachedMonoBehaviour
	{
		[SerializeField]
		protected InteractablePoint[] interactablePoints;

		[SerializeField]
		private Spawnpoint[] spawnpoints;

		/// <summary>
		/// Local x offset of the enter trigger. The caravan spawn point is also measured from this
		/// value.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private float encounterEnterOffset;

		/// <summary>
		/// Local x offsets of the dead-zone triggers. By default the start lies 69 units to the
		/// left of the encounter and the end 30 units to the right.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private float deadZoneStart = -69f;

		[HideInInspector]
		[SerializeField]
		private float deadZoneEnd = 30f;

		/// <summary>
		/// Local-space area of the encounter: x, y, width and height. The trigger strips use its
		/// vertical center and height, and GetWorldBounds uses its corners.
		/// </summary>
		[SerializeField]
		private Rect rect = new Rect(-10f, 10f, 20f, 20f);

		[SerializeField]
		private List<StatemachineArgument> statemachineArguments = new List<StatemachineArgument>();

		private EncounterRecord record;

		private bool isActive;

		private ParallaxLayerGroup trackLayer;

		private BoxCollider2D inEncounterCollider;

		private BoxCollider2D deadZoneStartCollider;

		private BoxCollider2D deadZoneEndCollider;

		/// <summary>
		/// Filled only in play mode by Awake. The On* event methods iterate over it.
		/// </summary>
		private AbstractEncounterAction[] actions;

		private EncounterStatemachineController statemachineControllerInstance;

		public Spawnpoint[] SpawnPoints => spawnpoints;

		public EncounterRecord Record
		{
			get
			{
				return record;
			}
			set
			{
				record = value;
			}
		}

		public virtual int CollectedReputation => 0;

		public InteractablePoint[] InteractablePoints => interactablePoints;

		public bool IsActive => isActive;

		/// <summary>
		/// Point at the enter offset along local x, then raised by 1.5 world units.
		/// </summary>
		public Vector3 CaravanSpawnpoint => base.transform.TransformPoint(Vector3.right * encounterEnterOffset) + Vector3.up * 1.5f;

		/// <summary>
		/// One local unit before the dead-zone start trigger.
		/// </summary>
		public Vector3 WorldDeadzoneStart => base.transform.TransformPoint(Vector3.right * (DeadZoneStartOffset - 1f));

		public AbstractEncounterAction[] Actions => actions;

		public EncounterStatemachineController StatemachineControllerInstance
		{
			get
			{
				return statemachineControllerInstance;
			}
			set
			{
				statemachineControllerInstance = value;
				// Arguments are pushed only when a controller is assigned. Setting null just
				// clears the field.
				if ((bool)statemachineControllerInstance)
				{
					ApplyStatemachineArguments();
				}
			}
		}

		public float EncounterEnterOffset => encounterEnterOffset;

		public float DeadZoneStartOffset => deadZoneStart;

		public float DeadZoneEndOffset => deadZoneEnd;

		protected override void Awake()
		{
			base.Awake();
			// The trigger strips and the actions exist only at runtime. The two lookups below also
			// run in the editor because of ExecuteInEditMode, so the serialized arrays stay in
			// sync with the children.
			if (Application.isPlaying)
			{
				trackLayer = FindTrackLayer();
				// All three triggers react only to colliders on these two layers.
				int mask = LayerMask.GetMask("Caravan", "CaravanAuxiliary");
				inEncounterCollider = GenerateCaravanTriggerWithDelegate(trackLayer, "InEncounter", encounterEnterOffset, HandleTriggerEnterEncounter, mask);
				deadZoneStartCollider = GenerateCaravanTriggerWithDelegate(trackLayer, "DeadZoneStart", deadZoneStart, HandleTriggerEnterDeadZoneStart, mask);
				deadZoneEndCollider = GenerateCaravanTriggerWithDelegate(trackLayer, "DeadZoneEnd", deadZoneEnd, HandleTriggerEnterDeadZoneEnd, mask);
				actions = GetComponentsInChildren<AbstractEncounterAction>(includeInactive: true);
			}
			interactablePoints = GetComponentsInChildren<InteractablePoint>(includeInactive: true);
			spawnpoints = GetComponentsInChildren<Spawnpoint>(includeInactive: true);
		}

		protected virtual void Start()
		{
			if (Application.isPlaying)
			{
				// Unique agents whose start encounter is this encounter's settings get a record
				// created or loaded, before UpdateAgents assigns agents to points.
				if (Data.TryGetDatabase<AgentSettings>(out var database))
				{
					EncounterSettings encounter = Record.EncounterSettings;
					List<AgentSettings> list = database.FindAll((AgentSettings agent) => agent.Unique && agent.StartEncounter == encounter);
					int count = list.Count;
					for (int i = 0; i < count; i++)
					{
						AgentUtility.CreateOrLoadAgentRecord(list[i], null, null, null);
					}
				}
				UpdateAgents();
			}
		}

		protected void OnDestroy()
		{
			// Skipped during application shutdown. Otherwise every caravan still in this encounter
			// is destroyed, except the local player's caravan.
			if (Application.isPlaying && !CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				List<CaravanRecord> list = new List<CaravanRecord>();
				CaravanManager.FindCaravans(list, (CaravanRecord caravan) => caravan.CurrentEncounterRecord == Record);
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					CaravanRecord caravanRecord = list[i];
					if (!caravanRecord.IsLocalPlayerCaravan)
					{
						CaravanManager.DestroyCaravan(caravanRecord);
					}
				}
			}
		}

		public virtual void Activate()
		{
			// After activation, the enter and dead-zone-start triggers can no longer fire. The
			// dead-zone-end trigger stays active.
			if ((bool)deadZoneStartCollider)
			{
				deadZoneStartCollider.enabled = false;
			}
			if ((bool)inEncounterCollider)
			{
				inEncounterCollider.enabled = false;
			}
			isActive = true;
		}

		public virtual void Deactivate()
		{
			isActive = false;
		}

		/// <summary>
		/// For each point, gathers the world agents that are not in a caravan, are in this
		/// encounter and whose current point record has the point's settings Guid. A point without
		/// settings is hidden and logged as an error instead.
		/// </summary>
		public void UpdateAgents()
		{
			int num = interactablePoints.Length;
			for (int i = 0; i < num; i++)
			{
				InteractablePoint interactablePoint = interactablePoints[i];
				if ((bool)interactablePoint.InteractablePointSettings)
				{
					string ipoiGuid = interactablePoint.InteractablePointSettings.Guid;
					List<AgentRecord> agents = LocalPlayer.Instance.Record.WorldRecord.Agents.FindAll((AgentRecord agent) => !agent.IsInCaravan && agent.CurrentEncounterRecord == Record && (bool)agent.CurrentIpoiRecord && agent.CurrentIpoiRecord.InteractablePointGuid == ipoiGuid);
					interactablePoint.SetAgents(agents);
				}
				else
				{
					interactablePoint.gameObject.SetActive(value: false);
					Debug.LogError("IPOI " + interactablePoint.name + " Has no IPOI settings assigned!", interactablePoint);
				}
			}
		}

		/// <summary>
		/// Hides the agent selection on every point except the one passed in. With the default
		/// null, every point is hidden.
		/// </summary>
		public void HideAllAgentSelections(InteractablePoint except = null)
		{
			int num = InteractablePoints.Length;
			for (int i = 0; i < num; i++)
			{
				if (InteractablePoints[i] != except)
				{
					InteractablePoints[i].HideAgentSelection();
				}
			}
		}

		public virtual int GetMinReputationForAgent(AgentSettings agent)
		{
			return 0;
		}

		/// <summary>
		/// Returns the first child group whose parallax layer is named Track, inactive children
		/// included, or null if none matches.
		/// </summary>
		public ParallaxLayerGroup FindTrackLayer()
		{
			ParallaxLayerGroup[] componentsInChildren = GetComponentsInChildren<ParallaxLayerGroup>(includeInactive: true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].ParallaxLayer.LayerName == "Track")
				{
					return componentsInChildren[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a trigger strip and attaches a TriggerDelegate2D that calls
		/// triggerCallback(trigger, other) for colliders in mask.
		/// </summary>
		public BoxCollider2D GenerateCaravanTriggerWithDelegate(ParallaxLayerGroup trackGroup, string name, float localXPos, System.Action<Collider2D, Collider2D> triggerCallback, LayerMask mask)
		{
			BoxCollider2D result = GenerateCaravanTrigger(trackGroup, name, localXPos);
			TriggerDelegate2D triggerDelegate2D = result.gameObject.AddComponent<TriggerDelegate2D>();
			triggerDelegate2D.TriggerEnter += triggerCallback;
			triggerDelegate2D.targetLayerMask = mask;
			return result;
		}

		public BoxCollider2D GenerateCaravanTrigger(ParallaxLayerGroup trackGroup, string name, float localXPos)
		{
			// The strip is parented to the track group's offset transform, so it moves with that
			// group. Its world position is then set from this encounter's local x and the vertical
			// center of rect. With the default rect, that center is y = 10 + 20*0.5 = 20.
			GameObject gameObject = new GameObject(name);
			gameObject.layer = 11;
			gameObject.transform.parent = trackGroup.OffsetTransform;
			gameObject.transform.position = base.transform.TransformPoint(new Vector3(localXPos, rect.yMin + rect.height * 0.5f, 0f));
			BoxCollider2D obj = gameObject.AddComponent<BoxCollider2D>();
			// A thin vertical strip 0.5 wide and as tall as rect.
			obj.size = new Vector2(0.5f, rect.height);
			obj.isTrigger = true;
			return obj;
		}

		/// <summary>
		/// Actions are notified before the state machine trigger is set, and the same order holds
		/// in the On* methods below.
		/// </summary>
		public virtual void OnDeadZoneStart()
		{
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i].OnDeadZoneStart(this);
			}
			if (StatemachineControllerInstance != null)
			{
				StatemachineControllerInstance.SetTrigger("onDeadZoneStart");
			}
		}

		public virtual void OnResting(bool resting)
		{
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i].OnResting(this, resting);
			}
			if (StatemachineControllerInstance != null)
			{
				if (resting)
				{
					StatemachineControllerInstance.SetTrigger("onRestingStart");
				}
				else
				{
					StatemachineControllerInstance.SetTrigger("onRestingEnd");
				}
			}
		}

		public virtual void OnEncounterReached()
		{
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i].OnEncounterReached(this);
			}
			if (StatemachineControllerInstance != null)
			{
				StatemachineControllerInstance.SetTrigger("onEncounterReached");
			}
		}

		public virtual void OnEncounterLeft()
		{
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i].OnEncounterLeft(this);
			}
			if (StatemachineControllerInstance != null)
			{
				StatemachineControllerInstance.SetTrigger("onEncounterLeft");
			}
		}

		public virtual void OnDeadZoneEnd()
		{
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i].OnDeadZoneEnd(this);
			}
			if (StatemachineControllerInstance != null)
			{
				StatemachineControllerInstance.SetTrigger("onDeadZoneEnd");
			}
		}

		public virtual void OnEncounterSpawned()
		{
		}

		/// <summary>
		/// Reacts only to an agent whose record belongs to the local player's caravan. The trigger
		/// disables itself before the event is raised, so it fires once.
		/// </summary>
		private void HandleTriggerEnterEncounter(Collider2D trigger, Collider2D caravan)
		{
			AbstractAgent component = caravan.GetComponent<AbstractAgent>();
			if ((bool)component && (bool)component.Record && component.Record.CaravanRecord == LocalPlayer.Instance.Record.CaravanRecord)
			{
				LocalPlayer.Instance.EnterEncounter(Record);
				trigger.enabled = false;
				OnEncounterReached();
			}
		}

		private void HandleTriggerEnterDeadZoneStart(Collider2D trigger, Collider2D caravan)
		{
			AbstractAgent component = caravan.GetComponent<AbstractAgent>();
			if ((bool)component && (bool)component.Record && component.Record.CaravanRecord == LocalPlayer.Instance.Record.CaravanRecord)
			{
				LocalPlayer.Instance.EnterEncounterDeadZone(Record);
				trigger.enabled = false;
				OnDeadZoneStart();
			}
		}

		private void HandleTriggerEnterDeadZoneEnd(Collider2D trigger, Collider2D caravan)
		{
			AbstractAgent component = caravan.GetComponent<AbstractAgent>();
			if ((bool)component && (bool)component.Record && component.Record.CaravanRecord == LocalPlayer.Instance.Record.CaravanRecord)
			{
				LocalPlayer.Instance.LeaveEncounterDeadZone(Record);
				trigger.enabled = false;
				OnDeadZoneEnd();
			}
		}

		/// <summary>
		/// Pushes each serialized argument into the controller by name, using the parameter's
		/// declared type to pick the setter. Names that have no serialized parameter are skipped,
		/// and types outside the listed cases are ignored.
		/// </summary>
		private void ApplyStatemachineArguments()
		{
			int count = statemachineArguments.Count;
			for (int i = 0; i < count; i++)
			{
				StatemachineArgument statemachineArgument = statemachineArguments[i];
				string name = statemachineArgument.Name;
				int parameterIndex = statemachineControllerInstance.FindParameter(name);
				SerializedParameter serializedParameter = statemachineControllerInstance.GetSerializedParameter(parameterIndex);
				if (!(serializedParameter != null))
				{
					continue;
				}
				switch (serializedParameter.type)
				{
				case ParameterType.Bool:
					statemachineControllerInstance.SetBool(name, statemachineArgument.BoolValue);
					break;
				case ParameterType.Int:
					statemachineControllerInstance.SetInt(name, statemachineArgument.IntValue);
					break;
				case ParameterType.Float:
					statemachineControllerInstance.SetFloat(name, statemachineArgument.FloatValue);
					break;
				case ParameterType.String:
					statemachineControllerInstance.SetString(name, statemachineArgument.StringValue);
					break;
				case ParameterType.Vector2:
					statemachineControllerInstance.SetVector2(name, statemachineArgument.Vector2Value);
					break;
				case ParameterType.Vector3:
					statemachineControllerInstance.SetVector3(name, statemachineArgument.Vector3Value);
					break;
				case ParameterType.Quaternion:
					statemachineControllerInstance.SetQuaternion(name, statemachineArgument.QuaternionValue);
					break;
				case ParameterType.Color:
					statemachineControllerInstance.SetColor(name, statemachineArgument.ColorValue);
					break;
				case ParameterType.GameObject:
					statemachineControllerInstance.SetObject(name, statemachineArgument.GameObjectValue);
					break;
				}
			}
		}

		/// <summary>
		/// Converts the lower-left and upper-right corners of rect into world space with this
		/// encounter's transform.
		/// </summary>
		public void GetWorldBounds(out Vector2 min, out Vector2 max)
		{
			min = cachedTransform.TransformPoint(new Vector2(rect.xMin, rect.yMin));
			max = cachedTransform.TransformPoint(new Vector2(rect.xMax, rect.yMax));
		}

		/// <summary>
		/// Returns the first spawn point with a matching Guid. Null or destroyed entries are
		/// skipped, and spawnpoint is null when the method returns false.
		/// </summary>
		public bool TryGetSpawnpoint(string guid, out Spawnpoint spawnpoint)
		{
			spawnpoint = null;
			Spawnpoint[] spawnPoints = SpawnPoints;
			for (int i = 0; i < spawnPoints.Length; i++)
			{
				Spawnpoint spawnpoint2 = spawnPoints[i];
				if ((bool)spawnpoint2 && spawnpoint2.Guid == guid)
				{
					spawnpoint = spawnpoint2;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches by settings reference and returns the first hit. interactablePoint is null when
		/// nothing matches.
		/// </summary>
		public bool TryGetInteractablePoint(InteractablePointSettings settings, out InteractablePoint interactablePoint)
		{
			interactablePoint = null;
			InteractablePoint[] interactablePoints = InteractablePoints;
			foreach (InteractablePoint interactablePoint2 in interactablePoints)
			{
				if ((bool)interactablePoint2 && interactablePoint2.InteractablePointSettings == settings)
				{
					interactablePoint = interactablePoint2;
					return true;
				}
			}
			return false;
		}
	}
}

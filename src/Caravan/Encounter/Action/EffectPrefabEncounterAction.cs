/*
 * Spawns a pooled effect prefab at one configured encounter event, sends per-event messages to it,
 * stops its particle emission at a second event and returns it to the pool at a third. Every
 * callback goes through HandleEncounterEvent, which tries spawn, message, stop and destroy in that
 * order, so one event can spawn the instance and message it in the same call. The spawned instance
 * is the only shared state. Each public spawn, message, stop and destroy method checks it and logs
 * an error when it is in the wrong state.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{
	[AddComponentMenu("EffectPrefabEncounterAction")]
	public class EffectPrefabEncounterAction : AbstractEncounterAction
	{
		[SerializeField]
		private GameObject effectPrefab = null;
		public GameObject EffectPrefab { get { return effectPrefab; } }

		/// <summary>
		/// Optional; when set, the instance is parented under the layer's offset transform and each
		/// of its renderers gets the group's settings.
		/// </summary>
		[SerializeField]
		private Graphics.ParallaxLayerGroup layer = null;

		[SerializeField]
		private Vector2 localSpawningOffset = Vector2.zero;

		[SerializeField]
		private EncounterEvent spawnAt = EncounterEvent.DeadZoneStart;

		/// <summary>
		/// Has no initializer, so it starts at the enum's zero value until set in the inspector.
		/// </summary>
		[SerializeField]
		private EncounterEvent stopParticleSystemsAt;

		[SerializeField]
		private EncounterEvent destroyAt = EncounterEvent.DeadZoneEnd;

		/// <summary>
		/// Indexed by the integer value of EncounterEvent; an empty entry, or an event past the end
		/// of the array, sends nothing.
		/// </summary>
		[SerializeField]
		private string[] messagesToSend = null;

		private GameObject spawnedInstance;
		public GameObject Instance { get { return spawnedInstance; } }

		public override void OnDeadZoneStart(AbstractEncounter encounter)
		{
			HandleEncounterEvent(encounter, EncounterEvent.DeadZoneStart);
		}

		public override void OnEncounterReached(AbstractEncounter encounter)
		{
			HandleEncounterEvent(encounter, EncounterEvent.EncounterReached);
		}

		public override void OnEncounterLeft(AbstractEncounter encounter)
		{
			HandleEncounterEvent(encounter, EncounterEvent.EncounterLeft);
		}

		public override void OnDeadZoneEnd(AbstractEncounter encounter)
		{
			HandleEncounterEvent(encounter, EncounterEvent.DeadZoneEnd);
		}

		public override void OnResting(AbstractEncounter encounter, bool resting)
		{
			HandleEncounterEvent(encounter, resting ? EncounterEvent.HeroResting : EncounterEvent.HeroStopResting);
		}

		private void HandleEncounterEvent(AbstractEncounter encounter, EncounterEvent @event)
		{
			// Spawn runs first and destroy last, so if spawnAt and destroyAt name the same event,
			// the instance is created, messaged and returned to the pool within a single call.
			TrySpawnEffect(encounter, @event);
			TrySpawnedInstanceSendMessage(encounter, @event);
			TryStopParticleSystems(encounter, @event);
			TryDestroyEffect(encounter, @event);
		}

		private void TrySpawnEffect(AbstractEncounter encounter, EncounterEvent @event)
		{
			if (spawnAt == @event)
			{
				SpawnEffect();
			}
		}

		public void SpawnEffect()
		{
			if (effectPrefab != null)
			{
				if (spawnedInstance == null)
				{
					spawnedInstance = GameObjectPool.Instantiate(effectPrefab);

					if (layer != null)
					{
						spawnedInstance.transform.parent = layer.OffsetTransform;
						
						// Passing true also collects inactive children, so disabled renderers get
						// the group settings as well.
						Renderer[] renderers = spawnedInstance.GetComponentsInChildren<Renderer>(true);
						
						for (int i = 0; i < renderers.Length; ++i)
						{
							layer.ApplyGroupSettings(renderers[i]);
						}
					}
					
					// Set after any parenting, so the offset is relative to the new parent; z is
					// always 0.
					spawnedInstance.transform.localPosition = new Vector3(localSpawningOffset.x, localSpawningOffset.y);
				}
				else
				{
					Debug.LogError("Effect already spawned.");
				}
			}
			else
			{
				Debug.LogError("EffectPrefab must not be null!");
			}
		}

		private void TrySpawnedInstanceSendMessage(AbstractEncounter encounter, EncounterEvent @event)
		{
			if (messagesToSend != null && messagesToSend.Length > (int)@event)
			{
				string message = messagesToSend[(int)@event];

				if (!string.IsNullOrEmpty(message))
				{
					SpawnedInstanceSendMessage(message);
				}
			}
		}

		public void SpawnedInstanceSendMessage(string message)
		{
			if (spawnedInstance != null)
			{
				// Reaches the instance and all its children, and a message that no component
				// receives does not raise an error.
				spawnedInstance.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Debug.LogError("Instance must be spawned!");
			}
		}

		private void TryDestroyEffect(AbstractEncounter encounter, EncounterEvent @event)
		{
			if (destroyAt == @event)
			{
				DestroyEffect();
			}
		}

		public void DestroyEffect()
		{
			if (spawnedInstance != null)
			{
				GameObjectPool.ReturnToPool(spawnedInstance);
				// Clearing the reference lets a later SpawnEffect create a new instance instead of
				// logging "Effect already spawned".
				spawnedInstance = null;
			}
			else
			{
				Debug.LogError("Instance not spawned or already destroyed!");
			}
		}

		private void TryStopParticleSystems(AbstractEncounter encounter, EncounterEvent @event)
		{
			if (stopParticleSystemsAt == @event)
			{
				StopParticleSystems();
			}
		}

		public void StopParticleSystems()
		{
			if (spawnedInstance != null)
			{
				// No includeInactive flag is passed, so particle systems on inactive children are
				// not found.
				ParticleSystem[] particleSystems = spawnedInstance.GetComponentsInChildren<ParticleSystem>();

				if (particleSystems.Length > 0)
				{
					for (int i = 0; i < particleSystems.Length; ++i)
					{
            // Only emission is turned off, so particles already alive finish their lifetime
            // instead of vanishing.
            particleSystems[i].enableEmission = false;
          }
				}
        else
				{
					Debug.LogError("No particle system found!");
				}
			}
			else
			{
				Debug.LogError("Instance not spawned or already destroyed!");
			}
		}
	}
}

/*
 * Builds a live buff from a BuffSettings asset. The constructor asks each settings component for a
 * record and keeps the non-null ones, then InitializeComponents creates one controller per
 * settings component, paired with its record by Guid. Initialize, Start, Resume, Stop and Update
 * pass their source to every controller in list order. Start also stamps the start and end times
 * from the game clock, and Update reports whether the buff should stay active. Controllers are not
 * serialized, so OnDeserialized rebuilds them from the loaded settings and records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using elbeRo.Database;
using elbeRo.Serialization;
using Caravan.GameTime;

namespace Caravan.Buffs
{
    [Serializable, DataContract]
    public class BuffRecord : SerializedUnique
    {
        [DataMember, SerializeField] private AssetRef<BuffSettings> buffSettingsRef;
        [SerializeField, DataMember] private CaravanTime startTime;
        [DataMember, SerializeField] private CaravanTime endTime;
        /// <summary>
        /// Never saved; rebuilt in the constructor and again after deserialization from
        /// Settings.Components and componentRecords.
        /// </summary>
        [NonSerialized, IgnoreDataMember] private List<IBuffController> componentControllers;
        /// <summary>
        /// Holds one entry per settings component whose CreateRecord returned a record, so this
        /// list can be shorter than Settings.Components.
        /// </summary>
        [DataMember, SerializeField] private List<BuffComponentRecord> componentRecords = new List<BuffComponentRecord>();

        public BuffRecord(BuffSettings settings)
        {
            buffSettingsRef = settings;

            // The loop uses i as the bound and count as the index.
            for (int i = settings.Components.Count, count = 0; count < i; ++count)
            {
                BuffComponentRecord record = settings.Components[count].CreateRecord();
                // Components that return no record are skipped; their controllers later receive a
                // null record.
                if (record)
                {
                    componentRecords.Add(record);
                }
            }

            // This must come after the records are collected, because each controller is handed
            // the record that matches its component's Guid.
            InitializeComponents();
        }

        [IgnoreDataMember]
        public BuffSettings Settings { get { return buffSettingsRef.Asset; } }

        [IgnoreDataMember]
        public CaravanTime StartTime { get { return startTime; } }

        [IgnoreDataMember]
        public CaravanTime EndTime { get { return endTime; } }

        [IgnoreDataMember]
        public List<IBuffController> ComponentControllers { get { return componentControllers; } }

        [IgnoreDataMember]
        public bool IsNegative { get { return this.Settings.EffectType == BuffEffectType.Negative; } }

        [IgnoreDataMember]
        public bool IsPositive { get { return this.Settings.EffectType == BuffEffectType.Positive; } }

        /// <summary>
        /// Passes the source to the controllers without touching the start or end time.
        /// </summary>
        public void Initialize(IBuffSource source)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                this.componentControllers[count].Initialize(source);
            }
        }

        /// <summary>
        /// The end time is the current game time plus the settings' Duration. For example, a clock
        /// at T with duration D gives an end time of T+D, which Update compares against for
        /// Duration buffs.
        /// </summary>
        public void Start(IBuffSource source)
        {
            this.startTime = MonoBehaviourSingleton<GameTimeManager>.Instance.Time;
            this.endTime = this.startTime + this.buffSettingsRef.Asset.Duration;

            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                this.componentControllers[count].Start(source);
            }
        }

        /// <summary>
        /// Leaves the saved start and end times as they are, so a loaded buff keeps its original
        /// end time.
        /// </summary>
        public void Resume(IBuffSource source)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                this.componentControllers[count].Resume(source);
            }
        }

        public void Stop(IBuffSource source)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                this.componentControllers[count].Stop(source);
            }
        }

        /// <summary>
        /// Every controller is updated first. The return value says whether to keep the buff: a
        /// Duration buff stays while the clock is strictly before endTime, Infinite and Duel buffs
        /// always stay, and any other execution value ends the buff.
        /// </summary>
        public bool Update(IBuffSource source)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                this.componentControllers[count].Update(source);
            }

            switch (this.Settings.Execution)
            {
                case BuffExecution.Duration:
                    {
                        var currentTime = MonoBehaviourSingleton<GameTimeManager>.Instance.Time;
                        return currentTime < this.endTime;
                    }
                case BuffExecution.Infinite:
                case BuffExecution.Duel:
                    {
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any controller reports the target, and false when there are no
        /// controllers.
        /// </summary>
        public bool DoesAffect(IBuffTarget target)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                if (componentControllers[count].DoesAffect(target))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the controllers that currently affect the target are asked to drop it.
        /// </summary>
        public void RemoveAffectedTarget(IBuffTarget target)
        {
            for (int i = componentControllers.Count, count = 0; count < i; ++count)
            {
                IBuffController controller = componentControllers[count];
                if (controller.DoesAffect(target))
                {
                    controller.RemoveAffectedTarget(target);
                }
            }
        }

        /// <summary>
        /// Returns the first record, in record order, that is a T or derives from it; returns null
        /// if none is.
        /// </summary>
        public T GetComponent<T>() where T : BuffComponentRecord
        {
            for (int i = componentRecords.Count, count = 0; count < i; ++count)
            {
                // The `as` cast yields null for records of other types, so the truth check skips
                // them.
                T component = componentRecords[count] as T;
                if (component)
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// Always returns a new list, which is empty when nothing matches.
        /// </summary>
        public List<T> GetComponents<T>() where T : BuffComponentRecord
        {
            List<T> list = new List<T>();
            for (int i = componentRecords.Count, count = 0; count < i; ++count)
            {
                T component = componentRecords[count] as T;
                if (component)
                {
                    list.Add(component);
                }
            }

            return list;
        }

        /// <summary>
        /// Called from both the constructor and OnDeserialized; once controllers exist, a repeat
        /// call does nothing.
        /// </summary>
        private void InitializeComponents()
        {
            // DataContract deserialization does not run field initializers, so loaded data without
            // records would leave this list null.
            if (componentRecords == null)
            {
                componentRecords = new List<BuffComponentRecord>();
            }

            if (componentControllers == null)
            {
                componentControllers = new List<IBuffController>();
                
                List<AbstractBuffComponent> components = this.Settings.Components;
                for (int i = components.Count, count = 0; count < i; ++count)
                {
                    BuffComponentRecord componentRecord = GetRecordForComponent(components[count].Guid);
                    // A controller is created for every settings component, in settings order,
                    // even when no record matched and componentRecord is null.
                    this.ComponentControllers.Add(components[count].CreateController(this, componentRecord));
                }
            }
        }

        /// <summary>
        /// Searches linearly and returns the first record whose Guid matches, or null. Unlike
        /// GetBuffComponentRecord, it does not skip null entries.
        /// </summary>
        private BuffComponentRecord GetRecordForComponent(string componentGuid)
        {
            for (int i = componentRecords.Count, count = 0; count < i; ++count)
            {
                if (componentRecords[count].ComponentGuid == componentGuid)
                {
                    return componentRecords[count];
                }
            }

            return null;
        }

        /// <summary>
        /// Get the buff component record from this buff for
        /// the specified buff component
        /// </summary>
        public BuffComponentRecord GetBuffComponentRecord(AbstractBuffComponent component)
        {
            for (int i = 0; i < componentRecords.Count; i++)
            {
                // Null entries are skipped before their Guid is read.
                if (componentRecords[i] && componentRecords[i].ComponentGuid == component.Guid)
                {
                    return componentRecords[i];
                }
            }

            return null;
        }

        /// <summary>
        /// These static predicates take a buff and return a bool, so they can be passed as filters;
        /// AllPredicate accepts every buff.
        /// </summary>
        public static bool IsBuffNegative(BuffRecord buff)
        {
            return buff.Settings.EffectType == BuffEffectType.Negative;
        }

        public static bool IsBuffPositive(BuffRecord buff)
        {
            return buff.Settings.EffectType == BuffEffectType.Positive;
        }

        public static bool AllPredicate(BuffRecord buff)
        {
            return true;
        }

        /// <summary>
        /// Runs after DataContract deserialization has filled the saved fields, which recreates the
        /// unsaved controllers.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext sc)
        {
            InitializeComponents();
        }
    }
}

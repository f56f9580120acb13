using Caravan.Agent;
using elbeRo.Serialization;

namespace Caravan.Buffs
{
    /// <summary>
    /// This base buff subcomponent controller class handles the component functionality in the world and in encounters
    /// </summary>
    /// <typeparam name="TSource">The agent (hero or caravan) which the buff is aplied to (hero with the items)</typeparam>
    /// <typeparam name="TTarget">The target agent or building which is affected by the buff.
    /// Only applies to subcomponents which affect a target (buildings or agents) - Which means status effect sub components do not use this.</typeparam>
    public abstract class AbstractBuffComponentController<TSource, TTarget> : IBuffController
        where TSource : class, IBuffSource
        where TTarget : class, IBuffTarget
    {
        /// <summary>
        /// These are set once in the constructor and shared by every derived controller.
        /// </summary>
        protected BuffRecord record;
        protected BuffComponentRecord componentRecord;
        protected AbstractBuffComponent buffSettings;

        /// <summary>
        /// The Internal hooks receive whatever the "as" cast below produced. This is null when the
        /// source or target is not of the expected type.
        /// </summary>
        protected abstract void InitializeInternal(TSource agent);
        protected abstract void StartInternal(TSource agent);
        protected abstract void ResumeInternal(TSource agent);
        protected abstract void StopInternal(TSource agent);
        protected abstract void UpdateInternal(TSource agent);
        protected abstract bool DoesAffectInternal(TTarget agent);
        protected abstract void RemoveAffectedTargetInternal(TTarget agent);

        public AbstractBuffComponentController(BuffRecord buffRecord, AbstractBuffComponent settings, BuffComponentRecord componentRecord)
        {
            this.buffSettings = settings;
            this.record = buffRecord;
            this.componentRecord = componentRecord;
        }

        public void Initialize(IBuffSource source)
        {
            // The "as" cast never throws. A source of a different type reaches the hook as null.
            InitializeInternal(source as TSource);
        }

        public void Start(IBuffSource source)
        {
            StartInternal(source as TSource);
        }

        public void Resume(IBuffSource source)
        {
            ResumeInternal(source as TSource);
        }

        public void Stop(IBuffSource source)
        {
            StopInternal(source as TSource);
        }

        public void Update(IBuffSource source)
        {
            UpdateInternal(source as TSource);
        }

        public bool DoesAffect(IBuffTarget target)
        {
            // Same cast rule for targets: a mismatched target arrives as null.
            return DoesAffectInternal(target as TTarget);
        }

        public void RemoveAffectedTarget(IBuffTarget target)
        {
            RemoveAffectedTargetInternal(target as TTarget);
        }
    }
}

namespace Caravan.Buffs
{
    /// <summary>
    /// Applies one component of a buff in the game. A <see cref="BuffRecord"/> holds one controller per component of its
    /// <see cref="BuffSettings"/> and forwards its life cycle to them.
    /// </summary>
    public interface IBuffController
    {
        void Initialize(IBuffSource source);
        void Start(IBuffSource source);
        void Resume(IBuffSource source);
        void Stop(IBuffSource source);
        void Update(IBuffSource source);
        bool DoesAffect(IBuffTarget target);
        void RemoveAffectedTarget(IBuffTarget target);
    }
}

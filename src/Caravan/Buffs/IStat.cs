namespace Caravan.Buffs
{
    /// <summary>
    /// A stat whose value buffs change through <see cref="Affector"/>s.
    /// </summary>
    public interface IStat
    {
        void AddAffector(Affector affector);
        void RemoveAffector(Affector affector);
    }
}

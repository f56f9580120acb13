namespace Caravan.Buffs
{
    /// <summary>
    /// Changes the value of a stat: gets the value so far and returns the changed value.
    /// </summary>
    public delegate object Affector(object value);
}

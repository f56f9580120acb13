namespace elbeRo.Statemachine
{
    /// <summary>
    /// Marks a condition that can be added to the transitions of any statemachine.
    /// </summary>
    public interface IStatemachineCondition
    {
    }
}

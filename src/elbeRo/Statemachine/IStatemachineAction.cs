namespace elbeRo.Statemachine
{
    /// <summary>
    /// Marks an action that can be added to the states of any statemachine.
    /// </summary>
    public interface IStatemachineAction
    {
    }
}

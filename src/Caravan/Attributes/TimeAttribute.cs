using System;

namespace Caravan.Attributes
{
    /// <summary>
    /// Marks a field as a time parameter
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TimeAttribute : elbeRo.Statemachine.ParameterAttribute
    {
    }
}

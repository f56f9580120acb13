/*
 * Declares a hook that may rewrite an assembly name and type name in place.
 */
namespace elbeRo.Serialization
{
	public abstract class AbstractCustomSerializationTypeReplacer
	{
		public abstract bool ReplaceType(ref string assemblyName, ref string typeName);
	}
}

/*
 * String-keyed value bag handed to conditions. Get returns default(T) for an absent key, and the
 * pool hook empties the bag for reuse.
 */
using System.Collections.Generic;

namespace Caravan.Encounter.Conditions
{
	public class ConditionContext : Dictionary<string, object>, IPoolObject
	{
		public T Get<T>(string name)
		{
			object obj;
			
			if (TryGetValue(name, out obj))
			{
				return (T)obj;
			}
			
			return default(T);
		}
		
		public void OnReturnedToPool()
		{
			Clear();
		}
	}
}

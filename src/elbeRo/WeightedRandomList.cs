using System.Collections.Generic;

namespace elbeRo
{
	/// <summary>
	/// Picks items with a probability proportional to their <see cref="IHasRandomWeight.RandomWeight"/>.
	/// </summary>
	public class WeightedRandomList<T> where T : IHasRandomWeight
	{
		private readonly List<T> items;
		private readonly List<float> cumulativeWeights;
		private float totalWeight;

		public WeightedRandomList(IEnumerable<T> items)
		{
			this.items = new List<T>();
			cumulativeWeights = new List<float>();

			if (items != null)
			{
				foreach (T item in items)
				{
					if (item == null || item.RandomWeight <= 0f)
						continue;

					totalWeight += item.RandomWeight;
					this.items.Add(item);
					cumulativeWeights.Add(totalWeight);
				}
			}
		}

		/// <summary>
		/// Returns the item at the position value (0..1) of the summed weights, or default(T) if no item has a weight.
		/// </summary>
		public T GetItem(float value)
		{
			int count = items.Count;
			if (count == 0)
				return default(T);

			float position = value * totalWeight;
			for (int i = 0; i < count; i++)
			{
				if (position < cumulativeWeights[i])
					return items[i];
			}

			return items[count - 1];
		}
	}
}

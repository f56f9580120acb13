/// <summary>
/// Helpers on arrays.
/// </summary>
public static class ArrayExtension
{
	/// <summary>
	/// Puts the elements of the array in a random order (Fisher-Yates, with UnityEngine.Random).
	/// </summary>
	public static void Shuffle<T>(this T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}
}

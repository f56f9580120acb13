using System;
using UnityEngine;

namespace Caravan.Encounter
{
	/// <summary>
	/// A point inside an encounter where agents are spawned, identified by its guid.
	/// </summary>
	[AddComponentMenu("Caravan/Encounter/Spawnpoint")]
	public class Spawnpoint : CachedMonoBehaviour
	{
		/// <summary>
		/// How a spawned object is mirrored.
		/// </summary>
		[Flags]
		public enum FlipMode
		{
			None = 0,
			X = 1 << 0,
			Y = 1 << 1,
		}

		[SerializeField]
		[HideInInspector]
		private string guid;

		public string Guid => guid;
	}
}

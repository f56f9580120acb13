using System;

using UnityEngine;

using elbeRo;

using Caravan.Agent;
using Caravan.Buffs;

namespace Caravan.ItemSystem.Extensions
{
	/// <summary>
	/// An extension that is designed to add a Consumable component to an item.
	/// </summary>
	[AddComponentMenu("Consumable"), DisallowMultipleComponent(typeof(Consumable))]
	public class Consumable : ItemExtension
	{
		[SerializeField, VerifyContiguous()]
		private BuffSettings[] buffs;

		/// <summary>
		/// ~0 sets every flag, so by default any hero profession may use this consumable.
		/// </summary>
		[EnumFlagMask()]
		[SerializeField]
		private HeroProfessionType profession = (HeroProfessionType)~0;

		[SerializeField]
		private AudioObject soundEffect;

		/// <summary>
		/// Gets the number of buffs this consumable can apply.
		/// </summary>
		/// <value>The number of buffs.</value>
		public int NumBuffs { get { return buffs.Length; } }

		/// <summary>
		/// Gets the consumable item's profession. This is used to filter heroes when they attempt to use an item.
		/// </summary>
		/// <value>The profession.</value>
		public HeroProfessionType Profession { get { return profession; } }

		public AudioObject SoundEffect { get { return soundEffect; } }

		/// <summary>
		/// Gets the buff at the given index.
		/// </summary>
		/// <returns>The buff at index.</returns>
		/// <param name="index">Index.</param>
		public BuffSettings GetBuffAt(int index)
		{
			// Valid indexes run from 0 to NumBuffs - 1; others throw IndexOutOfRangeException.
			return buffs[index];
		}
	}
}

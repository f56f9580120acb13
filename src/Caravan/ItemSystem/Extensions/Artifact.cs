using System;
using UnityEngine;

using elbeRo;

using Caravan.Agent;
using Caravan.Buffs;

namespace Caravan.ItemSystem.Extensions
{
	/// <summary>
	/// A concrete implementation of an item extension. This specific extension is designed for artifacts. These are effectively items
	/// that are more of a one-time use and take up space in the artifact item slots exclusively, preventing their usage as trading goods.
	/// </summary>
	[AddComponentMenu("Artifact"), DisallowMultipleComponent(typeof(Artifact))]
	public class Artifact : ItemExtension
	{
		public enum ArtifactType
		{
			Default,
			Staff
		}

		[Serializable]
		public class LayeredSkin
		{
			public string skinName;
			/// <summary>
			/// ~0 sets every flag, so by default the attachment applies to all skin types.
			/// </summary>
			[EnumFlagMask()]
			public SpineSkinType skinType = (SpineSkinType)~0;
		}

		/// <summary>
		/// The inspector keeps rank between 1 and 12.
		/// </summary>
		[SerializeField, Clamp(1, 12)]
		private int rank;

		[SerializeField]
		private ArtifactRarity rarity;

		/// <summary>
		/// ~0 sets every flag, so by default any hero profession may equip this artifact.
		/// </summary>
		[EnumFlagMask()]
		[SerializeField]
		private HeroProfessionType profession = (HeroProfessionType)~0;

		[SerializeField]
		private ArtifactRange range;

		[SerializeField]
		private bool visible;

		[SerializeField]
		private Sprite sprite;

		[SerializeField]
		private SkeletonDataAsset spineSkeleton;

		/// <summary>
		/// Attachments name skins together with a skin-type mask; layeredSkins holds plain skin
		/// names.
		/// </summary>
		[SerializeField]
		private LayeredSkin[] attachments;

		[SerializeField]
		private string[] layeredSkins;

		[SerializeField]
		private BuffSettings buff;

		/// <summary>
		/// Default unless set to Staff in the inspector.
		/// </summary>
		[SerializeField]
		private ArtifactType type = ArtifactType.Default;

		/// <summary>
		/// Gets this artifact's item rank.
		/// </summary>
		/// <value>The rank.</value>
		public int Rank { get { return rank; } }

		/// <summary>
		/// Gets this artifact's item rarity.
		/// </summary>
		/// <value>The rarity.</value>
		public ArtifactRarity Rarity { get { return rarity; } }

		/// <summary>
		/// Gets this artifact's item profession with which is used to filter which hero it can be equipped on.
		/// </summary>
		/// <value>The profession.</value>
		public HeroProfessionType Profession { get { return profession; } }

		/// <summary>
		/// Gets this artifact's item range.
		/// </summary>
		/// <value>The range.</value>
		public ArtifactRange Range { get { return range; } }

		/// <summary>
		/// Gets whether or not this artifact should be visible on the player's hero agent.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool Visible { get { return visible; } }

		/// <summary>
		/// Gets this artifact's sprite icon.
		/// </summary>
		/// <value>The sprite.</value>
		public Sprite Sprite { get { return sprite; } }

		/// <summary>
		/// Gets this artifact's buff setting.
		/// </summary>
		/// <value>The buff.</value>
		public BuffSettings Buff { get { return buff; } }

		/// <summary>
		/// Gets the artifact spine layered skins to which this artifact will be attached.
		/// </summary>
		/// <value>The layered skins.</value>
		public string[] LayeredSkins { get { return layeredSkins; } }

		/// <summary>
		/// Gets the artifact spine attachments.
		/// </summary>
		/// <value>The artifact's head attachment.</value>
		public LayeredSkin[] Attachments { get { return attachments; } }

		/// <summary>
		/// Gets the type of the weapon.
		/// </summary>
		/// <value>The type.</value>
		public ArtifactType Type { get { return type; } }
	}
}

/*
 * Base for conditions tied to one serialized quest asset, which is exposed read-only through
 * Quest.
 */
using UnityEngine;
using Caravan.QuestSystem;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("")]
	public class QuestCondition : MapElementCondition
	{
		[SerializeField]
		protected QuestAsset quest;
		
		public QuestAsset Quest { get { return quest; } }
	}
}

using UnityEngine;

namespace Caravan.Agent {
	/// <summary>
	/// A script component holding the profession specific components and informations for heroes of such profession.  
	/// </summary>
	[AddComponentMenu ("Class/Hero/Sage")]
	public class SageProfession : HeroBehaviour {

		#region abstract_impl

		/// <summary>
		/// Constant tag; every profession component reports its own fixed HeroProfessionType value.
		/// </summary>
		public override HeroProfessionType ProfessionType {
			get { return HeroProfessionType.Sage; }
		}

		#endregion
	}
}

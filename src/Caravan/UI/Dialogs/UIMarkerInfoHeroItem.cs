/*
 * Shows one localized line of text in a marker info list row; UIMarkerInfoDialog passes the text
 * into UpdateData.
 */
using UnityEngine;

namespace Caravan.UI.Dialogs {
	[AddComponentMenu("Caravan/UI/Dialogs/MarkerInfo Hero Item")]
	public class UIMarkerInfoHeroItem : CachedMonoBehaviour {
        [elbeRo.VerifyNotNull][SerializeField] private UILabel label;

        #region Public Methods

        public void UpdateData(string text) {
            label.text = text;
        }
        #endregion
    }
}

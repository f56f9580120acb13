/*
 * Shows one dialog answer as a label row: UpdateData stores the answer and sets the label's text
 * and color, hover toggles a highlight container, and localization or pooling re-applies or resets
 * that state.
 */
using UnityEngine;

using Caravan.DialogSystem;

using elbeRo;

namespace Caravan.UI.Dialogs {
    [AddComponentMenu("Caravan/UI/DialogBox Answer Button")]
    public class UIDialogBoxAnswerButton : CachedMonoBehaviour {

        [SerializeField, VerifyNotNull]
        public UILabel textLabel;

        [SerializeField, VerifyNotNull]
        public GameObject hoverContainer;

        DialogAnswer currentAnwer;
        Color? defaultColor;

        public DialogAnswer Answer
        {
	        get { return this.currentAnwer; }
        }

        protected override void Awake() {
            base.Awake();

            NGUITools.SetActive(this.hoverContainer, false);
        }

        public void UpdateData(DialogAnswer answer)
        {
            // The label's own color is captured only on the first call, so a custom answer color
            // never becomes the fallback.
            if (defaultColor == null) {
                defaultColor = textLabel.color;
            }
            this.currentAnwer = answer;
            textLabel.color = answer.UseCustomColor ? Answer.CustomColor : (Color)(defaultColor);
            textLabel.text = answer.GetLocalizedText();
            // Sends UpdateAnchors to this object and its children so layouts follow the new text;
            // objects lacking it are skipped.
            cachedGameObject.BroadcastMessage("UpdateAnchors", null, SendMessageOptions.DontRequireReceiver);
        }

        public void OnHover(bool hover)
        {
            NGUITools.SetActive(this.hoverContainer, hover);
        }

        void OnLocalize(Localizer localizer) {
            this.UpdateData(currentAnwer);
        }

        void OnReturnedToPool() {
            // If UpdateData never ran, the label keeps its current color.
            this.textLabel.color = (this.defaultColor != null) ? (Color)this.defaultColor : this.textLabel.color;
            
            NGUITools.SetActive(this.hoverContainer, false);
        }

    }

}

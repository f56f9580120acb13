using System;

namespace Caravan.UI.Dialogs
{
    /// <summary>
    /// A button of a <see cref="UIMessageBox"/>: its label (a localization key, or a text already localized) and
    /// what happens when it is clicked.
    /// </summary>
    public class ButtonCallback
    {
        /// <summary>
        /// The label of the button.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Called when the button is clicked, after the message box started to hide; may be null.
        /// </summary>
        public Action Callback { get; private set; }

        public ButtonCallback(string label, Action callback = null)
        {
            Label = label;
            Callback = callback;
        }
    }
}

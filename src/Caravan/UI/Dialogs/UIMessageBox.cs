using System;
using System.Collections.Generic;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
    /// <summary>
    /// A modal message: a headline, a text and a row of buttons. A click on a button hides the box and then calls
    /// the button's callback.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Dialogs/Message Box")]
    public class UIMessageBox : AbstractDialog<UIMessageBox>
    {
        #region Inspector

        [VerifyNotNull]
        [SerializeField]
        [Header("Texts")]
        private UILabel headlineLabel;

        [VerifyNotNull]
        [SerializeField]
        private UILabel textLabel;

        [VerifyNotNull]
        [SerializeField]
        [Header("Buttons")]
        [Tooltip("A button with a label in its children; one instance is made for each button of the message")]
        private GameObject buttonPrefab;

        [VerifyNotNull]
        [SerializeField]
        private UIGrid buttonGrid;

        #endregion

        private string headlineKey;
        private string textKey;
        private bool showCloseButton;
        private bool useBackButton;
        private ButtonCallback[] buttonCallbacks;

        private readonly List<GameObject> buttons = new List<GameObject>();

        /// <summary>
        /// Whether Escape (or Cancel) closes the message box without a button.
        /// </summary>
        public override bool UseBackButton
        {
            get { return useBackButton; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            NGUITools.SetActive(buttonPrefab, false);
        }

        /// <summary>
        /// Shows the localized headline and text with one button for each of buttonCallbacks. showCloseButton shows
        /// the dialog's close button, useBackButton lets Escape close the box; closing so calls no button callback.
        /// </summary>
        public void Show(string headlineKey, string textKey, bool showCloseButton, bool useBackButton, Action onHide, Action onCompleted, params ButtonCallback[] buttonCallbacks)
        {
            this.headlineKey = headlineKey;
            this.textKey = textKey;
            this.showCloseButton = showCloseButton;
            this.useBackButton = useBackButton;
            this.buttonCallbacks = buttonCallbacks;

            ShowInternal(onHide, onCompleted);
        }

        public override void UpdateData()
        {
            headlineLabel.text = Localizer.Get(headlineKey);
            textLabel.text = Localizer.Get(textKey);

            if (closeButton)
            {
                NGUITools.SetActive(closeButton, showCloseButton);
            }

            ClearButtons();

            if (buttonCallbacks != null)
            {
                for (int i = 0; i < buttonCallbacks.Length; i++)
                {
                    ButtonCallback buttonCallback = buttonCallbacks[i];

                    GameObject button = GameObjectPool.Instantiate(buttonPrefab, buttonGrid.transform);
                    button.transform.localPosition = Vector3.zero;
                    NGUITools.SetActive(button, true);

                    UILabel label = button.GetComponentInChildren<UILabel>();
                    if (label)
                    {
                        label.text = Localizer.Get(buttonCallback.Label);
                    }

                    UIEventListener.Get(button).onClick = delegate(GameObject go)
                    {
                        HandleButtonClickedEvent(buttonCallback);
                    };

                    buttons.Add(button);
                }
            }

            buttonGrid.Reposition();
        }

        private void ClearButtons()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                UIEventListener.Get(buttons[i]).onClick = null;
                GameObjectPool.ReturnToPool(buttons[i]);
            }
            buttons.Clear();
        }

        private void HandleButtonClickedEvent(ButtonCallback buttonCallback)
        {
            if (Hide() && buttonCallback.Callback != null)
            {
                buttonCallback.Callback();
            }
        }
    }
}

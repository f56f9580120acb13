using System;
using elbeRo;
using UnityEngine;

namespace Caravan.UI
{
    /// <summary>
    /// A row of toggle buttons of which exactly one is selected (tabs, categories). A click on a button selects
    /// it and raises OnToggle; setting SelectedIndex from code only updates the buttons.
    /// </summary>
    [AddComponentMenu("Caravan/UI/Toggle Group")]
    public class ToggleGroup : CachedMonoBehaviour
    {
        [SerializeField, VerifyNotEmpty]
        private GameObject[] toggles;

        [SerializeField, Tooltip("Shown on the selected toggle, hidden on the others (same order as the toggles)")]
        private GameObject[] selectedStates;

        private int selectedIndex;

        /// <summary>
        /// Raised when the player selects another toggle.
        /// </summary>
        public event Action<ToggleGroup> OnToggle;

        /// <summary>
        /// The index of the selected toggle.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                UpdateToggles();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < toggles.Length; i++)
            {
                UIEventListener.Get(toggles[i]).onClick += HandleToggleClicked;
            }

            UpdateToggles();
        }

        private void HandleToggleClicked(GameObject toggle)
        {
            int index = Array.IndexOf(toggles, toggle);
            if (index == selectedIndex)
            {
                return;
            }

            SelectedIndex = index;

            if (OnToggle != null)
            {
                OnToggle(this);
            }
        }

        private void UpdateToggles()
        {
            for (int i = 0; i < selectedStates.Length; i++)
            {
                NGUITools.SetActive(selectedStates[i], i == selectedIndex);
            }
        }
    }
}

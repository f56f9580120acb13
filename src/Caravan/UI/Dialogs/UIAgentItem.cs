/*
 * Shows an agent portrait that can be dragged, with an optional health bar and a dismiss button.
 * Hovering highlights the agent in the world, and clicking focuses the camera on it. Dismissing
 * asks for confirmation and then removes the agent from its sub-caravan. An agent that is a quest
 * member, or whose hero is one, can be neither dismissed nor dragged. The highlight is cleared
 * when the item is disabled or returned to the pool, so a reused item does not leave an agent
 * highlighted.
 */
using elbeRo;
using UnityEngine;

namespace Caravan.UI.Dialogs {
    using Agent;
    using Rendering;
    using UI.Tooltip;

    [AddComponentMenu("Caravan/UI/Dialogs/Hero Info: Agent Item")]
    public class UIAgentItem : UICaravanDragDropItem {
        
        [SerializeField]
        private UISprite image;

        [SerializeField]
        private UISprite healthBar;

        [SerializeField]
        private GameObject dismissButton;

        public AgentRecord AgentRecord { get; private set; }

        /// <summary>
        /// Returns true when there is no AgentRecord. Otherwise returns false if the agent or its
        /// hero is a quest member.
        /// </summary>
        private bool ShouldShowDismissButton {
            get {
                if (AgentRecord) {
                    if (AgentRecord.IsQuestMember) {
                        return false;
                    }
                    var hero = AgentRecord.GetHero();
                    if (hero && hero.IsQuestMember) {
                        return false;
                    }
                }
                return true;
            }
        }

        private bool IsDraggable { get { return ShouldShowDismissButton; } }
        
        protected override void Awake() {
            base.Awake();
            UIEventListener.Get(dismissButton).onClick = HandleDismissButtonClickEvent;
        }

        protected override void OnDisable() {
            if (AgentRecord && AgentRecord.Agent) {
                AgentRecord.Agent.Highlight(false);
            }
            base.OnDisable();
        }

        public void UpdateData(AgentRecord agentRecord) {
            AgentRecord = agentRecord;
            image.ApplySerializedSprite(AgentRecord.Settings.PortraitImage);
            if (healthBar) {
                // Both values are cast to float so the fraction survives; for example, 30 health
                // of 40 gives 0.75.
                healthBar.fillAmount = (float) agentRecord.Health / (float) agentRecord.MaxHealth;
            }
            NGUITools.SetActive(dismissButton, ShouldShowDismissButton);
            interactable = IsDraggable;
        }

        protected override void OnDragDropEnd() {
            base.OnDragDropEnd();
            NGUITools.SetActive(dismissButton, ShouldShowDismissButton);
        }

        /// <summary>
        /// The dismiss button is hidden while dragging; OnDragDropEnd restores it according to the
        /// quest-member rule.
        /// </summary>
        protected override void OnDragDropStart() {
            base.OnDragDropStart();
            NGUITools.SetActive(dismissButton, false);
        }

        void OnTooltip(bool show) {
            // Shows the agent tooltip only when show is true and InputHelper reports no input
            // available; every other case clears it.
            if (show && !InputHelper.IsInputAvailable()) {
                UIAgentTooltip.Show(AgentRecord);
            }
            else {
                UIAgentTooltip.Show(null);
            }
        }

        protected override void OnClick() {
            base.OnClick();
            if (AgentRecord && AgentRecord.Agent) {
                AgentRecord.Agent.Highlight(false);
                MonoBehaviourSingleton<CameraController>.Instance.FocusObject(AgentRecord.Agent.transform, true);
            }
        }

        void OnHover(bool isOver) {
            if (AgentRecord && AgentRecord.Agent) {
                AgentRecord.Agent.Highlight(isOver);
            }
        }

        private void HandleDismissButtonClickEvent(GameObject button) {
            // AgentRecord is read when Yes is clicked, not when the box opens; the agent is
            // removed only if it still belongs to a sub-caravan. No closes the box without action.
            MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.DismissAuxiliary", "MessageBox.Text.DismissAuxiliary", false, false, null, null, 
                                                               new ButtonCallback(Localizer.Get("MessageBox.Button.Label.Yes"), () => {
                                                                   var subCaravan = AgentRecord.GetSubCaravan();
                                                                   if (subCaravan) {
                                                                       subCaravan.RemoveAgent(AgentRecord, true);
                                                                   }
                                                               }), 
                                                               new ButtonCallback(Localizer.Get("MessageBox.Button.Label.No")));
        }

        /// <summary>
        /// Clears the highlight and drops the record before the item goes back to the pool for
        /// reuse.
        /// </summary>
        protected override void OnReturnedToPool() {
            if (AgentRecord && AgentRecord.Agent) {
                AgentRecord.Agent.Highlight(false);
            }
            AgentRecord = null;
            base.OnReturnedToPool();
        }
    }
}

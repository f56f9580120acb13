/*
 * Shows a quest's reward: the quest name, the experience and credit amounts, and one grid entry
 * plus one particle effect for each reward item. Show stores the quest, plays the success sound
 * and hooks the OK button. It then hands ShowInternal two callbacks: one plays the particle effect
 * and then calls onCompleted, the other stops and clears it and then calls onHide. UpdateData
 * reads everything from the stored quest, so it needs Show to have set that quest first. Hide
 * unhooks the OK button before handing over to the base class.
 */
using System;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Quest Reward")]
    public class UIQuestRewardDialog : AbstractDialog<UIQuestRewardDialog>
    {
        #region Inspector

        [HeaderAttribute("Additional Buttons")]
        [SerializeField, VerifyNotNull]
        private GameObject okButton;
        
        [Header("Info")]
        [SerializeField, VerifyNotNull]
        private UISprite image;
        [SerializeField, VerifyNotNull]
        private UILabel nameLabel;
        
        [Header("Reward Credits and XP")]
        [SerializeField, VerifyNotNull]
        private UILabel creditsLabel;
        [SerializeField, VerifyNotNull]
        private UILabel xpLabel;
        [SerializeField, VerifyNotNull]
        private GameObject creditsContainer;
        [SerializeField, VerifyNotNull]
        private GameObject xpContainer;
        [SerializeField, VerifyNotNull]
        private UITable rewardTable;

        [Header("Reward Items")]
        [SerializeField, VerifyNotNull]
        private GameObject rewardItemPrefab;
        [SerializeField, VerifyNotNull]
        private GameObject rewardItemEffectPrefab;
        [SerializeField, VerifyNotNull]
        private UIGrid rewardItemGrid;
        [SerializeField, VerifyNotNull]
        private UIGrid rewardEffectGrid;

        [Header("Sounds")]
        [SerializeField, VerifyNotNull]
        private AudioObject successAudio;

        [Header("Effects")] 
        [SerializeField]
        private ParticleSystem effect;

        #endregion

        /// <summary>
        /// Set by Show. Each Update* method reads the quest name and reward from it.
        /// </summary>
        private QuestRecord quest;
        
        protected override void OnAwake()
        {
            // Both reward prefabs are deactivated after base setup so they act as inactive
            // templates. UpdateRewardItems switches each pooled copy on explicitly.
            base.OnAwake();

            // Setup reward item prefabs.
            NGUITools.SetActive(rewardItemPrefab, false);
            NGUITools.SetActive(rewardItemEffectPrefab, false);
        }

        #region Public Functions

        public void Show(QuestRecord quest, Action onHide = null, Action onCompleted = null)
        {
            this.quest = quest;
            
            // Play sound if available.
            if (successAudio)
            {
                AudioManager.Play(successAudio, null);
            }

            // Add button listeners.
            UIEventListener.Get(okButton).onClick += HandleOkButtonClicked;

            ShowInternal(() =>
            {
                // Play quest effect if available.
                if (effect)
                {
                    effect.Play();
                }
                
                if (onCompleted != null)
                {
                    onCompleted();
                }
            },
            () =>
            {
                // Stop quest effect if available.
                if (effect)
                {
                    effect.Stop();
                    effect.Clear();
                }

                if (onHide != null)
                {
                    onHide();
                }
            });
        }

        public override void UpdateData()
        {
            UpdateInfo();
            UpdateRewardCreditsAndXP();
            UpdateRewardItems();
        }

        public override bool Hide(Action onComplete = null)
        {
            // Remove button listeners.
            UIEventListener.Get(okButton).onClick -= HandleOkButtonClicked;
            
            return base.Hide(onComplete);
        }

        #endregion
        
        #region Eventhandling

        private void HandleOkButtonClicked(GameObject button)
        {
            Hide();
        }

        #endregion

        #region Private Functions

        private void UpdateInfo()
        {
            // The image is hidden on every refresh, and only the name label is filled in.
            NGUITools.SetActive(image.gameObject, false);
            
            nameLabel.text = quest.GetLocalizedName();
        }
        
        private void UpdateRewardCreditsAndXP()
        {
            // Each container is active only for a positive amount, but its label is written either
            // way. For example, Experience 0 with Credits 50 hides the XP row and shows the
            // credits row.
            QuestReward reward = quest.GetQuestReward();

            // Set container active if there is any credits or xp.
            NGUITools.SetActive(xpContainer, reward.Experience > 0);
            // An experience of 120 reads as +120.
            xpLabel.text = "+" + reward.Experience;

            NGUITools.SetActive(creditsContainer, reward.Credits > 0);
            creditsLabel.text = reward.Credits.ToCredits();
            // Lays the table out again so it follows the rows' new active states.
            rewardTable.Reposition();
        }

        private void UpdateRewardItems()
        {
            // Both grids are emptied before filling, so a refresh does not append to entries from
            // an earlier call.
            QuestReward reward = quest.GetQuestReward();

            // Clear items from container.
            rewardItemGrid.ClearItems<UIInventoryItem>(false);
            rewardEffectGrid.ClearItems<ParticleSystem>(false);

            // Each reward item adds one entry to the item grid and one effect to the effect grid,
            // so the two grids grow in step.
            int count = reward.Items.Items.Count;
            for (int i = 0; i < count; i++)
            {
                // The marker record is created or loaded from the item's marker data. Attributes
                // are passed only when OverrideAttributes is set; otherwise null is passed.
                InventoryItem inventoryItem = reward.Items.Items[i];

                // Convert InventoryItem to an ItemRecord that can be interpreted by the game.
                ItemRecord item = new ItemRecord(inventoryItem.Item,
                    null, null, EncounterUtility.CreateOrLoadRecord(inventoryItem.Marker) as MarkerRecord,
                    inventoryItem.OverrideAttributes ? inventoryItem.Attributes : null);

                // Create item prefab.
                GameObject go = GameObjectPool.Instantiate(rewardItemPrefab,
                    rewardItemGrid.transform);
                // Needed because the copy takes the inactive state the template was given in
                // OnAwake.
                go.SetActive(true);

                // Update item entry item.
                var entry = go.GetComponent<UIInventoryItem>();
                entry.UpdateData(item, null, false);
                // Reward entries are for display only and do not react to input.
                entry.interactable = false;

                // Create item effectPrefab.
                go = GameObjectPool.Instantiate(rewardItemEffectPrefab,
                    rewardEffectGrid.transform);
                go.SetActive(true);
            }

            // Both grids are laid out once, after all entries exist, rather than once per item.
            rewardItemGrid.Reposition();
            rewardEffectGrid.Reposition();
        }

        #endregion
    }
}

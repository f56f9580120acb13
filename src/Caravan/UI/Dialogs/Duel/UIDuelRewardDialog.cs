/*
 * Shows the outcome of a finished duel, either a barter or a combat, and applies it when the
 * player confirms. Show stores the DuelResult, switches the win or lose effect on, plays a sound
 * and attaches the OK handler before opening the dialog. UpdateData reads the stored result to
 * fill the headline, the text, and the credit, XP and item rows, so Show must run first.
 * Confirming accepts the barter cart at the discount taken from the final result, or grants the
 * combat reward, and then hides the dialog. Hide detaches the OK handler again.
 */
using Caravan.Duel;
using Caravan.Extensions;
using Caravan.ItemSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
   [AddComponentMenu ("Caravan/UI/Dialogs/Duel: Reward Dialog")]
   public class UIDuelRewardDialog : AbstractDialog<UIDuelRewardDialog>
   {
      [Header ("Additional Buttons")]
      [VerifyNotNull, SerializeField]
      private GameObject okButton;

      [SerializeField, VerifyNotNull]
      private UILabel headlineLabel;
      
      [VerifyNotNull, SerializeField]
      private UILabel successLabel;
      
      [SerializeField, VerifyNotNull]
      private UILabel textLabel;
      
      [Header ("Reward Container")]
      [VerifyNotNull, SerializeField]
      private GameObject xpCreditsContainer;
      [SerializeField, VerifyNotNull]
      private GameObject itemContainer;
      
      [VerifyNotNull, SerializeField]
      private UITable rewardTable;

      [SerializeField, VerifyNotNull, Header ("Reward Credits and XP")]
      private UILabel creditsLabel;

      [SerializeField, VerifyNotNull]
      private UILabel xpLabel;

      [SerializeField, VerifyNotNull]
      private GameObject creditsContainer;

      [VerifyNotNull, SerializeField]
      private GameObject xpContainer;

      [SerializeField, VerifyNotNull]
      private UITable xpCreditsTable;
      
      [VerifyNotNull, SerializeField, Header ("Reward Items")]
      private GameObject rewardItemPrefab;
      
      [VerifyNotNull, SerializeField]
      private GameObject rewardItemEffectPrefab;

      [VerifyNotNull, SerializeField]
      private UIGrid rewardItemGrid;
      
      [VerifyNotNull, SerializeField]
      private UIGrid rewardEffectGrid;
      
      [Header("Sound"), SerializeField, VerifyNotNull]
      private AudioObject successSound;

      [SerializeField, VerifyNotNull]
      private AudioObject failSound;

      [Header("Effects"), VerifyNotNull, SerializeField]
      private GameObject successEffect;

      [SerializeField, VerifyNotNull]
      private GameObject failEffect;

      /// <summary>
      /// Set by Show and read by every fill and accept method; it is null until Show has run.
      /// </summary>
      private DuelResult result;
      
      protected override void OnAwake()
      {
         base.OnAwake();

         // These prefabs act as templates for the pooled clones, so they are hidden here and each
         // clone is activated explicitly.
         NGUITools.SetActive(rewardItemPrefab, false);
         NGUITools.SetActive(rewardItemEffectPrefab, false);
      }

      public void Show(DuelResult result)
      {
         this.result = result;

         if (this.successEffect)
         {
            // In a tie (Combatant.None) neither effect is active.
            successEffect.SetActive(result.Winner == Combatant.Player);
         }
         
         if (this.failEffect)
         {
            failEffect.SetActive(result.Winner == Combatant.Opponent);
         }

         // A tie plays the fail sound, the same as a loss.
         switch (result.Winner)
         {
            case Combatant.Player:
               if (this.successSound)
               {
                  AudioManager.Play(this.successSound, null);
               }
               break;

            case Combatant.Opponent:
            case Combatant.None:
               if (this.failSound)
               {
                  AudioManager.Play(this.failSound, null);
               }
               break;
         }
         
         // Assigning rather than adding the handler means repeated Show calls never stack more
         // than one handler.
         UIEventListener.Get(okButton).onClick = HandleOkButtonClicked;

         base.ShowInternal(null, null);
      }

      public override void UpdateData()
      {
         UpdateInfo();
      }

      public override bool Hide(System.Action onComplete = null)
      {
         UIEventListener.Get(okButton).onClick = null;
         
         return base.Hide(onComplete);
      }

      private void HandleOkButtonClicked(GameObject button)
      {
         // The handler is removed first so that a further click before the hide finishes cannot
         // apply the outcome a second time.
         UIEventListener.Get(okButton).onClick = null;

         switch (result.Duel.Type)
         {
            case DuelType.Barter:
               Barter barter = result.Duel as Barter;
               
               // The barter cart is accepted whatever the winner is; only the discount derived
               // from FinalResult changes.
               Barter.AcceptShoppingCart(barter.ShoppingCart, Barter.GetDiscount(result.FinalResult));
               break;

            case DuelType.Combat:
               AcceptCombatReward(result);
               break;
         }

         Hide();
      }

      /// <summary>
      /// The dialog's default action behaves the same as a click on OK.
      /// </summary>
      protected override void PerformDefaultAction()
      {
         HandleOkButtonClicked (okButton);
      }

      private void UpdateInfo()
      {
         switch (result.Duel.Type)
         {
            case DuelType.Barter:
               UpdateBarterInfo();
               break;

            case DuelType.Combat:
               UpdateCombatInfo();
               break;
         }
      }

      private void UpdateBarterInfo()
      {
         Barter        barter = result.Duel as Barter;
         Combatant     winner = result.Winner;

         textLabel   .text = GetBarterMessage(barter.ShoppingCart);

         switch (winner)
         {
            case Combatant.None:
               successLabel.text = Localizer .Get("DuelReward.Label.BarterTie");
               break;

            case Combatant.Player:
               successLabel.text = Localizer .Get("DuelReward.Label.BarterWin");
               break;

            case Combatant.Opponent:
               successLabel.text = Localizer .Get("DuelReward.Label.BarterLose");
               break;
         }

         this.headlineLabel.text = Localizer.Get("DuelReward.Headline.Barter");
         
         // In a barter only the credits row can show, and it stays hidden in a tie; XP and items
         // never apply to a barter.
         NGUITools.SetActive(xpCreditsContainer, winner != Combatant.None               );
         NGUITools.SetActive(xpContainer       , false                                  );
         NGUITools.SetActive(creditsContainer  , true                                   );
         NGUITools.SetActive(itemContainer     , false                                  );

         // Calculate credits:
         int   barterDiscount = Barter.GetDiscount(result.FinalResult);
         // The shown change is the discounted cart value minus the plain value. For example,
         // values of 90 and 100 give -10, and the label shows "+" (because the discount is at
         // least 0) followed by 10 formatted as credits. The sign comes from the discount, not
         // from this difference.
         int   barterCredits  = barter.ShoppingCart.GetValue(barterDiscount) - barter.ShoppingCart.GetValue();
         
         this.creditsLabel.text = (barterDiscount>= 0 ? "+" : "-")
                                  + (Mathf.Abs(barterCredits).ToCredits());

         // The tables are repositioned after their children's visibility changes so the layout
         // closes the gaps left by hidden rows.
         this.xpCreditsTable.Reposition();
         
         this.rewardTable.Reposition();
      }

      private void UpdateCombatInfo()
      {
         Combat combat = result.Duel as Combat;

         // Any outcome other than a player win, a tie included, uses the losing texts.
         this.textLabel   .text = Localizer.Get(result.Winner == Combatant.Player ? "DuelReward.Text.Label.MessageCombatWin" : "DuelReward.Text.Label.MessageCombatLose");
         
         this.successLabel.text = Localizer.Get ( result.Winner == Combatant.Player ? "DuelReward.Label.CombatWin" : "DuelReward.Label.CombatLose" );

         this.headlineLabel.text = Localizer.Get("DuelReward.Headline.Combat");
         
         // Fill the summary:
         DuelReward reward = combat.CombatSetup.Reward;
         
         UpdateRewardCreditsAndXP (reward);

         UpdateRewardItems(reward);
         
         this.rewardTable.Reposition();
      }

      private void UpdateRewardCreditsAndXP(DuelReward reward)
      {
         // The whole credits and XP block appears only on a player win that carries some credits
         // or XP; each inner row is then shown only when its own amount is positive.
         NGUITools.SetActive(xpCreditsContainer, this.result.Winner == Combatant.Player    && (reward.duelCredits > 0 || reward.duelExperience > 0));
         NGUITools.SetActive(xpContainer       , (reward.duelExperience > 0)                   );
         
         this.xpLabel                 .text     = "+" + reward.duelExperience.ToString();
         NGUITools.SetActive(creditsContainer , (reward.duelCredits>0)                        );
         this.creditsLabel            .text     = reward.duelCredits.ToCredits    ();

         this.xpCreditsTable.Reposition();
      }


      private void UpdateRewardItems(DuelReward reward)
      {
         // The item section is hidden unless the player won and the reward lists at least one
         // item, but the loop below still builds clones into the hidden grids.
         NGUITools.SetActive(itemContainer    , this.result.Winner == Combatant.Player   && reward.duelItemRecords.Count > 0 );

         // Clones from an earlier fill are cleared first so that the grids do not accumulate items
         // across updates.
         this.rewardItemGrid.ClearItems<UIInventoryItem>(false);
         this.rewardEffectGrid.ClearItems<ParticleSystem>(false);

         for (int i = 0, count = reward.duelItemRecords.Count; i < count; i++)
         {
            ItemRecord record = reward.duelItemRecords[i];
            // Each record produces one inventory item clone and one effect clone, so the two grids
            // always hold the same number of entries.
            GameObject    clone = GameObjectPool.Instantiate (this.rewardItemPrefab, this.rewardItemGrid.transform);

            clone.SetActive (true);

            UIInventoryItem uiInventoryItem = clone.GetComponent<UIInventoryItem>();

            uiInventoryItem.UpdateData (record, null, false);
            // The item is only displayed here and cannot be interacted with.
            uiInventoryItem.interactable = false;


            clone = GameObjectPool.Instantiate(this.rewardItemEffectPrefab, this.rewardEffectGrid.transform);
            clone.SetActive (true);
         }

         this.rewardItemGrid.Reposition();

         this.rewardEffectGrid.Reposition();
      }

      /// <summary>
      /// Builds the barter summary text by substituting credit amounts and the discount percentage
      /// into localized templates. A tie fills in only the final value. All amounts pass through
      /// Mathf.Abs, so no signs appear in the text.
      /// </summary>
      private string GetBarterMessage(Trading.ShoppingCart shoppingCart)
      {
         string retVal        = string.Empty;
         var    barterDiscount = Barter.GetDiscount (result.FinalResult);

         switch (result.Winner)
         {
            case Combatant.None:
               retVal = Localizer.Get("Barter.Result.Tie").Substitute("FINAL_VALUE", Mathf.Abs(shoppingCart.GetValue(barterDiscount)).ToCredits());
               break;

            case Combatant.Opponent:
               retVal = Localizer.Get("Barter.Result.OpponentWins")
                  .Substitute ("PERCENTAGE", Mathf.Abs(barterDiscount)                               .ToString())
                  .Substitute ("VALUE", Mathf.Abs(shoppingCart.GetValue()                ).ToCredits())
                  .Substitute ("FINAL_VALUE", Mathf.Abs(shoppingCart.GetValue(barterDiscount)           ).ToCredits());
               break;

            case Combatant.Player:
               retVal = Localizer.Get("Barter.Result.PlayerWins")
                  .Substitute ("PERCENTAGE", Mathf.Abs(barterDiscount)                               .ToString())
                  .Substitute ("VALUE", Mathf.Abs(shoppingCart.GetValue()                ).ToCredits())
                  .Substitute ("FINAL_VALUE", Mathf.Abs(shoppingCart.GetValue(barterDiscount)           ).ToCredits());
               break;
         }

         return retVal;
      }

      private void AcceptCombatReward(DuelResult duelResult)
      {
         // The reward is granted only when the player wins. If a win dialog is set, AddReward is
         // passed to the dialog box as a delegate instead of being called directly. A loss shows
         // the lose dialog when one is set, and a tie does nothing.
         CombatSetup combatSetup = (duelResult.Duel as Combat).CombatSetup;
         
         if (duelResult.Winner == Combatant.Player)
         {
            if (combatSetup.WinDialog)
            {
               MonoBehaviourSingleton<UIDialogBox>.Instance.Show(null, null, combatSetup.WinDialog, delegate
               {
                  LocalPlayer.Instance.AddReward(combatSetup.Reward);
               }, null, null);
            }
            else
            {
               LocalPlayer.Instance.AddReward(combatSetup.Reward);
            }
         }
         else if (duelResult.Winner == Combatant.Opponent && combatSetup.LoseDialog)
         {
            MonoBehaviourSingleton<UIDialogBox>.Instance.Show(null, null, combatSetup.LoseDialog, null, null, null);
         }
      }
   }
}

/*
 * Runs the barter variant of the duel screen in one of two modes, chosen by which Show overload is
 * called: a shopping-cart barter, or a barter described by a BarterSetup. Each overload clears the
 * other mode's field, so CreateDuel and OnFinishedDuel can tell the modes apart by which field is
 * non-null. When the duel finishes, the handler shows either the setup's win or lose dialog or the
 * generic duel reward dialog.
 */
using Caravan.Agent;
using Caravan.Audio;
using Caravan.Duel;
using Caravan.Extensions;
using Caravan.Trading;
using elbeRo;
using System;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    [AddComponentMenu("Caravan/UI/Dialogs/Duel/UI: Barter")]
    public class UIBarter : AbstractUIDuel<UIBarter>
    {
        [SerializeField, VerifyNotNull] UILabel shoppingCartValueLabel;
        [SerializeField, VerifyNotNull] GameObject shoppingCartGroup;

        private ShoppingCart shoppingCart;
        private BarterSetup barterSetup;

        public void Show(ShoppingCart shoppingCart, HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, Action onHide = null, Action onCompleted = null)
        { 
            MusicManager.PlayMusic(MusicManager.MusicType.Barter);

            // Cart mode clears barterSetup so OnFinishedDuel routes to the reward dialog, and a
            // cart barter is always played as a single round.
            barterSetup = null;
            this.shoppingCart = shoppingCart;
            
            shoppingCartValueLabel.text = shoppingCart.GetValue().ToCredits();
            shoppingCartGroup.SetActive(true);

            Show(playerHeroRecord, opponentHeroRecord, 1, onHide, onCompleted);
        }

        public void Show(BarterSetup barterSetup, HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, Action onHide = null, Action onCompleted = null)
        {
            this.barterSetup = barterSetup;
            shoppingCart = null;
            shoppingCartGroup.SetActive(false);
            Show(playerHeroRecord, opponentHeroRecord, barterSetup.NumberOfRounds, onHide, onCompleted);
        }

        protected override AbstractDuel CreateDuel(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numRounds = -1)
        {
            // shoppingCart is null in setup mode, so the Barter receives a cart only when the cart
            // overload was used.
            return new Barter(playerHeroRecord, opponentHeroRecord, numRounds, shoppingCart);
        }

        protected override void OnFinishedDuel(DuelResult duelResult)
        {
            // Must be called first
            base.OnFinishedDuel(duelResult);

            if (barterSetup != null)
            {
                // Only a player win takes this branch; any other winner value falls through to the
                // lose dialog, and a dialog that is not assigned shows nothing.
                if (duelResult.Winner == Combatant.Player)
                {
                    // Display win message
                    if (barterSetup.WinDialog)
                    {
                        MonoBehaviourSingleton<UIDialogBox>.Instance.Show(null, null, barterSetup.WinDialog);
                    }
                }
                else
                {
                    // Display lose message
                    if (barterSetup.LoseDialog)
                    {
                        MonoBehaviourSingleton<UIDialogBox>.Instance.Show(null, null, barterSetup.LoseDialog);
                    }
                }
            }
            else
            {
                MonoBehaviourSingleton<UIDuelRewardDialog>.Instance.Show(duelResult);
            }
        }
    }
}

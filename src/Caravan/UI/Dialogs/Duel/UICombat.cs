/*
 * Drives the combat variant of the duel screen. Show stores the CombatSetup and passes its round
 * count on, CreateDuel builds a Combat from that setup, and FinishRound plays hit effects for each
 * side that scored before handing over to the base round logic. The player's hit on the opponent
 * plays at once, while the opponent's hit is played by a coroutine one second later. When the duel
 * ends, the camera focuses a combatant and the reward dialog opens.
 */
using Caravan.Agent;
using Caravan.Audio;
using Caravan.Duel;
using elbeRo;
using System.Collections;
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    [AddComponentMenu("Caravan/UI/Dialogs/Duel/UI: Combat")]
    public class UICombat : AbstractUIDuel<UICombat>
    {
        [SerializeField, VerifyNotNull] private GameObject playerDamagePsys;
        [SerializeField, VerifyNotNull] private GameObject playerDamageAnimalsPsys;
        [SerializeField, VerifyNotNull] private GameObject opponentDamagePsys;

        [SerializeField, VerifyNotNull] AudioObject humanAttackSound;
        [SerializeField, VerifyNotNull] AudioObject animalAttackSound;

        private CombatSetup combatSetup;

        public void Show(HeroRecord playerHero, HeroRecord opponentHeroRecord, CombatSetup combatSetup, System.Action onHide = null, System.Action onCompleted = null)
        {
            MusicManager.PlayMusic(MusicManager.MusicType.Combat);

            this.combatSetup = combatSetup;
            base.Show(playerHero, opponentHeroRecord, combatSetup.NumberOfRounds, onHide, onCompleted);
        }

        protected override AbstractDuel CreateDuel(HeroRecord playerHeroRecord, HeroRecord opponentHeroRecord, int numRounds = -1)
        {
            return new Combat(playerHeroRecord, opponentHeroRecord, numRounds, combatSetup);
        }

        protected override void FinishRound()
        {
            // Round points
            int roundResultPlayer = CurrentDuel.CurrentRound.CalculatePlayerResult();

            // A positive round result for the player counts as a hit: the attack sound plays and a
            // pooled damage effect is spawned under the opponent's medal. A result of 0 or less
            // shows nothing.
            if (roundResultPlayer > 0 && opponentDamagePsys)
            {
                AudioManager.Play(humanAttackSound);
                GameObject go = GameObjectPool.Instantiate(opponentDamagePsys, opponentMedalParent, opponentMedalParent.position);
                go.SetActive(true);
            }

            int roundResultOpponent = CurrentDuel.CurrentRound.CalculateOpponentResult();

            if (roundResultOpponent > 0)
            {
                // Runs as a coroutine so the opponent's hit follows one second after the player's;
                // base.FinishRound below runs without waiting for it.
                Coroutine.Create(WaitAndPlayEnemyEffect());
            }

            base.FinishRound();
        }

        IEnumerator WaitAndPlayEnemyEffect()
        {
            // Add a little delay
            yield return new WaitForSeconds(1f);

            // Play damage psys for enemy
            if (opponentHeroRecord.ProfessionType == HeroProfessionType.WildAnimal)
            {
                AudioManager.Play(animalAttackSound);
                GameObject go = GameObjectPool.Instantiate(playerDamageAnimalsPsys, heroMedalParent, heroMedalParent.position);
                go.SetActive(true);
            }
            else
            {
                AudioManager.Play(humanAttackSound);
                GameObject go = GameObjectPool.Instantiate(playerDamagePsys, heroMedalParent, heroMedalParent.position);
                go.SetActive(true);
            }
        }

        protected override void OnFinishedDuel(DuelResult duelResult)
        {
            // Must be called first
            base.OnFinishedDuel(duelResult);

            // Focus the defeated combatant
            if (duelResult.Winner == Combatant.Opponent && playerHeroRecord.Agent)
            {
                MonoBehaviourSingleton<Rendering.CameraController>.Instance.FocusObject(playerHeroRecord.Agent.transform, true, .25f);
            }
            else if (opponentHeroRecord.Agent)
            {
                MonoBehaviourSingleton<Rendering.CameraController>.Instance.FocusObject(opponentHeroRecord.Agent.transform, true, .25f);
            }

            // Display the reward dialog
            MonoBehaviourSingleton<UIDuelRewardDialog>.Instance.Show(duelResult);
        }
    }
}

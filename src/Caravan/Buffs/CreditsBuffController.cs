/*
 * Gives credits to the local player at most once for each component record, provided the buff
 * started while its agent was at a marker encounter. InitializeInternal chooses the player only in
 * that case. The first UpdateInternal makes a chance roll, works out the amount from either a
 * fixed setting or the marker's collected reputation, optionally scales it by the number of hero
 * plus auxiliaries, and then sets Applied, so later updates skip the grant whether or not it paid
 * out.
 */
using System;
using Caravan.Agent;
using elbeRo.Serialization;
using Caravan.Encounter;

namespace Caravan.Buffs
{
    public class CreditsBuffController : AbstractBuffComponentController<AgentRecord, PlayerRecord>
    {
        // Settings
        private CreditsBuffComponent creditsSettings;

        // Affected player
        private PlayerRecord affectedPlayer;

        public CreditsBuffController(BuffRecord buffRecord, CreditsBuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            creditsSettings = settings;
        }

        // Initialize this buff component
        protected override void InitializeInternal(AgentRecord agent)
        {
            // A target stored on the component record takes precedence over the agent passed in.
            agent = componentRecord.TargetAgent ?? agent;

            if (agent.CurrentEncounterRecord is MarkerRecord)
            {
                // The local player is chosen no matter which agent triggered the buff; if the
                // agent is not at a marker, no player is chosen.
                affectedPlayer = LocalPlayer.Instance.Record;
            }
        }

        // Start this buff component
        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);
        }

        // Resume a buff with a target agent
        protected override void ResumeInternal(AgentRecord agent)
        {
            StartInternal(agent);
        }

        // Stop this buff component
        protected override void StopInternal(AgentRecord agent)
        {
        }

        // Update this buff component
        protected override void UpdateInternal(AgentRecord agent)
        {
            // The Applied flag on the component record limits this to one attempt while the flag
            // stays set.
            if (!componentRecord.Applied)
            {
                if (affectedPlayer)
                {
                    // This check uses the agent passed to the update, not TargetAgent; if that
                    // agent is not a hero, nothing is granted, but Applied is still set.
                    var hero = agent as HeroRecord;
                    if (hero)
                    {
                        int numAuxiliaries = hero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                        // Random.value lies between 0 and 1 inclusive, and the strict < means a
                        // chance of 0 never pays. Example: Propability 0.2 with
                        // MultiplyByAuxiliaries and a count of 3 gives 0.6.
                        if (UnityEngine.Random.value < creditsSettings.Propability * (creditsSettings.MultiplyByAuxiliaries ? numAuxiliaries : 1.0f))
                        {
                            int credits = 0;
                            // Reputation is read when the roll succeeds, not at start; if the
                            // agent has left the marker by then, credits stays 0 and nothing is
                            // added.
                            if (creditsSettings.UseMarkerReputation)
                            {
                                if (agent.CurrentEncounterRecord is MarkerRecord)
                                {
                                    MarkerRecord marker = agent.CurrentEncounterRecord as MarkerRecord;
                                    credits = marker.CollectedReputation;
                                }
                            }
                            else
                            {
                                credits = creditsSettings.Amount;
                            }

                            if (creditsSettings.MultiplyByAuxiliaries)
                            {
                                // The count scales both the chance and the amount: Amount 50 with
                                // a count of 3 grants 150.
                                credits *= numAuxiliaries;
                            }

                            // Zero or negative results are skipped, so this buff cannot take
                            // credits away.
                            if (credits > 0)
                            {
                                affectedPlayer.AddCredits(credits);
                            }
                        }
                    }
                }

                // Set even when the roll fails or no player was chosen.
                componentRecord.Applied = true;
            }
        }

        // Returns whether or not this buff affects an entity
        protected override bool DoesAffectInternal(PlayerRecord player)
        {
            return player == affectedPlayer;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(PlayerRecord player)
        {
            // Once the player is cleared, updates grant nothing and DoesAffectInternal no longer
            // matches.
            if (player == affectedPlayer)
            {
                affectedPlayer = null;
            }
        }
    }
}

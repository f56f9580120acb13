/*
 * Plays gendered voice audio for a human agent. When a record is initialized, the male or female
 * audio set is picked and the idle sound starts, attached to the agent's transform. Enabling and
 * disabling the agent resume and pause that idle instance. Death or destruction stops it, and
 * death also plays the chosen set's die sound.
 */
namespace Caravan.Agent
{
    using UnityEngine;

    /// <summary>
    /// Human audio.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Caravan/Agents/Components/Agent: Human Audio")]
    public class HumanAudio : AbstractAgentComponent
    {
        [SerializeField]
        private GenderAudio maleAudio;

        [SerializeField]
        private GenderAudio femaleAudio;

        private AudioObjectComponent idleAudioInstance;
        /// <summary>
        /// Audio set chosen in InitializeRecord; it stays null until a record has been initialized.
        /// </summary>
        private GenderAudio currentGenderAudio;

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable()
        {
            // Only an idle instance started by InitializeRecord is resumed; before that nothing
            // plays.
            if (idleAudioInstance)
            {
                idleAudioInstance.Continue();
            }
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        private void OnDisable()
        {
            if (idleAudioInstance)
            {
                idleAudioInstance.Pause();
            }
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        private void OnDestroy()
        {
            // The stop is skipped while the application shuts down.
            if (!IsApplicationShuttingDown && idleAudioInstance)
            {
                idleAudioInstance.Stop(true);
            }
        }

        /// <summary>
        /// Initializes the record.
        /// </summary>
        /// <param name="agentRecord">Agent record.</param>
        public override void InitializeRecord(AgentRecord agentRecord)
        {
            base.InitializeRecord(agentRecord);

            // Any gender other than Male uses the female set.
            if (agentRecord.Settings.Gender == Gender.Male)
            {
                currentGenderAudio = maleAudio;
            }
            else
            {
                currentGenderAudio = femaleAudio;
            }

            // The idle sound starts only when the chosen set exists and has an idle clip assigned.
            if (currentGenderAudio != null && currentGenderAudio.idleAudio)
            {
                idleAudioInstance = AudioManager.Play(currentGenderAudio.idleAudio, cachedTransform);
            }
        }

        public override void OnDie()
        {
            base.OnDie();

            // The idle loop stops before the die sound plays, so the two do not overlap.
            if (idleAudioInstance)
            {
                idleAudioInstance.Stop(true);
            }

            if (currentGenderAudio != null && currentGenderAudio.dieAudio)
            {
                AudioManager.Play(currentGenderAudio.dieAudio, cachedTransform);
            }
        }

        /// <summary>
        /// Gender audio.
        /// </summary>
        [System.Serializable]
        private class GenderAudio
        {
            [SerializeField]
            public AudioObject dieAudio;

            [SerializeField]
            public AudioObject idleAudio;
        }
    }
}

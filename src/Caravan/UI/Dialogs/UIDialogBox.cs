/*
 * Runs branching conversations in a dialog box. Show starts a conversation at once when the box is
 * hidden; otherwise it queues the request, and each finished Hide starts the next queued one. A
 * conversation is a DialogRuntime stepped once per frame by a coroutine. Each time the runtime
 * enters a DialogLine state, the box shows that line's text, speaker portrait and name, voice-over
 * and answer buttons, and clicking an answer sets the runtime's next state.
 * SwitchDialogImmediately stores a context and kills the coroutine, and the next Hide then starts
 * that context instead of closing.
 */
using Caravan.Agent;
using Caravan.DialogSystem;
using Caravan.Extensions;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Statemachine;
using elbeRo;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/DialogBox")]
    public class UIDialogBox : AbstractDialog<UIDialogBox>
    {
		[VerifyNotNull]
		[SerializeField]
		private UISprite agentImage;
        [SerializeField]
        [VerifyNotNull]
        private UILabel headlineLabel;
        [SerializeField]
        [VerifyNotNull]
        private UILabel textLabel;
		[VerifyNotNull]
        [Header("Answers")]
        [SerializeField]
		private GameObject answerButton;
		[VerifyNotNull]
		[SerializeField]
		private UITable answerTable;

        private Coroutine dialogCoroutine;

        /// <summary>
        /// Conversations requested while the box is showing; Hide's completion callback dequeues
        /// them one at a time.
        /// </summary>
        private Queue<Context> dialogQueue = new Queue<Context>();

        private DialogRuntime runtime;

        /// <summary>
        /// Pending context from SwitchDialogImmediately; Hide consumes it and then clears it.
        /// </summary>
        private Context showImmediatelyDialog;

        public DialogController CurrentDialogInstance
        {
            get
            {
                if (runtime != null)
                {
                    return runtime.DialogController;
                }
                return null;
            }
        }

        /// <summary>
        /// Null when no runtime exists or when its current state is not a DialogState.
        /// </summary>
        public DialogState CurrentDialogState
        {
            get
            {
                if (runtime != null)
                {
                    return runtime.State as DialogState;
                }
                return null;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

			if (answerButton)
			{
				NGUITools.SetActive(answerButton, false);
			}
        }

        /// <summary>
        /// Stops the per-frame stepping and disposes the runtime when the box is disabled, so no
        /// conversation keeps running behind a disabled box.
        /// </summary>
        void OnDisable()
        {
            if (dialogCoroutine !=null)
            {
                dialogCoroutine.KillCoroutine();
                dialogCoroutine = null;
            }

            if (runtime != null)
            {
                runtime.Dispose();
                runtime = null;
            }
        }

        /// <summary>
        /// When this dialog has hotkeys disabled, the Pause button is handled here directly: it
        /// opens the pause dialog only while that dialog is hiding.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if(DisableHotkeys)
            {
                if (Input.GetButtonDown("Pause") && MonoBehaviourSingleton<UIPauseDialog>.Instance.IsHiding)
                {
                    MonoBehaviourSingleton<UIPauseDialog>.Instance.Show();
                }
            }
        }

        public void Show(AgentRecord speaker, AgentRecord listener, DialogController dialogController, Action onHide = null, Action onCompleted = null, Action onClone = null)
        {
            Context newContext = new Context()
            {
                dialogController = dialogController,
                speaker = speaker,
                listener = listener,
                onHide = onHide,
                onCompleted = onCompleted,
                onClone = onClone
            };

            // IsHiding is used as "not shown", so a request made while a conversation is on screen
            // waits in the queue.
            if (IsHiding)
            {
                ShowInternal(newContext);
            }
            else
            {
                dialogQueue.Enqueue(newContext);
            }
        }

        /// <summary>
        /// Music is ducked to half for the whole conversation; Hide restores it to 1.
        /// </summary>
        private void ShowInternal(Context context)
        {
            base.ShowInternal(context.onHide, context.onCompleted);
            dialogCoroutine = Coroutine.Create(RunDialog(context.dialogController, context.speaker, context.listener, context.onClone), true);

			AutoCreatedMonoBehaviourSingleton<AudioManager>.Instance.DuckCategory(AudioManager.musicCategoryId, 0.5f);
        }

        /// <summary>
        /// The new conversation keeps the running one's speaker and listener; no onClone or
        /// onCompleted callback is carried over.
        /// </summary>
        public void SwitchDialogImmediately(DialogController dialog)
        {
            if (runtime != null && dialogCoroutine != null)
            {
                var context = new Context()
                {
                    dialogController = dialog,
                    speaker = runtime.DialogController.Speaker,
                    listener = runtime.DialogController.Listener,
                    onHide = onHide
                };
                SwitchDialogImmediately(context);
            }
            else
            {
                Debug.LogError("Can not switch dialog, when no dialog running. Use ShowDialog instead.");
            }
        }

        /// <summary>
        /// Killing the coroutine stops the old runtime's stepping; the stored context is started by
        /// the next Hide call instead of the box closing.
        /// </summary>
        private void SwitchDialogImmediately(Context context)
        {
            if (runtime != null && dialogCoroutine != null)
            {
                showImmediatelyDialog = context;
                dialogCoroutine.KillCoroutine();
            }
            else
            {
                Debug.LogError("Can not switch dialog, when no dialog running. Use ShowDialog instead.");
            }
        }

        /// <summary>
        /// Always returns true. With a pending switch, the old coroutine is killed and a new one is
        /// created with a callback that calls Hide again, so the box stays open and onComplete runs
        /// at once. Without a pending switch, the base hide runs, and after it completes the next
        /// queued conversation, if any, is shown.
        /// </summary>
        public override bool Hide(Action onComplete = null)
        {
			AutoCreatedMonoBehaviourSingleton<AudioManager>.Instance.DuckCategory(AudioManager.musicCategoryId, 1f);
            if (dialogCoroutine != null)
            {
                dialogCoroutine.KillCoroutine();
            }

            if (showImmediatelyDialog != null)
            {
                dialogCoroutine = Coroutine.Create(RunDialog(showImmediatelyDialog.dialogController, showImmediatelyDialog.speaker, showImmediatelyDialog.listener), true,
                wasKilled => Hide());

                UpdateData();

                showImmediatelyDialog = null;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else
            {
                base.Hide(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }

                    if (dialogQueue.Count > 0)
                    {
                        ShowInternal(dialogQueue.Dequeue());
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// Empty: all content comes from UpdateDialog when the runtime enters a line.
        /// </summary>
        public override void UpdateData()
        {
        }

        /// <summary>
        /// Empty, so Escape, Cancel, the close button and the blocker trigger nothing in this
        /// dialog.
        /// </summary>
        protected override void PerformDefaultAction()
        {
        }

        /// <summary>
        /// Captured from the label the first time a line is shown, so that after a line with a
        /// custom color, later lines fall back to the original color.
        /// </summary>
        private Nullable<Color> defaultColor = null;
        private void UpdateDialog(DialogLine dialogLine)
        {
			defaultColor = defaultColor ?? textLabel.color;
			textLabel.color = dialogLine.UseCustomColor ? dialogLine.CustomColor : defaultColor.Value;

            textLabel.text = dialogLine.GetLocalizedText();

			// An override speaker asset replaces the tagged speaker, and an override with no asset
			// hides the portrait and name. Without an override, the Owner tag shows the runtime's
			// speaker and Target shows its listener; any other tag shows no portrait or name.
			if (dialogLine.OverrideSpeaker)
			{
				if (dialogLine.SpeakerOverride)
				{
					NGUITools.SetActive(agentImage.gameObject, true);
					NGUITools.SetActive(headlineLabel.cachedGameObject, true);
					agentImage.ApplySerializedSprite(dialogLine.SpeakerOverride.PortraitImage);

					var agent = AgentUtility.CreateOrLoadAgentRecord(dialogLine.SpeakerOverride, null);
					headlineLabel.text = agent.GetLocalizedAgentName();
				}
				else
				{
					NGUITools.SetActive(agentImage.gameObject, false);
					NGUITools.SetActive(headlineLabel.cachedGameObject, false);
				}
			}
			else
			{
				AgentRecord speaker = null;

				switch (dialogLine.SpeakerTag)
				{
				case SpeakerTag.Owner:
					speaker = runtime.DialogController.Speaker;
					break;
				case SpeakerTag.Target:
					speaker = runtime.DialogController.Listener;
					break;
				}

				if (speaker != null)
				{
					NGUITools.SetActive(agentImage.gameObject, true);
					NGUITools.SetActive(headlineLabel.cachedGameObject, true);
					agentImage.ApplySerializedSprite(speaker.Settings.PortraitImage);

					headlineLabel.text = speaker.GetLocalizedAgentName();
				}
				else
				{
					NGUITools.SetActive(agentImage.gameObject, false);
					NGUITools.SetActive(headlineLabel.cachedGameObject, false);
				}
			}

			// Voice-over is played fire-and-forget; no handle is kept.
			if (dialogLine.HasVoiceOver)
			{
				AudioManager.Play(dialogLine.VoiceOverAudio, null);
			}

			UpdateAnswers(dialogLine);
        }

		/// <summary>
		/// Buttons are created from the last valid answer to the first, each from the pooled
		/// template, and the table repositions on its next update. Zero valid answers leaves the
		/// table empty.
		/// </summary>
		private void UpdateAnswers(DialogLine dialogLine)
		{
			ClearAnswers();

			var validAnswers = runtime.DialogController.GetValidAnswers(dialogLine);
			var count = validAnswers.Count;
			
			for (int i = count-1; i >= 0; i--)
			{
				var answer = validAnswers[i];
				var go = GameObjectPool.Instantiate(answerButton, answerTable.transform);
				NGUITools.SetActive(go, true);
				go.transform.localPosition = Vector3.zero;

				var button = go.GetComponent<UIDialogBoxAnswerButton>();
				button.UpdateData(answer);
				UIEventListener.Get(go).onClick = HandleAnswerClickEvent;
			}

			answerTable.repositionNow = true;
		}

        /// <summary>
        /// The handler is removed first so that a double click cannot set the state twice.
        /// </summary>
        private void HandleAnswerClickEvent(GameObject answer)
        {
			UIEventListener.Get(answer).onClick = null;
			var answered = answer.GetComponent<UIDialogBoxAnswerButton>();
			runtime.SetState(answered.Answer);
        }
		
		/// <summary>
		/// GetComponentsInChildren without arguments skips inactive objects, so only the active
		/// answer buttons under this dialog are returned to the pool.
		/// </summary>
		private void ClearAnswers()
		{
			var answers = GetComponentsInChildren<UIDialogBoxAnswerButton>();
			for (int i = 0, count = answers.Length; i < count; i++)
			{
				GameObjectPool.ReturnToPool(answers[i].gameObject);
			}
		}

        /// <summary>
        /// Any previous runtime is disposed before the new one replaces it. onClone runs after the
        /// new runtime exists, and the state-enter handler is attached before Start so the first
        /// line is shown. The loop never ends by itself; the coroutine stops only when it is
        /// killed.
        /// </summary>
        IEnumerator RunDialog(DialogController dialog, AgentRecord speaker, AgentRecord listener, Action onClone = null)
        {
            if (runtime != null)
            {
                runtime.Dispose();
            }

            runtime = new DialogRuntime(dialog, speaker, listener);

            if (onClone != null)
            {
                onClone();
            }

            runtime.OnStateEnter += HandleStateEnterEvent;
            runtime.Start();

            while (true)
            {
                if (runtime != null)
                {
                    runtime.Update();
                }

                yield return null;
            }
        }

		/// <summary>
		/// Only DialogLine states change the display; other states pass without any UI update.
		/// </summary>
		private void HandleStateEnterEvent(StatemachineRuntime runtime, IState state, IState lastState)
		{
			if (state is DialogLine)
			{
				UpdateDialog(state as DialogLine);
			}
		}

        /// <summary>
        /// Re-renders the current line after a language change so that the text and names use the
        /// new language.
        /// </summary>
        protected override void OnLocalize(Localizer localizer)
        {
            base.OnLocalize(localizer);
            if (CurrentDialogState && CurrentDialogState is DialogLine)
            {
                UpdateDialog(CurrentDialogState as DialogLine);
            }
        }

        private class Context
        {
            public DialogController dialogController;
            public Action onHide;
            public Action onCompleted;
            public AgentRecord speaker;
            public AgentRecord listener;
            public Action onClone;
        }
    }
}

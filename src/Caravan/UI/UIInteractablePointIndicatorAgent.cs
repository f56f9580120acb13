/*
 * One entry in an indicator's agent list: it shows an agent's name, profession and portrait, and
 * fades all its child widgets through the Alpha property, which a tween drives by name. The
 * indicator sets InteractablePoint and Indicator and then calls UpdateData. Hovers are reported
 * back to the indicator, and a click tries the point's interaction with this row's agent. The
 * TweenedIn flag stops repeated fades in the same direction, and OnReturnedToPool clears
 * references and tweens before reuse.
 */
using Caravan.Agent;
using Caravan.Encounter;
using System;
using UnityEngine;

namespace Caravan.UI
{
    public class UIInteractablePointIndicatorAgent : CachedMonoBehaviour
    {
        [SerializeField]
        private UISprite portraitSprite;

        [SerializeField]
        private UILabel nameLabel;

        [SerializeField]
        private UISprite nameBackground;

        [SerializeField]
        private UILabel professionLabel;

        private bool isHover;

        private AgentRecord agentRecord;

        /// <summary>
        /// Filled on the first Alpha set and includes inactive children; widgets added later are
        /// not picked up.
        /// </summary>
        private UIWidget[] widgets;

        private float alpha;

        /// <summary>
        /// The name "Alpha" matches the public property below, so these tweens drive every child
        /// widget.
        /// </summary>
        private GoTweenConfig tweenAlphaIn = new GoTweenConfig().floatProp("Alpha", 1f, false).setEaseType(GoEaseType.QuadOut);

        private GoTweenConfig tweenAlphaOut = new GoTweenConfig().floatProp("Alpha", 0f, false).setEaseType(GoEaseType.QuadOut);

        public AgentRecord AgentRecord
        {
            get
            {
                return this.agentRecord;
            }
        }

        public bool IsHover
        {
            get
            {
                return this.isHover;
            }
        }

        public InteractablePoint InteractablePoint
        {
            get;
            set;
        }

        public UIInteractablePointIndicator Indicator
        {
            get;
            set;
        }

        public bool TweenedIn
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes the same value to each cached widget. For example, 0.5 sets every child to 0.5,
        /// replacing any alpha a widget had of its own.
        /// </summary>
        public float Alpha
        {
            get
            {
                return this.alpha;
            }
            set
            {
                this.alpha = value;
                if (this.widgets == null)
                {
                    this.widgets = base.GetComponentsInChildren<UIWidget>(true);
                }
                int num = this.widgets.Length;
                for (int i = 0; i < num; i++)
                {
                    this.widgets[i].alpha = value;
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Always starts transparent on enable. The data is refreshed only when a record is
            // set, which after pool reuse it is not.
            this.Alpha = 0f;
            if (this.agentRecord)
            {
                this.UpdateData(this.agentRecord);
            }
        }

        public void UpdateData(AgentRecord agentRecord)
        {
            this.agentRecord = agentRecord;
            // A null record, or one without settings, leaves the labels and portrait as they were.
            if ((bool)this.agentRecord && this.agentRecord.Settings)
            {
                this.nameLabel.text = agentRecord.GetLocalizedAgentName();
                HeroBehaviour behaviour = agentRecord.Settings.GetBehaviour<HeroBehaviour>();
                // The profession text comes from HeroBehaviour when the agent has one; otherwise
                // the row shows the citizen text.
                if ((bool)behaviour)
                {
                    this.professionLabel.text = Localizer.Get(HeroBehaviour.GetProfessionsLocaId(behaviour.ProfessionType));
                }
                else
                {
                    this.professionLabel.text = Localizer.Get("ProfessionType.Citizen");
                }
                this.portraitSprite.ApplySerializedSprite(this.agentRecord.Settings.PortraitImage, false, false);
            }
        }

        public void TweenIn()
        {
            // Repeated calls do nothing until TweenOut runs. Killing tweens stops a fade-out that
            // is still in progress.
            if (!this.TweenedIn)
            {
                this.TweenedIn = true;
                Go.killAllTweensWithTarget(this);
                Go.to(this, 0.25f, this.tweenAlphaIn);
            }
        }

        public void TweenOut(Action<AbstractGoTween> onComplete = null)
        {
            if (this.TweenedIn)
            {
                this.TweenedIn = false;
                Go.killAllTweensWithTarget(this);
                // onComplete may be null, as the default allows.
                Go.to(this, 0.25f, this.tweenAlphaOut.onComplete(onComplete));
            }
        }

        private void OnHover(bool isOver)
        {
            this.isHover = isOver;
            if ((bool)this.Indicator)
            {
                this.Indicator.OnHoverAgent(this, isOver);
            }
        }

        private void OnClick()
        {
            if ((bool)this.InteractablePoint)
            {
                this.InteractablePoint.TryInteraction(this.agentRecord);
            }
        }

        private void OnReturnedToPool()
        {
            Go.killAllTweensWithTarget(this);
            this.Indicator = null;
            this.agentRecord = null;
            this.isHover = false;
            this.TweenedIn = false;
            this.InteractablePoint = null;
        }

        /// <summary>
        /// Re-applies the name and profession text in the current language.
        /// </summary>
        private void OnLocalize(Localizer localizer)
        {
            this.UpdateData(this.agentRecord);
        }
    }
}

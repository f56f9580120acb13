/*
 * Shows a buff icon with a circle whose fill follows the buff's remaining duration each frame, and
 * shows the buff tooltip while the icon is hovered.
 */
using Caravan.Agent;
using Caravan.Buffs;
using Caravan.GameTime;
using UnityEngine;
using Caravan.UI.Tooltip;

namespace Caravan.UI
{
    public class UIBuffBubble : CachedMonoBehaviour
    {
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UISprite circle;

        public UISprite Icon { get { return icon; } }

        public BuffRecord Record { get; set; }
        public HeroRecord HeroRecord { get; set; }

        protected override void Awake()
        {
            base.Awake();
            UpdateCircleFill();
        }

        /// <summary>
        /// Clears the tooltip so it does not stay open after the bubble disappears.
        /// </summary>
        private void OnDisable()
        {
            UIBuffTooltip.Show(null, null);
        }

        private void Update()
        {
            UpdateCircleFill();
        }
        /// <summary>
        /// NGUI hover message: true shows the tooltip for this buff and hero, false clears it.
        /// </summary>
        private void OnTooltip(bool show)
        {
            if(show)
            {
                UIBuffTooltip.Show(Record, HeroRecord);
            }
            else
            {
                UIBuffTooltip.Show(null, null);
            }
        }

        private void UpdateCircleFill()
        {
            // The circle stays full when there is no record or the buff is not duration based.
            float value = 1f;
            if (Record && Record.Settings && Record.Settings.Execution == BuffExecution.Duration)
            {
                var time = MonoBehaviourSingleton<GameTimeManager>.Instance.Time;
                // Remaining fraction of the time span: with start 100, end 200 and time 150 the
                // fill is 0.5, and at 200 it is 0.
                value = 1f - (float)(time - Record.StartTime) / (float)(Record.EndTime - Record.StartTime);
            }
            circle.fillAmount = value;
        }

        private void OnReturnedToPool()
        {
            // Clears references so a pooled bubble keeps none.
            Record = null;
            HeroRecord = null;
        }
    }
}

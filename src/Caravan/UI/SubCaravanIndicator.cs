/*
 * Each frame, places and scales a sprite beneath the sub caravan of the highlighted agent, if
 * there is one. The sprite is a third as wide as the sub caravan's horizontal span, with its
 * height capped at maxHeight. It is centred horizontally at the sub caravan's lower edge, shifted
 * by offset.
 */
using System;
using Caravan.Agent;
using UnityEngine;


namespace Caravan.UI
{
    [Obsolete("Not used anymore.")]
    [AddComponentMenu("")]
    public class SubCaravanIndicator : MonoBehaviourSingleton<SubCaravanIndicator>
    {        
        #region MemberDeclarations

        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private Vector3 offset = new Vector3(0, -2, 0);

        [SerializeField]
        private float maxHeight = 5;
        #endregion

        #region Properties

        public AbstractAgent HighlightedAgent { get; set; }

        #endregion

        #region UnityCallbacks

        protected override void OnAwake()
        {
            base.OnAwake();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected void Update()
        {
            var subCaravanRecord = GetFocussedSubCaravan();
            if(subCaravanRecord!=null)
            {
                spriteRenderer.enabled = false;
                Vector2 min, max;
                Bounds worldBounds = subCaravanRecord.GetWorldBounds();
                min = worldBounds.min;
                max = worldBounds.max;
                // For bounds from x 0 to 24, size is 24, the centre is 12 and the scale is 8 wide
                // by 5 high because of the cap. The position is (12, min.y, 0) plus (0, -2, 0).
                var size = max.x - min.x;
                var pos = (max.x + min.x)/2;
                var clampedSize = size/3;
                cachedTransform.localScale = new Vector3(clampedSize, Mathf.Min(clampedSize,maxHeight), 1f);
                cachedTransform.position = new Vector3(pos, min.y, 0) + offset;
            }
            else
            {
                spriteRenderer.enabled = false;
            }
        }

        /// <summary>
        /// Null when no agent is highlighted. Otherwise it returns whatever the agent's record
        /// reports.
        /// </summary>
        private SubCaravanRecord GetFocussedSubCaravan()
        {
            if(HighlightedAgent != null)
            {
                return HighlightedAgent.Record.GetSubCaravan();
            }
            return null;
        }

        #endregion

    }
}

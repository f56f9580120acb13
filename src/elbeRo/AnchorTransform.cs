/*
 * Makes this object copy a target Transform's world position, world rotation and/or local scale,
 * chosen by the linkType flags, in the update loop picked by updateType. Because the component
 * runs in edit mode, Update applies the link outside play mode whatever updateType is. FixedUpdate
 * and LateUpdate apply it only when playing, so in play mode only the chosen loop applies it.
 */
namespace elbeRo
{
    using System;
    using UnityEngine;
    /// <summary>
    /// Anchor transform.
    /// Reference: UnitySampleAssets.Utility.ActivateTrigger.cs
    /// </summary>
    [AddComponentMenu("ELBERO/General/AnchorTransform")]
    [ExecuteInEditMode]
    public class AnchorTransform : CachedMonoBehaviour
    {
        [Flags]
        public enum AnchorType
        {
            Rotation = 1 << 0,
            Position = 1 << 1,
            Scale = 1 << 2
        }
        
        public enum UpdateType
        {
            Update,
            FixedUpdate,
            LateUpdate
        }
        
        public Transform target;
        [EnumFlagMask]
        public AnchorType linkType;
        public UpdateType updateType;
        
        protected override void OnEnable()
        {
            base.OnEnable();
        }
        
        protected virtual void OnDisable()
        {
        }
        
        protected virtual void Update()
        {
            if (updateType == UpdateType.Update || !Application.isPlaying)
                UpdateAnchor();
        }
        
        protected virtual void FixedUpdate()
        {
            if (updateType == UpdateType.FixedUpdate && Application.isPlaying)
                UpdateAnchor();
        }
        
        protected virtual void LateUpdate()
        {
            if (updateType == UpdateType.LateUpdate && Application.isPlaying)
                UpdateAnchor();
        }
        
        protected virtual void UpdateAnchor()
        {
            // Unity's bool conversion makes a missing or destroyed target skip the whole update,
            // leaving the object where it is.
            if (target)
            {
                if ((linkType & AnchorType.Position) == AnchorType.Position)
                    this.transform.position = target.position;
                
                if ((linkType & AnchorType.Rotation) == AnchorType.Rotation)
                    this.transform.rotation = target.rotation;
                
                // Local scale is copied as-is, so objects under differently scaled parents end up
                // with different world sizes.
                if ((linkType & AnchorType.Scale) == AnchorType.Scale)
                    this.transform.localScale = target.localScale;
            }
        }
    }
}

/*
 * Displays one pooled world-map marker. UIMapView calls UpdateData with a record and an anchor,
 * then calls UpdatePosition every frame, which snaps the widget to the anchor, scales the large
 * icons with the zoom and cross-fades between the small and large icons. The label is placed at an
 * edge of the icon bounds chosen by a pivot, and is blended between the small and large icon by
 * the large icon's alpha. Clicks raise OnSelected and mouse scroll goes to the owning map for
 * zooming. OnReturnedToPool resets tweens, alphas and subscribers so the instance can be reused.
 */
using Caravan.Encounter;
using Caravan.UI.Tooltip;
using System;
using UnityEngine;

namespace Caravan.UI
{
    [AddComponentMenu("Caravan/UI/HUD/MapView: Marker")]
    public class UIMapViewMarker : CachedMonoBehaviour
    {
        /// <summary>
        /// Called when the marker was selected.
        /// </summary>
        public event Action<UIMapViewMarker> OnSelected;

        [SerializeField] private UISprite icon;
        [SerializeField] private UISprite largeIconOutline;
        [SerializeField] private UISprite largeIconFilled;
        [SerializeField] private UILabel label;
        [SerializeField] private MarkerSettings markerSettings;

        [SerializeField] private Color iconColorNormal;
        [SerializeField] private Color iconColorHover;
        [SerializeField] private Color outlineColorNormal;
        [SerializeField] private Color outlineColorHover;

        /// <summary>
        /// Set by UpdateData; UpdatePosition needs it, so UpdateData must run first.
        /// </summary>
        private UIMapViewMarkerAnchor anchor;
        /// <summary>
        /// The map is found in Awake among the children of this marker's parent, since UIMapView
        /// creates markers as siblings of itself.
        /// </summary>
        private UIMapView map;

        /// <summary>
        /// Whichever of these two is non-null records the fade direction last started, so repeated
        /// calls for the same direction don't restart the fades.
        /// </summary>
        private GoTween largeSpriteEnableTween;
        private GoTween largeSpriteDisableTween;

        public MarkerRecord CurrentMarker { get; private set; }
        public UIMapViewMarkerAnchor Anchor { get { return anchor; } }

        protected override void Awake()
        {
            base.Awake();
            map = cachedTransform.parent.GetComponentInChildren<UIMapView>();
        }

        /// <summary>
        /// If the tooltip shows this marker's record, it is cleared when the marker is disabled or
        /// pooled.
        /// </summary>
        private void OnDisable()
        {
            // Hide marker tooltip if it's for this marker.
            if (UIMarkerTooltip.CurrentMarker == CurrentMarker)
            {
                UIMarkerTooltip.Show(null);
            }
        }

        /// <summary>
        /// Example: with iconRefZoom 8 and switchZoom 4, zoom 4 scales the large icons to 0.5 and
        /// keeps the small icon, while zoom 6 scales them to 0.75 and fades to the large icons.
        /// </summary>
        public void UpdatePosition(float zoom, float switchZoom, float iconRefZoom)
        {
            Transform target = anchor.transform;
            Vector3 worldPos = new Vector3(target.position.x, target.position.y, target.position.z);
            cachedTransform.position = worldPos;

            largeIconOutline.cachedTransform.localScale = Vector3.one * (zoom / iconRefZoom);
            largeIconFilled.cachedTransform.localScale = Vector3.one * (zoom / iconRefZoom);

            // Strictly greater, so at exactly the switch zoom the small icon stays.
            EnableLargeSprite(zoom > switchZoom);
            UpdateLabelAnchor();
        }

        /// <summary>
        /// Ongoing fades on all three sprites are stopped first, so opposing 0.25 second alpha
        /// tweens never run together; only the icon's tween is kept as the direction flag.
        /// </summary>
        private void EnableLargeSprite(bool enable)
        {
            if (enable && largeSpriteEnableTween == null)
            {
                Go.killAllTweensWithTarget(icon);
                Go.killAllTweensWithTarget(largeIconFilled);
                Go.killAllTweensWithTarget(largeIconOutline);
                largeSpriteDisableTween = null;
                largeSpriteEnableTween = Go.to(icon, 0.25f, new GoTweenConfig().floatProp("alpha", 0f));
                Go.to(largeIconFilled, 0.25f, new GoTweenConfig().floatProp("alpha", 1f));
                Go.to(largeIconOutline, 0.25f, new GoTweenConfig().floatProp("alpha", 1f));
            }
            else if (!enable && largeSpriteDisableTween == null)
            {
                Go.killAllTweensWithTarget(icon);
                Go.killAllTweensWithTarget(largeIconFilled);
                Go.killAllTweensWithTarget(largeIconOutline);
                largeSpriteEnableTween = null;
                largeSpriteDisableTween = Go.to(icon, 0.25f, new GoTweenConfig().floatProp("alpha", 1f));
                Go.to(largeIconFilled, 0.25f, new GoTweenConfig().floatProp("alpha", 0f));
                Go.to(largeIconOutline, 0.25f, new GoTweenConfig().floatProp("alpha", 0f));
            }
        }

        /// <summary>
        /// NGUI sends OnClick, OnScroll and OnTooltip to the object under the pointer, so these run
        /// from input on the marker's collider.
        /// </summary>
        private void OnClick()
        {
            if (OnSelected != null)
            {
                OnSelected(this);
            }
        }

        private void OnScroll(float scrollDelta)
        {
            // Lets scrolling over a marker zoom the map, as it does over the map's drag area.
            map.HandleScrollEvent(cachedGameObject, scrollDelta);
        }

        private void OnTooltip(bool show)
        {
        }

        public void UpdateData(MarkerRecord markerRecord, UIMapViewMarkerAnchor anchor)
        {
            // needed for proper pooling
            this.anchor = anchor;
            this.CurrentMarker = markerRecord;

            // Settings are taken from the record, so the serialized field tracks the marker this
            // pooled instance currently shows.
            markerSettings = markerRecord.MarkerSettings;
            
            // set icon
            SerializedSprite iconSprite = null;
            SerializedSprite largeIconFilledSprite = null;
            SerializedSprite largeIconOutlineSprite = null;
            // The record picks the alternative or the normal set; each sprite is only used if it
            // has an atlas and a non-empty sprite name, and otherwise that widget keeps its
            // previous sprite.
            if (markerRecord.UseAlternativeIcon)
            {
                if (markerSettings.WorldMapIconAlternative != null && markerSettings.WorldMapIconAlternative.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIconAlternative.spriteName))
                {
                    iconSprite = markerSettings.WorldMapIconAlternative;
                }

                if (markerSettings.WorldMapIconLargeFilledAlternative != null && markerSettings.WorldMapIconLargeFilledAlternative.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIconLargeFilledAlternative.spriteName))
                {
                    largeIconFilledSprite = markerSettings.WorldMapIconLargeFilledAlternative;
                }

                if (markerSettings.WorldMapIconLargeOutlineAlternative != null && markerSettings.WorldMapIconLargeOutlineAlternative.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIconLargeOutlineAlternative.spriteName))
                {
                    largeIconOutlineSprite = markerSettings.WorldMapIconLargeOutlineAlternative;
                }
            }
            else
            {
                if (markerSettings.WorldMapIcon != null && markerSettings.WorldMapIcon.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIcon.spriteName))
                {
                    iconSprite = markerSettings.WorldMapIcon;
                }

                if (markerSettings.WorldMapIconLargeFilled != null && markerSettings.WorldMapIconLargeFilled.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIconLargeFilled.spriteName))
                {
                    largeIconFilledSprite = markerSettings.WorldMapIconLargeFilled;
                }

                if (markerSettings.WorldMapIconLargeOutline != null && markerSettings.WorldMapIconLargeOutline.atlas != null && !string.IsNullOrEmpty(markerSettings.WorldMapIconLargeOutline.spriteName))
                {
                    largeIconOutlineSprite = markerSettings.WorldMapIconLargeOutline;
                }
            }
            if (markerSettings)
            {
                if (iconSprite != null)
                {
                    // Starts with the small icon visible and the large icons transparent; the next
                    // UpdatePosition fades to the large icons if the zoom calls for it.
                    icon.ApplySerializedSprite(iconSprite, true, false);
                    icon.color = iconColorNormal;
                    icon.alpha = 1f;
                }

                if (largeIconFilledSprite != null)
                {
                    largeIconFilled.ApplySerializedSprite(largeIconFilledSprite, true, false);
                    largeIconFilled.color = Color.white;
                    largeIconFilled.alpha = 0f;
                }

                if (largeIconOutlineSprite != null)
                {
                    largeIconOutline.ApplySerializedSprite(largeIconOutlineSprite, true, false);
                    largeIconOutline.color = outlineColorNormal;
                    largeIconOutline.alpha = 0f;
                }
            }

            UpdateLabelAnchor();
        }

        public void Select()
        {
        }

        public void Deselect()
        {
        }

        /// <summary>
        /// Writes the localized name and the font settings, then positions the label on the icon
        /// edge chosen by the settings' anchor pivot.
        /// </summary>
        private void UpdateLabelAnchor()
        {
            label.cachedTransform.rotation = Quaternion.identity;
            label.text = Localizer.Get(markerSettings.Name);
            label.fontSize = markerSettings.WorldMapFontSize;
            label.pivot = markerSettings.WorldMapFontPivot;

            // World-space bounds of both icons, so the label position is set in world space.
            Bounds boundsSmallIcon = NGUIMath.CalculateAbsoluteWidgetBounds(icon.transform);
            Bounds boundsLargeIcon = NGUIMath.CalculateAbsoluteWidgetBounds(largeIconFilled.transform);
            Vector3 iconCenterSmall = boundsSmallIcon.center;
            Vector3 iconCenterLarge = boundsLargeIcon.center;

            // Left pivots use the left edge and right pivots the right edge; Top uses the top and
            // Bottom the bottom; Center keeps the bounds' center. TopLeft gives the icon's
            // top-left corner.
            var pivot = markerSettings.WorldMapFontAnchor;
            if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.TopLeft)
            {
                iconCenterSmall.x = boundsSmallIcon.min.x;
                iconCenterLarge.x = boundsLargeIcon.min.x;
            }
            else if (pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight || pivot == UIWidget.Pivot.TopRight)
            {
                iconCenterSmall.x = boundsSmallIcon.max.x;
                iconCenterLarge.x = boundsLargeIcon.max.x;
            }

            if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.TopRight)
            {
                iconCenterSmall.y = boundsSmallIcon.max.y;
                iconCenterLarge.y = boundsLargeIcon.max.y;
            }
            else if(pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight || pivot == UIWidget.Pivot.BottomLeft)
            {
                iconCenterSmall.y = boundsSmallIcon.min.y;
                iconCenterLarge.y = boundsLargeIcon.min.y;
            }

            // The large icon's alpha is eased with a quadratic in-out curve: alpha 0 puts the
            // label at the small icon's point, alpha 1 at the large icon's, and alpha 0.5 halfway,
            // so the label moves along with the cross-fade.
            label.transform.position = Vector3.Lerp(iconCenterSmall, iconCenterLarge, GoEaseQuadratic.EaseInOut(largeIconFilled.alpha, 0f, 1f, 1f));
        }

        private void OnReturnedToPool()
        {
            CurrentMarker = null;
            // Drops the map's click handler, so a reused instance has no subscribers left from its
            // last use.
            OnSelected = null;

            Go.killAllTweensWithTarget(icon);
            Go.killAllTweensWithTarget(largeIconFilled);
            Go.killAllTweensWithTarget(largeIconOutline);
            largeSpriteEnableTween = null;
            largeSpriteDisableTween = null;

            // All sprites become transparent until UpdateData makes the small icon visible again.
            icon.alpha = 0f;
            largeIconFilled.alpha = 0f;
            largeIconOutline.alpha = 0f;
        }
    }
}

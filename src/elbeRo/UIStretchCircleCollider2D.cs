/*
 * Fits a CircleCollider2D's radius and centre to the target rect according to the style.
 */
using UnityEngine;

namespace elbeRo
{
    [RequireComponent(typeof(CircleCollider2D))]
    [AddComponentMenu("ELBERO/UI/Stretch CircleCollider2D")]
    public class UIStretchCircleCollider2D : AbstractStretchComponent
    {
        private CircleCollider2D circleCollider2D;
        
        protected override void Awake ()
        {
            // Fetched before base.Awake, so an Apply triggered there already has the collider.
            circleCollider2D = base.GetComponent<CircleCollider2D>();
            base.Awake();
        }

        [ContextMenu( "Apply" )]
        protected override void Apply ()
        {
            Rect rect = new Rect();
            if( !GetTargetRect( out rect ) ) return;

            float radius = circleCollider2D.radius;
            Vector2 center = circleCollider2D.center;
            float width = rect.width;
            float height = rect.height;
            // A style not listed here keeps the current radius and centre.
            switch(Style)
            {
                case UIStretch.Style.BasedOnHeight:
                    // The radius is half the chosen dimension, so the circle's diameter equals
                    // that dimension.
                    radius = height * 0.5f;
                    center.x = rect.center.x;
                    center.y = rect.center.y;
                    break;
                case UIStretch.Style.Horizontal:
                    // Only the x centre moves; y keeps its current value.
                    radius = width * 0.5f;
                    center.x = rect.center.x;
                    break;
                case UIStretch.Style.Vertical:
                    radius = height * 0.5f;
                    center.y = rect.center.y;
                    break;
                case UIStretch.Style.Both:
                    // The longer side decides, so the circle spans the rect's longer side: a
                    // 200x100 rect gives radius 100.
                    radius = Mathf.Max( height, width ) * 0.5f;
                    center.y = rect.center.y;
                    center.x = rect.center.x;
                    break;
            }
            circleCollider2D.radius = radius;
            circleCollider2D.center = center;
        }
    }
}

/*
 * Fits a SphereCollider's radius, and its centre in x and y, to the target rect; the centre's z is
 * left as it was.
 */
using UnityEngine;

namespace elbeRo
{
    [RequireComponent(typeof(SphereCollider))]
    [AddComponentMenu("ELBERO/UI/Stretch SphereCollider")]
    public class UIStretchSphereCollider : AbstractStretchComponent
    {
        private SphereCollider sphereCollider;
        
        protected override void Awake ()
        {
            // Fetched before base.Awake, so an Apply triggered there already has the collider.
            sphereCollider = base.GetComponent<SphereCollider>();
            base.Awake();
        }

        [ContextMenu( "Apply" )]
        protected override void Apply ()
        {
            Rect rect = new Rect();
            if( !GetTargetRect( out rect ) ) return;

            float radius = sphereCollider.radius;
            Vector3 center = sphereCollider.center;
            float width = rect.width;
            float height = rect.height;
            // A style not listed here keeps the current radius and centre.
            switch(Style)
            {
                case UIStretch.Style.BasedOnHeight:
                    radius = height * 0.5f;
                    center.x = rect.center.x;
                    center.y = rect.center.y;
                    break;
                case UIStretch.Style.Horizontal:
                    radius = width * 0.5f;
                    center.x = rect.center.x;
                    break;
                case UIStretch.Style.Vertical:
                    // Vertical takes the radius from the height and moves only the y centre.
                    radius = height * 0.5f;
                    center.y = rect.center.y;
                    break;
                case UIStretch.Style.Both:
                    // The longer side decides the radius: a 200x100 rect gives 100.
                    radius = Mathf.Max( height, width ) * 0.5f;
                    center.y = rect.center.y;
                    center.x = rect.center.x;
                    break;
            }
            sphereCollider.radius = radius;
            sphereCollider.center = center;
        }
    }
}

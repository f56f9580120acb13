/*
 * Fits a BoxCollider2D's size and centre to the target rect and keeps any axis the style does not
 * select.
 */
using UnityEngine;

namespace elbeRo {
    [AddComponentMenu("ELBERO/UI/Stretch BoxCollider2D")]
    [RequireComponent(typeof(BoxCollider2D))]
    public class UIStretchBoxCollider2D : AbstractStretchComponent
    {
        private BoxCollider2D boxCollider;

        protected override void Awake ()
        {
            // Fetched before base.Awake, so an Apply triggered there finds the collider.
            this.boxCollider = base.GetComponent<BoxCollider2D>();
            base.Awake();
        }

        [ContextMenu( "Apply" )]
        protected override void Apply ()
        {
            Rect rect = new Rect();
            if( !GetTargetRect( out rect ) ) return;

            // Outside play mode, Apply can also be reached from the Apply context menu, so a
            // missing reference is fetched again.
            if( !Application.isPlaying && !boxCollider )
            {
                boxCollider = GetComponent<BoxCollider2D>();
            }
            
            if( !boxCollider )
            {
                Debug.LogError( "There is not BoxCollider2D component on this game object.", this );
            }

            // Set Properties
            Vector2 newSize = boxCollider.size;
            Vector2 newCenter = boxCollider.center;

            float width = rect.width;
            float height = rect.height;

            // BasedOnHeight makes a square as tall as the rect: a 300x100 rect gives size (100,
            // 100) at the rect's centre.
            if( Style == UIStretch.Style.BasedOnHeight )
            {
                newSize.x = height;
                newSize.y = height;
                newCenter.x = rect.center.x;
                newCenter.y = rect.center.y;
            }
            else
            {
                // Both sets each axis; Horizontal or Vertical sets one axis and leaves the other
                // axis's size and centre as they were.
                if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Horizontal)
                {
                    newSize.x = width;
                    newCenter.x = rect.center.x;
                }
                if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Vertical)
                {
                    newSize.y = height;
                    newCenter.y = rect.center.y;
                }
            }
            boxCollider.size = newSize;
            boxCollider.center = newCenter;
        }
    }
}

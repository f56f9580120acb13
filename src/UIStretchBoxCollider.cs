/*
 * Fits a BoxCollider's size and centre in x and y to the target rect whenever Apply runs, and
 * leaves z as it was.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/UIStretchBoxCollider")]
[RequireComponent(typeof(BoxCollider))]
public class UIStretchBoxCollider : AbstractStretchComponent
{
    private BoxCollider boxCollider;

    protected override void Awake ()
    {
        // Fetched before base.Awake, because base.Awake may already call Apply when applyFlag
        // includes Awake.
        this.boxCollider = base.GetComponent<Collider>() as BoxCollider;
        base.Awake();
    }

    [ContextMenu( "Apply" )]
    protected override void Apply ()
    {
        Rect rect = new Rect();
        if( !GetTargetRect( out rect ) ) return;

        // Set Properties
        Vector3 newSize = boxCollider.size;
        Vector3 newCenter = boxCollider.center;

        float width = rect.width;
        float height = rect.height;

        // BasedOnHeight makes a square as tall as the rect. Both, Horizontal and Vertical copy
        // both axes or one axis, and any other style leaves the collider unchanged.
        if( Style == UIStretch.Style.BasedOnHeight )
        {
            newSize.x = height;
            newSize.y = height;
            newCenter.x = rect.center.x;
            newCenter.y = rect.center.y;
        }
        else
        {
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

/*
 * Sizes and centres the UIWidget on this object to the target rect, which is measured relative to
 * the parent transform.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/Stretching/Stretch Widget")]
[ExecuteInEditMode]
public class UIStretchWidget : AbstractStretchComponent
{
    private UIWidget widget;

    protected override void Apply ()
    {
        Rect rect = new Rect();
        if( !GetTargetRect( out rect, transform.parent ) ) return;

        // Fetched on the first Apply, because this class has no Awake override.
        if( !widget ) widget = this.GetComponent<UIWidget>();

        // Set Properties
        Rect newRect = new Rect();
        // Starts from the widget's current size, so a dimension the style does not select keeps
        // its value.
        newRect.width = widget.width;
        newRect.height = widget.height;
        newRect.center = widget.localCenter;

        Vector2 center = rect.center;
        if( Style == UIStretch.Style.BasedOnHeight )
        {
            newRect.height = rect.height;
            newRect.width = rect.height;
            center = rect.center;
        }
        else
        {
            if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Horizontal)
            {
                center.x = rect.center.x;
                newRect.width = rect.width;
            }
            if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Vertical)
            {
                center.y = rect.center.y;
                newRect.height = rect.height;
            }
        }
        // Setting the centre moves x and y while keeping the size: width 100 with centre (0, 0)
        // gives x -50, and SetRect receives that value.
        newRect.center = center;

        if( widget )
            widget.SetRect( newRect.x, newRect.y, newRect.width, newRect.height );
    }
}

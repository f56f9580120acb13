/*
 * Fits the UIPanel's base clip region to the target rect and changes only the axes that the chosen
 * style selects.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("ELBERO/UI/UIStretchPanel")]
[ExecuteInEditMode]
public class UIStretchPanel : AbstractStretchComponent
{
    private UIPanel panel = null;

    protected override void Awake ()
    {
        // Must be set before base.Awake, since base.Awake may call Apply when applyFlag includes
        // Awake.
        panel = base.GetComponent<UIPanel>();
        base.Awake();
    }

    protected override void Apply ()
    {
        Rect rect = new Rect();
        if( !GetTargetRect( out rect ) ) return;

        // Set Properties
        Vector4 panelRegion = panel.baseClipRegion;

        // baseClipRegion packs centre x, centre y, width and height. Each part starts at its
        // current value, so axes the style does not select are written back unchanged.
        Vector2 size = new Vector2( panelRegion.z, panelRegion.w );
        Vector2 center = new Vector2( panelRegion.x, panelRegion.y );

        float width = rect.width;
        float height = rect.height;

        if( Style == UIStretch.Style.BasedOnHeight )
        {
            // BasedOnHeight gives a square region as tall as the rect and centred on it.
            size.x = height;
            size.y = height;
            center.x = rect.center.x;
            center.y = rect.center.y;
        }
        else
        {
            if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Horizontal)
            {
                size.x = width;
                center.x = rect.center.x;
            }
            if (Style == UIStretch.Style.Both || Style == UIStretch.Style.Vertical)
            {
                size.y = height;
                center.y = rect.center.y;
            }
        }
        panel.baseClipRegion = new Vector4( center.x, center.y, size.x, size.y );
    }
}

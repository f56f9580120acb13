/*
 * Resizes or moves something on this object to match a target rectangle, and subclasses decide
 * what Apply changes. Awake finds the parent UIRoot and, if none was assigned, a camera for the
 * object's layer. After that, Awake, OnEnable, Update, FixedUpdate and LateUpdate each call Apply
 * only when applyFlag includes that event. Subclasses call GetTargetRect, which turns the first
 * assigned source into a rect and then applies relativeSize and padding.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("")]
[ExecuteInEditMode]
public abstract class AbstractStretchComponent : UIBase
{
    /// <summary>
    /// Each value is a separate bit, so several events can be combined in applyFlag: OnEnable |
    /// Update is 2 | 4 = 6.
    /// </summary>
    [FlagsAttribute]
    public enum ApplyType
    {
        Awake      = 1 << 0,
        OnEnable   = 1 << 1,
        Update     = 1 << 2,
        LateUpdate = 1 << 3,
        FixedUpdate= 1 << 4
    }
    [EnumFlagMask]
    [SerializeField] private ApplyType applyFlag = ApplyType.OnEnable;

    /// <summary>
    /// Keeps data saved under the old field name when scenes load.
    /// </summary>
    [FormerlySerializedAs("m_style")]
    [SerializeField] private UIStretch.Style style = UIStretch.Style.Both;
    [SerializeField] protected Camera uiCamera = null;
    [SerializeField] protected UIWidget widgetContainer = null;
    [SerializeField] protected UIPanel panelContainer = null;
    [SerializeField] protected Transform container = null;
    [SerializeField] protected Renderer rendererContainer = null;
    /// <summary>
    /// Multiplies the target width and height; x and y are not scaled.
    /// </summary>
    [SerializeField] protected Vector2 relativeSize = Vector2.one;
    [SerializeField] protected float paddingLeft = 0;
    [SerializeField] protected float paddingRight = 0;
    [SerializeField] protected float paddingTop = 0;
    [SerializeField] protected float paddingBottom = 0;

    protected Camera UICamera { get { return this.uiCamera; } set { this.uiCamera = value; } }
    /// <summary>
    /// Setting the container or the style reapplies at once instead of waiting for the next
    /// scheduled event.
    /// </summary>
    public UIWidget WidgetContainer { get { return this.widgetContainer; } set { this.widgetContainer = value; Apply(); } }
    public UIStretch.Style Style { get { return this.style; }  set { this.style = value; Apply(); } }

    private UIRoot root = null;
    /// <summary>
    /// True only when every bit of type is set: with applyFlag 6, Update gives 6 &amp; 4 = 4 and
    /// passes, while Awake gives 0 and fails.
    /// </summary>
    private bool ShouldApply(ApplyType type) { return (applyFlag & type) == type; }

    [ContextMenu( "Apply" )]
    protected abstract void Apply();

    protected override void Awake ()
    {
        base.Awake();

        // root and the camera are looked up before the Awake check so that an Apply run from here
        // already has them; root stays null when there is no UIRoot parent.
        root = NGUITools.FindInParents<UIRoot>( this.cachedGameObject );
        if( this.UICamera == null )
        {
            this.UICamera = NGUITools.FindCameraForLayer( this.cachedGameObject.layer );
        }
        if( ShouldApply( ApplyType.Awake ) )
        {
            Apply();
        }
    }

    protected override void OnEnable ()
    {
        base.OnEnable();
        if( ShouldApply( ApplyType.OnEnable) )
        {
            Apply();
        }
    }

    private void Update()
    {
        if( ShouldApply( ApplyType.Update) )
        {
            Apply();
        }
    }

    private void FixedUpdate()
    {
        if( ShouldApply( ApplyType.FixedUpdate) )
        {
            Apply();
        }
    }

    private void LateUpdate()
    {
        if( ShouldApply( ApplyType.LateUpdate) )
        {
            Apply();
        }
    }

    /// <summary>
    /// Returns false when no source is assigned; rect is then zero, though relativeSize and padding
    /// are still added to it.
    /// </summary>
    protected bool GetTargetRect( out Rect rect, Transform relativeTo = null )
    {
        bool didSucceeded = false;
        rect = new Rect();

        // Sources are tried in this fixed order, and only the first assigned one is used.
        if( panelContainer != null )
        {
            // Screen is the container
            if( panelContainer.clipping == UIDrawCall.Clipping.None )
            {
                // Half of the UIRoot units per screen pixel, so the rect spans the whole screen
                // centred on zero: activeHeight 720 on a 2560x1440 screen gives 0.25, xMin -640
                // and yMin -360. Without a root, each pixel counts as one unit.
                float pixelSize = (root != null) ? root.activeHeight/(float)Screen.height *0.5f : 0.5f;
                rect.xMin = -Screen.width*pixelSize;
                rect.yMin = -Screen.height*pixelSize;
                rect.xMax = -rect.xMin;
                rect.yMax = -rect.yMin;
            }
            else // Panel is the container
            {
                // finalClipRegion holds centre x, centre y, width and height, so (10, 20, 100, 50)
                // becomes x -40 and y -5.
                Vector4 cr = panelContainer.finalClipRegion;
                rect.x = cr.x - (cr.z * 0.5f);
                rect.y = cr.y - (cr.w * 0.5f);
                rect.width = cr.z;
                rect.height = cr.w;
            }
            didSucceeded = true;
        }
        else if( widgetContainer != null ) // some widgets have hidden parents, get the bounds before putting it into other variables.
        {
            Bounds containerBounds = widgetContainer.CalculateBounds( transform );
            rect.x = containerBounds.min.x; // these variables could be negative!
            rect.y = containerBounds.min.y;
            rect.width = containerBounds.size.x;
            rect.height = containerBounds.size.y;
            didSucceeded = true;
        }
        else if( container != null )
        {
            // Bounds are measured relative to relativeTo when it is given, otherwise relative to
            // this transform.
            Bounds containerBounds = NGUIMath.CalculateRelativeWidgetBounds( relativeTo ?? transform, container );
            rect.x = containerBounds.min.x; // these variables could be negative!
            rect.y = containerBounds.min.y;
            rect.width = containerBounds.size.x;
            rect.height = containerBounds.size.y;
            didSucceeded = true;
        }
        else if( rendererContainer != null )
        {
            Bounds b = rendererContainer.bounds;
            // Renderer bounds are in world space; the centre and size are brought into this
            // object's local space to match the other sources.
            b.center = cachedTransform.InverseTransformPoint( b.center );
            b.size = cachedTransform.InverseTransformVector( b.size );
            rect.x = b.min.x;
            rect.y = b.min.y;
            rect.width = b.size.x;
            rect.height = b.size.y;
            didSucceeded = true;
        }
        else if( uiCamera != null )
        {
            // pixelRect is in screen pixels; with a UIRoot it is rescaled to root units and
            // centred on zero.
            rect = uiCamera.pixelRect;
            if( root != null )
            {
                float w = rect.width;
                float h = rect.height;
                if( root && (root.pixelSizeAdjustment != 1f) && h > 1f )
                {
                    // A 1920x1080 view with activeHeight 720 gives a scale of 0.667, which yields
                    // a 1280x720 rect at (-640, -360).
                    float scale = root.activeHeight / h;
                    w *= scale;
                    h *= scale;
                }

                rect.width = w;
                rect.height = h;

                rect.x = -rect.width*0.5f;
                rect.y = -rect.height*0.5f;
            }
            didSucceeded = true;
        }

        // Scaling keeps x fixed, so the rect shrinks toward its left and bottom edges: x -100 and
        // width 200 with relativeSize.x 0.5 end with width 100 and centre -50.
        rect.width *= this.relativeSize.x;
        rect.height *= this.relativeSize.y;
        // Padding pushes each edge outward by its own amount: x moves left by paddingLeft, and
        // width grows by both side paddings.
        rect.x -= paddingLeft;
        rect.y -= paddingBottom;
        rect.width += paddingLeft + paddingRight;
        rect.height += paddingTop + paddingBottom;

        return didSucceeded;
    }
}

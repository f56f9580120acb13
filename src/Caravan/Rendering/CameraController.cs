/*
 * Drives an orthographic camera that follows the local player's avatar and outlines registered
 * renderers. Update turns pointer drags and wheel scrolls into deltas. LateUpdate refreshes the
 * reference point from the avatar, applies the deltas to a target offset and zoom, smooths toward
 * them in unscaled time and pushes the view back inside bounds built from the caravan and any
 * current encounter. CameraStateFlag bits gate input, movement and restriction, and focusing,
 * shaking and translating change them, then restore the default set. For outlines, the render
 * callbacks swap in outline-shader copies of the materials, render into two targets, composite
 * them and restore the originals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Encounter;
using UnityEngine;

namespace Caravan.Rendering
{
    [AddComponentMenu("Caravan/Input/Camera Controller")]
    public class CameraController : MonoBehaviourSingleton<CameraController>
    {
        #region MemberDeclarations

        /// <summary>
        /// Range of orthographic sizes. Each movement update maps the 0-to-1 zoom value into it
        /// through size.Lerp.
        /// </summary>
        [SerializeField]
        private MinMaxFloat size = new MinMaxFloat(14f, 32f);

        /// <summary>
        /// Smooth time, in seconds, for the camera offset to follow its target.
        /// </summary>
        [SerializeField]
        private float positionSmoothTime = 0.4f;
        
        /// <summary>
        /// Smooth time for the correction that pulls the view back inside the bounds. It has its
        /// own damping velocity, so it does not disturb the follow damping.
        /// </summary>
        [SerializeField]
        private float clampPositionTime = 0.2f;

        [SerializeField]
        private float zoomSmoothTime = 0.2f;  

        /// <summary>
        /// Scales the raw wheel delta into a zoom change. With 0.05, a wheel step of +1 moves zoom
        /// from 0.25 to 0.20.
        /// </summary>
        [SerializeField]
        private float scrollWheelSpeed = 0.05f;

        /// <summary>
        /// Starting value for both the target zoom and the damped zoom in OnAwake.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float initialZoom = 0.25f;

        [Obsolete("Not used right now")]
        [SerializeField]
        [HideInInspector]
        private MinMaxFloat caravanRectDeadZoneHorizontal;

        [Obsolete("Not used right now")]
        [SerializeField]
        [HideInInspector]
        private MinMaxFloat caravanRectDeadZoneVertical;

        /// <summary>
        /// Viewport point, as fractions of width and height, where focused positions are placed and
        /// around which the avatar must stay visible. With (0.5, 0.2) it is the horizontal centre,
        /// a fifth of the way up from the bottom.
        /// </summary>
        [SerializeField]
        private Vector2 hotSpot = new Vector2(0.5f, 0.2f);

        /// <summary>
        /// Layers on which a hovered UI object still lets drags and wheel input reach the camera.
        /// The default of -1 sets every bit.
        /// </summary>
        [SerializeField]
        private LayerMask eventReceiverMask = -1;

        /// <summary>
        /// Passed to the outline shader as _LineColor.
        /// </summary>
        [SerializeField]
        private Color outlineColor = new Color(1f, 1f, 1f, 1f);

        private Camera cachedCamera;

        /// <summary>
        /// Offset from the reference point that actually positions the camera, chasing
        /// targetOffset. Both start as the camera's own position, because referencePoint starts at
        /// zero.
        /// </summary>
        private Vector3 dampedOffset;

        /// <summary>
        /// Offset the camera is heading for. Drags, focus calls, clamping and translate completion
        /// write it.
        /// </summary>
        private Vector3 targetOffset;

        /// <summary>
        /// SmoothDamp velocity state. It must persist across frames for the damping to stay
        /// continuous.
        /// </summary>
        private Vector3 positionDampingVelocity;

        private Vector3 clampDampingVelocity;

        /// <summary>
        /// Target zoom in the range 0 to 1. dampedZoom follows it and is what sets the orthographic
        /// size.
        /// </summary>
        private float zoom;

        private float zoomDampingVelocity;

        private float dampedZoom;

        /// <summary>
        /// Screen position of the previous drag sample, so each Moved frame yields only the
        /// movement since the last one.
        /// </summary>
        private Vector3 lastInputPosition;

        private DragState dragState;

        private CameraStateFlag flag = defaultFlag;

        /// <summary>
        /// Avatar position on the camera's plane. The camera sits at this point plus dampedOffset.
        /// </summary>
        private Vector3 referencePoint;

        /// <summary>
        /// Running shake or translate tween. It is destroyed before a new one starts or when a
        /// focus begins.
        /// </summary>
        private GoTween currentTransformTween;

        /// <summary>
        /// Pending wait for a smooth focus to settle. It is killed when another focus starts.
        /// </summary>
        private Coroutine focusCoroutine;

        /// <summary>
        /// Last bounds from TryGetCameraWorldBounds, also drawn by the gizmos.
        /// </summary>
        private Rect worldBounds = new Rect();

        /// <summary>
        /// Caravan bounds widened by the visible width, drawn in yellow by the gizmos.
        /// </summary>
        private Rect caravanBounds = new Rect();

        /// <summary>
        /// Per-frame temporary targets for scene colour and outline output, taken in OnPreRender
        /// and released in OnRenderImage.
        /// </summary>
        private RenderTexture renderTextureColor;

        private RenderTexture renderTextureOutline;

        private Material outlineShaderMaterial;

        private Shader outlineShader;

        /// <summary>
        /// Renderers drawn with the outline shader. AddOutline keeps the entries unique.
        /// </summary>
        private List<Renderer> outlineRenderers = new List<Renderer>();

        /// <summary>
        /// Each outlined renderer's shared materials from before the swap. The map is rebuilt every
        /// OnPreRender and read in OnPostRender to restore them.
        /// </summary>
        private Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>(); 

        /// <summary>
        /// Maps a source material to its outline copy, so each source material is copied once and
        /// the copy is reused across renderers and frames.
        /// </summary>
        private Dictionary<Material, Material> materialDictionary = new Dictionary<Material, Material>();

        /// <summary>
        /// Per-frame input deltas written by Update, then applied and zeroed at the end of
        /// LateUpdate. deltaMousePosition is in world units.
        /// </summary>
        private Vector3 deltaMousePosition = Vector3.zero;

        private Vector3 deltaWheel = Vector3.zero;

        #endregion

        #region Types
        
        private enum DragState
        {
            Idle,
            Dragging
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Default control set, with input, movement and bounds restriction all active. Focus,
        /// shake and translate return to it when they finish.
        /// </summary>
        private static CameraStateFlag defaultFlag =
            CameraStateFlag.UseInput |
            CameraStateFlag.Update |
            CameraStateFlag.Restrict;



        /// <summary>
        /// Current orthographic size, which lags the target zoom while damping.
        /// </summary>
        public float Size
        {
            get
            {
                return cachedCamera.orthographicSize;
            }
        }

        public float InitialZoom
        {
            get
            {
                return initialZoom;
            }
        }

        /// <summary>
        /// Callers can set any mix of bits. LateUpdate moves the camera only for Update and
        /// Restrict and reads input only for UseInput.
        /// </summary>
        public CameraStateFlag Flag
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
            }
        }

        #endregion

        #region UnityCallbacks

        /// <summary>
        /// Requires a Camera on the same object. The outline resources are created only when
        /// CheckSupport passes, and the render callbacks check it again before using them.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            cachedCamera = GetComponent<Camera>();
            zoom = dampedZoom = initialZoom;
            dampedOffset = targetOffset = cachedTransform.position;
            dragState = DragState.Idle;

            if (CheckSupport() == true)
            {
                outlineShader = Shader.Find("Caravan/SpriteDepthBlend Outline");
                outlineShaderMaterial = new Material(Shader.Find("Hidden/OutlineEffect"));
                // Keeps this runtime-only material out of the hierarchy and out of saved scenes.
                outlineShaderMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Paired with the removal in OnDisable, so a disabled camera receives no shutdown
            // events.
            EventSystem.Instance.AddListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
        }

        void OnDisable()
        {
            EventSystem.Instance.RemoveListener<PlayerShutdownEvent>(HandlePlayerShutdownEvent);
        }

        /// <summary>
        /// Binds two colour buffers that share the colour texture's depth buffer: buffer 0 receives
        /// the scene and buffer 1 the outline output. Both are screen-sized and fetched fresh each
        /// frame. Every live outlined renderer then gets outline-shader copies of its materials for
        /// this render.
        /// </summary>
        void OnPreRender()
        {            
            if (CheckSupport() == true)
            {
                renderTextureColor = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
                renderTextureOutline = RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);

                RenderBuffer[] renderBuffers = new RenderBuffer[]
                        {
                            renderTextureColor.colorBuffer,
                            renderTextureOutline.colorBuffer
                        };

                UnityEngine.Graphics.SetRenderTarget(renderBuffers, renderTextureColor.depthBuffer);
                
                // Cleared every frame, so renderers that were removed leave no stale entries.
                originalMaterials.Clear();
                for (int i = 0; i < outlineRenderers.Count; i++)
                {
                    Renderer renderer = outlineRenderers[i];
                    
                    // Destroyed renderers compare equal to null in Unity and are skipped here and
                    // in OnPostRender.
                    if (renderer != null)
                    {
                        originalMaterials[renderer] = renderer.sharedMaterials;

                        var materials = new Material[renderer.sharedMaterials.Length];
                        for (int k = 0; k < renderer.sharedMaterials.Length; k++)
                        {
                            Material mat = renderer.sharedMaterials[k];
                            Material newMat;
                            if (!materialDictionary.TryGetValue(mat,out newMat))
                            {
                                newMat = new Material(mat);
                                newMat.name += "_outline";
                                newMat.shader = outlineShader;
                                materialDictionary[mat] = newMat;
                            }
                            materials[k] = newMat;
                        }

                        renderer.sharedMaterials = materials;
                    }
                }

            }
        }

        /// <summary>
        /// Composites the frame through the outline material, feeding it both captured targets and
        /// the line colour, then returns the temporary textures to the pool. Without support, it
        /// copies the image unchanged.
        /// </summary>
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (CheckSupport() == true)
            {
                outlineShaderMaterial.SetTexture("_SceneSource", renderTextureColor);
                outlineShaderMaterial.SetTexture("_OutlineSource", renderTextureOutline);
                outlineShaderMaterial.SetColor("_LineColor", outlineColor);
				UnityEngine.Graphics.Blit(source, destination, outlineShaderMaterial);

                RenderTexture.ReleaseTemporary(renderTextureColor);
                RenderTexture.ReleaseTemporary(renderTextureOutline);
            }
            else
            {
                UnityEngine.Graphics.Blit(source, destination);
            }
        }

        /// <summary>
        /// Puts each renderer's original shared materials back, using the map filled in
        /// OnPreRender, then resets the active render target.
        /// </summary>
        void OnPostRender()
        {
            if (CheckSupport() == true)
            {
                for (int i = 0; i < outlineRenderers.Count; i++)
                {
                    if (outlineRenderers[i] != null)
                    {
                        outlineRenderers[i].sharedMaterials = originalMaterials[outlineRenderers[i]];
                    }
                }
                
                UnityEngine.Graphics.SetRenderTarget(null);
            }
        }
        
        /// <summary>
        /// Input is skipped until the local player is initialised. While UseInput is off, the
        /// deltas stay zero.
        /// </summary>
        void Update()
        {
            if (LocalPlayer.Instance.IsInitialized == false)
                return;

            if ((Flag & CameraStateFlag.UseInput) == CameraStateFlag.UseInput)
            {
                HandleMouseWheelInput();
                HandleMouseInput();
            }
        }

        void LateUpdate()
        {
            if (LocalPlayer.Instance.IsInitialized == false)
                return;

            // The reference point is refreshed first, so this frame's offsets and clamping use the
            // avatar's current position.
            UpdateReferencePoint();

            if ((Flag & CameraStateFlag.UseInput) == CameraStateFlag.UseInput)
            {
                // The drag delta is subtracted. When the pointer moves a world point 2 units
                // right, the target offset moves 2 units left, so the scene appears to follow the
                // pointer.
                SetTargetOffset(targetOffset - deltaMousePosition);

                if (deltaWheel.sqrMagnitude > 0.0f)
                {
                    // A positive wheel y lowers zoom. Clamp01 keeps it in range and SetZoom runs
                    // only on an actual change, so at zoom 0 further upward scrolling does
                    // nothing.
                    float newZoom = Mathf.Clamp01(zoom - deltaWheel.y);
                    if (newZoom != zoom)
                    {
                        SetZoom(newZoom);
                    }
                }
            }
            if ((Flag & CameraStateFlag.Update) == CameraStateFlag.Update)
            {
                UpdateMovementAndSize();
            }

            // Clamping runs after movement so it corrects the position just set. It is skipped
            // when there are neither caravan nor encounter bounds.
            if ((Flag & CameraStateFlag.Restrict) == CameraStateFlag.Restrict &&
                TryGetCameraWorldBounds(out worldBounds) == true)
            {
                ClampPosition(worldBounds);
            }

            // Deltas are cleared every frame, so each input sample is applied only once.
            deltaMousePosition = Vector3.zero;
            deltaWheel = Vector3.zero;
        }

        /// <summary>
        /// In play mode, draws the bounds as CheckBounds widens them around the reference point
        /// (blue) and the widened caravan bounds (yellow).
        /// </summary>
        void OnDrawGizmos()
        {
            if (Application.isPlaying)
            {
                Rect dragRect = worldBounds;
                Rect visibleRect = GetVisibleWorldRect();

                dragRect.min = Vector2.Min(dragRect.min, (Vector2)referencePoint - new Vector2(hotSpot.x * visibleRect.width, hotSpot.y * visibleRect.height));
                dragRect.max = Vector2.Max(dragRect.max, (Vector2)referencePoint + new Vector2(visibleRect.width * (1.0f - hotSpot.x), visibleRect.height * (1.0f - hotSpot.y)));
                
                DrawRect(dragRect, Color.blue);
                DrawRect(caravanBounds, Color.yellow);
            }
        }

        private void DrawRect(Rect rect, Color color)
        {
            Vector3 p1 = new Vector3(rect.xMin, rect.yMin, 0.0f);
            Vector3 p2 = new Vector3(rect.xMin, rect.yMax, 0.0f);
            Vector3 p3 = new Vector3(rect.xMax, rect.yMax, 0.0f);
            Vector3 p4 = new Vector3(rect.xMax, rect.yMin, 0.0f);

            // The previous gizmo colour is restored afterwards, so other gizmo code is unaffected.
            Color prevColor = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p2, p3);
            Gizmos.DrawLine(p3, p4);
            Gizmos.DrawLine(p4, p1);
            Gizmos.color = prevColor;
                
        }

        #endregion

        #region Input

        /// <summary>
        /// Drag state machine on touch 0. Began starts a drag only while Idle, and only when no UI
        /// object is hovered or the hovered one is on a layer in eventReceiverMask. Moved while
        /// Dragging records a world-space delta, and Ended or Canceled returns to Idle. Moves from
        /// a drag that never started are ignored.
        /// </summary>
        private void HandleMouseInput()
        {
            TouchPhase currentTouchPhase = InputHelper.GetTouchPhase(0);
            if (currentTouchPhase == TouchPhase.Began && dragState == DragState.Idle)
            {
                if (UICamera.hoveredObject == null ||
                    LayerMaskExtension.ContainsLayer(eventReceiverMask, UICamera.hoveredObject.layer))
                {
                    lastInputPosition = InputHelper.GetTouchLocation(0);
                    dragState = DragState.Dragging;
                }
            }
            else if (currentTouchPhase == TouchPhase.Moved && dragState == DragState.Dragging)
            {
                Vector2 mousePosition = InputHelper.GetTouchLocation(0);

                // Both points are converted with the current camera, so the delta is in world
                // units at the present zoom. z is zeroed so depth stays fixed.
                Vector3 deltaPosition =  cachedCamera.ScreenToWorldPoint(mousePosition) - cachedCamera.ScreenToWorldPoint(lastInputPosition);
                deltaPosition.z = 0.0f;
                lastInputPosition = mousePosition;
                deltaMousePosition = deltaPosition;
            }
            else if ((currentTouchPhase == TouchPhase.Ended || currentTouchPhase == TouchPhase.Canceled) && dragState == DragState.Dragging)
            {
                dragState = DragState.Idle;
            }
        }

        /// <summary>
        /// When UI blocks the pointer, deltaWheel keeps the zero set by the previous LateUpdate.
        /// </summary>
        private void HandleMouseWheelInput()
        {
            if (UICamera.hoveredObject == null || LayerMaskExtension.ContainsLayer(eventReceiverMask, UICamera.hoveredObject.layer))
            {
                deltaWheel = Input.mouseScrollDelta * scrollWheelSpeed;
            }
        }

        #endregion

        #region CameraLogic

        /// <summary>
        /// While the caravan is alive, its world bounds are widened horizontally by the share of
        /// the visible width on each side of the hot spot. With a visible width of 40 and hotSpot.x
        /// of 0.5, each side grows by 20. A current encounter's bounds are then merged in. Returns
        /// false when neither applies, and LateUpdate then skips clamping.
        /// </summary>
        private bool TryGetCameraWorldBounds(out Rect bounds)
        {
            bool foundBounds = false;
            bounds = new Rect();

            if (LocalPlayer.Instance.CaravanController.Record.IsAlive)
            {
                Vector2 caravanMin, caravanMax;
                Bounds caravanWorldBounds = LocalPlayer.Instance.CaravanController.Record.GetWorldBounds();
                caravanMin = caravanWorldBounds.min;
                caravanMax = caravanWorldBounds.max;
                Rect visibleRect = GetVisibleWorldRect();
                caravanMin.x -= visibleRect.width * hotSpot.x;
                caravanMax.x += visibleRect.width * (1.0f - hotSpot.x);
                caravanBounds.min = caravanMin;
                caravanBounds.max = caravanMax;
                bounds = caravanBounds;
                foundBounds = true;
            }

            if (LocalPlayer.Instance.CaravanController.CurrentEncounter)
            {
                AbstractEncounter encounter = LocalPlayer.Instance.CaravanController.CurrentEncounter;
                Vector2 encounterMin, encounterMax;
                encounter.GetWorldBounds(out encounterMin, out encounterMax);
                bounds.min = Vector2.Min(bounds.min, encounterMin);
                bounds.max = Vector2.Max(bounds.max, encounterMax);
                foundBounds = true;
            }

            return foundBounds;
        }

        /// <summary>
        /// Offset and zoom are damped with unscaled time, so the camera keeps moving while the time
        /// scale is 0. The position is the reference point plus the damped offset, keeping the
        /// camera's own z.
        /// </summary>
        private void UpdateMovementAndSize()
        {
            dampedOffset = Vector3.SmoothDamp(dampedOffset, targetOffset, ref positionDampingVelocity, positionSmoothTime, Mathf.Infinity, Time.unscaledDeltaTime);

            dampedZoom = Mathf.SmoothDamp(dampedZoom, zoom, ref zoomDampingVelocity, zoomSmoothTime, Mathf.Infinity, Time.unscaledDeltaTime);
            cachedCamera.orthographicSize = size.Lerp(dampedZoom);


            Vector3 position = referencePoint + dampedOffset;
            position.z = cachedTransform.position.z;
            cachedTransform.position = position;
        }

        /// <summary>
        /// CheckBounds yields the shift that brings the visible area back inside, and the camera
        /// moves toward it with its own damping. On each axis that needed a shift, both offsets are
        /// rewritten from the new position. The next UpdateMovementAndSize then does not pull the
        /// camera back out, and drags past the edge do not accumulate in targetOffset.
        /// </summary>
        private void ClampPosition(Rect worldBounds)
        {
            Vector3 clampOffset = Vector3.zero;
            if (CheckBounds(referencePoint, worldBounds, GetVisibleWorldRect(), out clampOffset) == true)
            {
                Vector3 clampTarget = cachedTransform.position + clampOffset;
                cachedTransform.position = Vector3.SmoothDamp(cachedTransform.position, clampTarget, ref clampDampingVelocity, clampPositionTime, Mathf.Infinity, Time.unscaledDeltaTime);
                if (clampOffset.x != 0.0f)
                {
                    Vector3 position = cachedTransform.position;
                    dampedOffset.x = targetOffset.x = position.x - referencePoint.x;
                }
                if (clampOffset.y != 0.0f)
                {
                    dampedOffset.y = targetOffset.y = cachedTransform.position.y - referencePoint.y;
                }
            }
        }

        /// <summary>
        /// Runs only while the caravan controller, its record and a live caravan exist and its
        /// avatar has an agent. Otherwise the last reference point is kept. The camera's own z is
        /// used.
        /// </summary>
        private void UpdateReferencePoint()
        {
            if (LocalPlayer.Instance.CaravanController != null &&
                LocalPlayer.Instance.CaravanController.Record &&
                LocalPlayer.Instance.CaravanController.Record.IsAlive == true)
            {
                HeroRecord hero = LocalPlayer.Instance.CaravanController.Record.GetAvatar();

                if (hero && hero.Agent)
                {
                    Vector3 newReferencePoint = new Vector3(hero.Agent.cachedTransform.position.x, hero.Agent.cachedTransform.position.y, cachedTransform.position.z);
                    SetReferencePoint(newReferencePoint);
                }
            }
        }

        /// <summary>
        /// The bounds are first grown to include the area the visible rect covers when the
        /// reference point sits at the hot spot, so the avatar stays reachable even outside the
        /// caravan and encounter bounds. Each visible edge lying outside then adds to the offset:
        /// with bounds xMin 0 and visible xMin -3, offset.x is +3. Returns true when any shift is
        /// needed.
        /// </summary>
        private bool CheckBounds(Vector3 referencePoint, Rect cameraWorldBounds, Rect cameraVisibleRect, out Vector3 offset)
        {
            offset = Vector2.zero;

            cameraWorldBounds.min = Vector2.Min(cameraWorldBounds.min, (Vector2)referencePoint - new Vector2(hotSpot.x * cameraVisibleRect.width, hotSpot.y * cameraVisibleRect.height));
            cameraWorldBounds.max = Vector2.Max(cameraWorldBounds.max, (Vector2)referencePoint + new Vector2(cameraVisibleRect.width * (1.0f - hotSpot.x), cameraVisibleRect.height * (1.0f - hotSpot.y)));

            if (cameraWorldBounds.xMin > cameraVisibleRect.xMin)
            {
                offset.x += cameraWorldBounds.xMin - cameraVisibleRect.xMin;
            }

            if (cameraWorldBounds.xMax < cameraVisibleRect.xMax)
            {
                offset.x += cameraWorldBounds.xMax - cameraVisibleRect.xMax;
            }

            if (cameraWorldBounds.yMin > cameraVisibleRect.yMin)
            {
                offset.y += cameraWorldBounds.yMin - cameraVisibleRect.yMin;
            }

            if (cameraWorldBounds.yMax < cameraVisibleRect.yMax)
            {
                offset.y += cameraWorldBounds.yMax - cameraVisibleRect.yMax;
            }

            return offset.sqrMagnitude > 0.0f;
        }

        /// <summary>
        /// Viewport corners mapped to world space. On an orthographic camera the depth passed does
        /// not change x or y.
        /// </summary>
        private Rect GetVisibleWorldRect()
        {
            return new Rect()
            {
                min = cachedCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)),
                max = cachedCamera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f)),
            };
        }

        #endregion

        #region CameraAPI

        /// <summary>
        /// With smooth false, the damped offset snaps too, so the next movement update places the
        /// camera there at once.
        /// </summary>
        public void SetTargetOffset(Vector3 offset, bool smooth = true)
        {
            targetOffset = offset;

            if (smooth == false)
            {
                dampedOffset = targetOffset;
            }
        }

        /// <summary>
        /// Zoom is clamped to 0..1. With smooth false, the damped zoom jumps to it as well.
        /// </summary>
        public void SetZoom(float zoom, bool smooth = true)
        {
            this.zoom = Mathf.Clamp01(zoom);

            if (smooth == false)
            {
                dampedZoom = this.zoom;
            }
        }

        /// <summary>
        /// Only the transform's current position is used.
        /// </summary>
        public void FocusObject(Transform transform, bool smooth = true, float? zoom = null)
        {
            FocusPosition(transform.position, smooth, zoom);
        }

        

        /// <summary>
        /// Focus an object. 
        /// </summary>
        /// 
        /// <param name="worldPosition">The world position.</param>
        /// <param name="smooth">Move and zoom smoothly.</param>
        /// <param name="zoom">Zoom factor. Null means the zoom level will not change.</param>
        public void FocusPosition(Vector3 worldPosition, bool smooth = true, float? zoom = null)
        {
            // Cancels any earlier focus wait and ends a drag, so pointer moves do not fight the
            // new target.
            if (focusCoroutine != null)
            {
                focusCoroutine.KillCoroutine();
                focusCoroutine = null;
            }

            dragState = DragState.Idle;

            // The point now at the hot spot, at the target's viewport depth, is subtracted from
            // the target to get the camera move. With that point at (10,4), a target at (13,6) and
            // the camera at (10,8), the camera goal is (13,10). The goal then becomes an offset
            // from the refreshed reference point, with z dropped.
            Vector3 wpInViewport = cachedCamera.WorldToViewportPoint(worldPosition);

            Vector3 delta = worldPosition - cachedCamera.ViewportToWorldPoint(new Vector3(hotSpot.x, hotSpot.y, wpInViewport.z));
            worldPosition = cachedTransform.position + delta;

            UpdateReferencePoint();
            Vector3 offset = worldPosition - referencePoint;
            SetTargetOffset(new Vector3(offset.x, offset.y, 0.0f), smooth);

            if (zoom != null)
            {
                SetZoom(zoom.Value, smooth);
            }

            // A running shake or translate tween is destroyed and the default flags are set again,
            // so ExternallyControlled does not block the focus movement.
            if (currentTransformTween != null)
            {
                currentTransformTween.destroy();
                currentTransformTween = null;
                Flag = defaultFlag;
            }

            // A smooth focus turns off input until offset and zoom settle. The completion handler
            // restores the defaults whether the wait finished or was killed.
            if (smooth == true)
            {
                Flag &= ~CameraStateFlag.UseInput;
                focusCoroutine = Coroutine.Create(WaitForMovementFinished());
                focusCoroutine.OnJobComplete += (bool wasKilled) =>
                {
                    Flag = defaultFlag;
                };
                focusCoroutine.Start();
            }
        }

        /// <summary>
        /// Ends once the offset is within 0.1 units (squared 0.01) and the zoom within 0.001 of
        /// their targets. It relies on the Update flag staying set so that damping continues.
        /// </summary>
        private IEnumerator WaitForMovementFinished()
        {
            while ((dampedOffset - targetOffset).sqrMagnitude > 0.01f || Mathf.Abs(dampedZoom - zoom) > 0.001f)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Overwritten by the next LateUpdate whenever the avatar can be found.
        /// </summary>
        public void SetReferencePoint(Vector3 reference)
        {
            referencePoint = reference;
        }

        /// <summary>
        /// Includes renderers on inactive children. Each renderer is stored only once.
        /// </summary>
        public void AddOutline(GameObject go)
        {
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
            {
                if (!outlineRenderers.Contains(r))
                {
                    outlineRenderers.Add(r);
                }
            }
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift entries still to be checked. Every
        /// match is removed.
        /// </summary>
        public void RemoveOutline(GameObject go)
        {
            Renderer[] goRenderers = go.GetComponentsInChildren<Renderer>(true);
            for (int i = 0, count = goRenderers.Length; i < count; ++i)
            {
                Renderer renderer = goRenderers[i];
                for (int j = outlineRenderers.Count; --j >= 0;)
                {
                    if (outlineRenderers[j] == renderer)
                    {
                        outlineRenderers.RemoveAt(j);
                    }
                }
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Stops any running tween and all Go tweens on the camera transform. It then sets the flag
        /// to ExternallyControlled alone, so LateUpdate neither reads input nor moves or clamps the
        /// camera while the tween owns the transform. The defaults return on completion.
        /// </summary>
        public void Shake(Vector3 intensity, float time)
        {
            if (currentTransformTween != null)
            {
                currentTransformTween.destroy();
                currentTransformTween = null;
            }
            Go.killAllTweensWithTarget(cachedCamera.transform);
            Flag = CameraStateFlag.ExternallyControlled;
            currentTransformTween = Go.to(cachedCamera.transform, time, new GoTweenConfig().shake(intensity, GoShakeType.Position, 1, true).onComplete((AbstractGoTween t) =>
            {
                Flag = defaultFlag;
                currentTransformTween = null;
            }));
        }

        /// <summary>
        /// Takes control like Shake and converts the target so it ends at the hot spot, as
        /// FocusPosition does. On completion, the reference point is refreshed and both offsets are
        /// set from the final camera position, so default following resumes without a jump. By
        /// default the tween ignores the time scale.
        /// </summary>
        public void Translate(Vector3 worldPosition, float time, GoEaseType easeType = GoEaseType.Linear, GoUpdateType updateType = GoUpdateType.TimeScaleIndependentUpdate)
        {
            if (currentTransformTween != null)
            {
                currentTransformTween.destroy();
                currentTransformTween = null;
            }
            Go.killAllTweensWithTarget(cachedCamera.transform);
            Flag = CameraStateFlag.ExternallyControlled;

            Vector3 wpInViewport = cachedCamera.WorldToViewportPoint(worldPosition);

            Vector3 delta = worldPosition - cachedCamera.ViewportToWorldPoint(new Vector3(hotSpot.x, hotSpot.y, wpInViewport.z));
            worldPosition = cachedTransform.position + delta;

            currentTransformTween = Go.to(cachedCamera.transform, time, new GoTweenConfig().position(worldPosition, false).setEaseType(easeType).setUpdateType(updateType).onComplete((AbstractGoTween t) =>
            {
                Flag = defaultFlag;
                currentTransformTween = null;
                UpdateReferencePoint();
                targetOffset = dampedOffset = worldPosition - referencePoint;
            }));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Outlines need image effects, render textures and at least two simultaneous render
        /// targets, matching the two buffers bound in OnPreRender. Subclasses may override the
        /// check.
        /// </summary>
        protected virtual bool CheckSupport()
        {
            if (SystemInfo.supportsImageEffects == false || SystemInfo.supportsRenderTextures == false || SystemInfo.supportedRenderTargetCount < 2)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Stops the camera's tweens when the player shuts down, except while the application is
        /// quitting.
        /// </summary>
        private void HandlePlayerShutdownEvent(PlayerShutdownEvent @event)
        {
            if (IsApplicationShuttingDown == false)
            {
                Go.killAllTweensWithTarget(cachedTransform);
            }
        }

        #endregion
    }
}

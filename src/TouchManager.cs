/*
 * Polls the device's touches once per frame from a self-started coroutine and remembers, for each
 * finger id, the object its ray last hit. Phase changes become C# events, plus optional
 * SendMessage calls on those objects. Began records the finger and its object. Moved compares the
 * new hit with the stored one to raise exit, enter and move. Ended or Canceled sends the end
 * notifications and forgets the finger. The finger map is the shared state: it drives single-touch
 * filtering and is cleared on pause and reset.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#endregion

/// <summary>
///     mobile touch manager
///     handles touch, swipe and drag events
///     touch events have to be initiated manually using UpdateTouch
/// </summary>
public class TouchManager : IPausable, IReset
{
    #region events

    public event Action<Touch> OnTouchBegin;

    public event Action<Touch> OnTouchMoved;

    public event Action<Touch> OnTouchEnded;

    /// <summary>
    /// The collider events fire only when the raycast hits something, while the plain touch events
    /// fire for every processed touch.
    /// </summary>
    public event Action<Touch, GameObject> OnTouchColliderExit;

    public event Action<Touch, GameObject> OnTouchColliderEnter;

    public event Action<Touch, GameObject> OnTouchColliderEnded;

    public event Action<Touch, GameObject> OnTouchColliderBegin;

    public event Action<Touch, GameObject> OnTouchColliderMove;

    #endregion

    #region fields

    /// <summary>
    ///     pointer to the update coroutine
    /// </summary>
    protected Coroutine updateCoroutine;

    /// <summary>
    ///     keeps track of the touches and the current Gameobject hovering above
    /// </summary>
    protected Dictionary<int, GameObject> touches = new Dictionary<int, GameObject>();

    #endregion

    #region constructors

    public TouchManager(LayerMask layerMask = default(LayerMask))
    {
        LayerMask = layerMask;
        // The coroutine starts at once, so polling runs from construction until paused.
        updateCoroutine = Coroutine.Create(update: Update(), autoStart: true, autoCache: null);
        NotifyCollider = true;
        AllowMultiTouch = false;
    }

    #endregion

    #region properties

    public bool IsPaused
    {
        get;
        private set;
    }

    public LayerMask LayerMask
    {
        get;
        set;
    }

    public bool NotifyCollider
    {
        get;
        set;
    }

    public bool AllowMultiTouch
    {
        get;
        set;
    }

    #endregion

    #region methods

    /// <summary>
    ///     clean up
    /// </summary>
    ~TouchManager()
    {
        if (updateCoroutine != null)
        {
            updateCoroutine.KillCoroutine();
            updateCoroutine = null;
        }

        touches.Clear();
    }

    /// <summary>
    ///     finds the actual gameobject at the position of the touch
    /// </summary>
    /// <param name="screenPosition">Screen position.</param>
    protected virtual GameObject GetGameObject(Vector2 screenPosition)
    {
        if (Camera.main == null)
        {
            Debug.LogError("Camera has been destroyed or is not set, touch input will not be recognized");
        }
        else
        {
            Ray goRay = Camera.main.ScreenPointToRay(screenPosition);
            // The layer mask value is a bitmask, so objects on layers outside it are ignored by
            // the ray, which has no length limit.
            RaycastHit[] rh = Physics.RaycastAll(goRay, Mathf.Infinity, LayerMask.value);

            if (rh.Length > 0)
            {
                RaycastHit closestRaycast = rh.ClosestHit();
                // Reporting the rigidbody's object means a hit on a child collider is attributed
                // to the body that owns it.
                return closestRaycast.rigidbody != null
                    ? closestRaycast.rigidbody.gameObject
                    : closestRaycast.collider.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    ///     updates the touch
    /// </summary>
    protected IEnumerator Update()
    {
        while (true)
        {
            UpdateTouch();
            // Yielding null resumes on the next frame, so UpdateTouch runs once per frame for as
            // long as the coroutine runs.
            yield return null;
        }
// ReSharper disable once IteratorNeverReturns
    }

    /// <summary>
    ///     handles a touch input aka adds or removes a touch to the list
    /// </summary>
    public void UpdateTouch()
    {
        foreach (Touch touch in InputHelper.Touches)
        {
            if (AllowMultiTouch)
            {
                ProcessTouch(touch);
            }
            else
            {
                // Single-touch rule: a touch is handled only when no finger is tracked or when it
                // is the tracked finger. E.g. while finger 0 is held, finger 1's touches are
                // skipped; once finger 0 ends and is removed, finger 1's next Moved is processed
                // and starts tracking it.
                if (touches.Count == 0 || touches.ContainsKey(touch.fingerId))
                {
                    ProcessTouch(touch);
                }
            }
        }
    }

    /// <summary>
    ///     Processes the touch.
    /// </summary>
    /// <param name="touch">Touch.</param>
    public void ProcessTouch(Touch touch)
    {
        if (touch.phase == TouchPhase.Began)
        {
            GameObject go = GetGameObject(touch.position);
            // Stored even when nothing was hit, so the finger keeps the single-touch slot over
            // empty space.
            touches[touch.fingerId] = go;

            if (OnTouchBegin != null)
            {
                OnTouchBegin(touch);
            }

            if (go != null)
            {
                if (OnTouchColliderBegin != null)
                {
                    OnTouchColliderBegin(touch, go);
                }
            }
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            GameObject old;
            if (touches.TryGetValue(touch.fingerId, out old))
            {
            }

            GameObject go = GetGameObject(touch.position);

            // Moving off an object onto nothing sends only an exit for the old object.
            if (go == null && old != null)
            {
                if (NotifyCollider)
                {
                    old.gameObject.SendMessage(
                        methodName: "OnTouchExit",
                        value: touch,
                        options: SendMessageOptions.DontRequireReceiver);
                }

                if (OnTouchColliderExit != null)
                {
                    OnTouchColliderExit(touch, old);
                }
            }
            else if (go != null && go != old)
            {
                // Moving straight from one object to another exits the old one before entering the
                // new one.
                if (old != null)
                {
                    if (NotifyCollider)
                    {
                        old.gameObject.SendMessage(
                            methodName: "OnTouchExit",
                            value: touch,
                            options: SendMessageOptions.DontRequireReceiver);
                    }

                    if (OnTouchColliderExit != null)
                    {
                        OnTouchColliderExit(touch, old);
                    }
                }

                if (NotifyCollider)
                {
                    go.gameObject.SendMessage(
                        methodName: "OnTouchEnter",
                        value: touch,
                        options: SendMessageOptions.DontRequireReceiver);
                }

                if (OnTouchColliderEnter != null)
                {
                    OnTouchColliderEnter(touch, go);
                }
            }

            // Saved so the next Moved compares against this frame's hit.
            touches[touch.fingerId] = go;

            // Move notifications come after any enter, on each Moved frame spent over an object.
            if (go != null)
            {
                if (NotifyCollider)
                {
                    go.gameObject.SendMessage(methodName: "OnTouchMove", value: touch, options: SendMessageOptions.DontRequireReceiver);
                }

                if (OnTouchColliderMove != null)
                {
                    OnTouchColliderMove(touch, go);
                }
            }

            if (OnTouchMoved != null)
            {
                OnTouchMoved(touch);
            }
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            GameObject go;
            // Only fingers recorded at Began, or picked up by a later Moved, get collider end
            // notifications; removing the entry frees the single-touch slot.
            if (touches.TryGetValue(touch.fingerId, out go))
            {
                if (go != null)
                {
                    if (NotifyCollider)
                    {
                        // The object receives OnTouchExit here, the same message it gets when the
                        // finger slides off it.
                        go.gameObject.SendMessage(
                            methodName: "OnTouchExit",
                            value: touch,
                            options: SendMessageOptions.DontRequireReceiver);
                    }

                    if (OnTouchColliderEnded != null)
                    {
                        OnTouchColliderEnded(touch, go);
                    }
                }

                touches.Remove(touch.fingerId);
            }

            // Raised for every processed end, whether the finger was tracked or not.
            if (OnTouchEnded != null)
            {
                OnTouchEnded(touch);
            }
        }
    }

    #region IPausable implementation

    public bool Pause()
    {
        if (!IsPaused)
        {
            // Clearing drops fingers still held; after Continue, such a finger can be tracked
            // again on its next Moved with no previous object, so it gets an enter for whatever it
            // is over.
            touches.Clear();

            IsPaused = true;
            updateCoroutine.Pause();
            return true;
        }
        // Returns false when already paused, so repeated calls change nothing.
        return false;
    }

    public bool Continue()
    {
        if (IsPaused)
        {
            updateCoroutine.Continue();
            IsPaused = false;

            return true;
        }
        return false;
    }

    #endregion

    #region IReset implementation

    public void DoReset()
    {
        // Clears only the pause flag and the tracked fingers; LayerMask, NotifyCollider and
        // AllowMultiTouch keep their values.
        IsPaused = false;
        touches.Clear();
    }

    #endregion

    #endregion
}

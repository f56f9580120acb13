using UnityEngine;

/// <summary>
/// holds information from when a touch began
/// </summary>
public class Swipe : IPoolObject
{
    public Swipe()
    {
    }

    public bool IsNew
    {
        get;
        set;
    }

    //time of the touch began event
    public float StartTime
    {
        get;
        set;
    }

    public float CurrentTime
    {
        get;
        set;
    }

    public float Duration
    {
        get
        {
            return CurrentTime - StartTime;
        }
    }

    public float distanceFromStart
    {
        get { return Vector2.Distance(StartPosition, Position); }
    }

    /// <summary>
    /// squared distance from the start
    /// </summary>
    public float SquaredDistanceFromStart
    {
        // The squared form skips the square root of distanceFromStart, so compare it against
        // squared thresholds.
        get { return Vector2.SqrMagnitude(Position - StartPosition); }
    }

    public Vector2 LastPosition
    {
        get;
        private set;
    }

    public Vector2 Position
    {
        get;
        set;
    }

    //location of the touch began event
    public Vector2 StartPosition
    {
        get;
        private set;
    }

    //unique id uniquely identifying this touch
    public int FingerId
    {
        get;
        set;
    }

    /// <summary>
    /// Difference between last position end current position
    /// </summary>
    public Vector2 Velocity
    {
        get
        {
            return Position - LastPosition;
        }
    }

    public bool IsValid
    {
        // Valid only once IsNew is cleared and FingerId is something other than -1.
        get { return !IsNew && FingerId != -1; }
    }

    #region IPoolObject implementation
    public void OnReturnedToPool()
    {
        FingerId = 0;
        IsNew = false;

        LastPosition = StartPosition = Position = Vector2.zero;

        StartTime = CurrentTime = 0;
    }
    #endregion

    /// <summary>
    /// Starts a swipe with all three positions equal, so Velocity, distance and Duration all begin
    /// at zero.
    /// </summary>
    public void FirstUpdate(Vector3 position)
    {
        StartTime = Time.time;
        CurrentTime = Time.time;
        Position = position;
        StartPosition = position;
        LastPosition = position;
    }

    public void Update()
    {
        // Velocity is Position minus LastPosition, so it shows only a Position set after this
        // call. Until then it reads zero.
        LastPosition = Position;
        CurrentTime = Time.time;
    }
}

// Stand-in for GoKit: AbstractGoTween, the timeline of a tween (state, direction, iterations, delay and handlers).
using System;
using UnityEngine;

public abstract class AbstractGoTween {
    public GoTweenState state { get; protected set; }
    /// <summary>Length of one iteration.</summary>
    public float duration { get; protected set; }
    /// <summary>Length of all iterations (infinite for iterations &lt; 0).</summary>
    public float totalDuration { get; protected set; }
    public float delay { get; protected set; }
    public GoUpdateType updateType { get; protected set; }
    public int iterations { get; protected set; }
    public bool autoRemoveOnComplete { get; set; }
    public bool isReversed { get; protected set; }
    public bool isFrom { get; protected set; }

    protected float _totalElapsedTime;
    protected float _elapsedDelay;
    protected bool _delayComplete;
    protected bool _fireIterationStart;
    protected bool _didComplete;
    protected int _currentIteration;

    protected Action<AbstractGoTween> _onIterationStart;
    protected Action<AbstractGoTween> _onComplete;

    /// <summary>Time on the timeline, delay excluded.</summary>
    public float totalElapsedTime {
        get { return _totalElapsedTime; }
    }

    public void setonIterationStartHandler(Action<AbstractGoTween> onIterationStart) {
        _onIterationStart = onIterationStart;
    }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) {
        _onComplete = onComplete;
    }

    /// <summary>Sets up the values the tween reads from its target; called once before it first moves.</summary>
    protected abstract void onInit();

    /// <summary>Applies the current timeline position to the target.</summary>
    protected abstract void applyTime(float iterationTime);

    protected bool isAtEnd {
        get { return isReversed ? _totalElapsedTime <= 0f : _totalElapsedTime >= totalDuration; }
    }

    bool isAtStart {
        get { return isReversed ? _totalElapsedTime >= totalDuration : _totalElapsedTime <= 0f; }
    }

    /// <summary>Advances the tween by deltaTime (already scaled); returns true once it is complete.</summary>
    public virtual bool update(float deltaTime) {
        if (state == GoTweenState.Destroyed) {
            return false;
        }
        if (!_delayComplete) {
            _elapsedDelay += deltaTime;
            if (_elapsedDelay < delay) {
                return false;
            }
            deltaTime = _elapsedDelay - delay;
            _delayComplete = true;
        }
        onInit();
        if (_fireIterationStart) {
            _fireIterationStart = false;
            _onIterationStart?.Invoke(this);
        }

        _totalElapsedTime = Mathf.Clamp(_totalElapsedTime + (isReversed ? -deltaTime : deltaTime), 0f, totalDuration);
        int previousIteration = _currentIteration;
        applyTimeline();
        if (_currentIteration != previousIteration && !isAtEnd) {
            _onIterationStart?.Invoke(this);
        }

        if (isAtEnd) {
            state = GoTweenState.Complete;
            if (!_didComplete) {
                _didComplete = true;
                _onComplete?.Invoke(this);
            }
            return true;
        }
        return false;
    }

    // Splits the total elapsed time into the iteration and the time inside it.
    void applyTimeline() {
        float iterationTime;
        if (duration <= 0f) {
            _currentIteration = 0;
            iterationTime = 0f;
        } else if (iterations >= 0 && _totalElapsedTime >= totalDuration) {
            _currentIteration = Math.Max(0, iterations - 1);
            iterationTime = duration;
        } else {
            _currentIteration = (int)Math.Floor(_totalElapsedTime / duration);
            iterationTime = _totalElapsedTime - _currentIteration * duration;
        }
        applyTime(iterationTime);
    }

    /// <summary>Jumps to a time on the timeline (without firing handlers); skipDelay also ends the delay.</summary>
    public virtual void goTo(float time, bool skipDelay = true) {
        if (state == GoTweenState.Destroyed) {
            return;
        }
        _totalElapsedTime = Mathf.Clamp(time, 0f, totalDuration);
        if (skipDelay) {
            _elapsedDelay = delay;
            _delayComplete = true;
        } else {
            _elapsedDelay = 0f;
            _delayComplete = delay <= 0f;
        }
        _didComplete = false;
        _fireIterationStart = isAtStart;
        if (state == GoTweenState.Complete) {
            state = GoTweenState.Paused;
        }
        onInit();
        applyTimeline();
    }

    public void goToAndPlay(float time, bool skipDelay = true) {
        goTo(time, skipDelay);
        play();
    }

    public virtual void play() {
        if (state == GoTweenState.Destroyed) {
            return;
        }
        if (state == GoTweenState.Complete) {
            _didComplete = false;
        }
        state = GoTweenState.Running;
        Go.addTween(this);
    }

    public virtual void pause() {
        if (state != GoTweenState.Destroyed) {
            state = GoTweenState.Paused;
        }
    }

    public void playForward() {
        isReversed = false;
        play();
    }

    public void playBackwards() {
        isReversed = true;
        play();
    }

    /// <summary>Flips the direction of play; the tween stays where it is on the timeline.</summary>
    public void reverse() {
        isReversed = !isReversed;
    }

    /// <summary>Back to the start of the timeline (the end when reversed).</summary>
    public void rewind(bool skipDelay = true) {
        goTo(isReversed ? totalDuration : 0f, skipDelay);
    }

    public void restart(bool skipDelay = true) {
        rewind(skipDelay);
        play();
    }

    public virtual void destroy() {
        state = GoTweenState.Destroyed;
        Go.removeTween(this);
    }
}

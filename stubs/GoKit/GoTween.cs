// Stand-in for GoKit: GoTween, a tween of one target that moves its tween properties along the eased timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween {
    readonly List<AbstractTweenProperty> _tweenPropertyList = new List<AbstractTweenProperty>();
    GoEaseType _easeType;
    Func<float, float, float, float, float> _easeFunction;
    bool _didInit;

    public object target { get; private set; }
    public AnimationCurve easeCurve { get; set; }

    public GoEaseType easeType {
        get { return _easeType; }
        set {
            _easeType = value;
            _easeFunction = GoTweenUtils.easeFunctionForType(value);
        }
    }

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null) {
        if (config == null) {
            config = new GoTweenConfig();
        }
        this.target = target;
        this.duration = duration;
        autoRemoveOnComplete = true;
        _fireIterationStart = true;

        delay = config.delay;
        _delayComplete = delay <= 0f;
        iterations = config.iterations;
        easeType = config.easeType;
        updateType = config.propertyUpdateType;
        isFrom = config.isFrom;

        _onComplete = onComplete ?? config.onCompleteAction;

        // A config can serve many tweens: properties already in use by another tween are copied.
        foreach (AbstractTweenProperty property in config.tweenProperties) {
            addTweenProperty(property.isInitialized ? property.clone() : property);
        }

        totalDuration = iterations < 0 ? float.PositiveInfinity : iterations * duration;
    }

    public void addTweenProperty(AbstractTweenProperty tweenProp) {
        if (_tweenPropertyList.Contains(tweenProp)) {
            return;
        }
        if (!tweenProp.validateTarget(target)) {
            Debug.LogError("GoKit: " + tweenProp.GetType().Name + " cannot tween a " + (target == null ? "null target" : target.GetType().Name));
            return;
        }
        tweenProp.init(this);
        _tweenPropertyList.Add(tweenProp);
        if (_didInit) {
            tweenProp.prepareForUse();
        }
    }

    /// <summary>False once the target is a destroyed Unity object.</summary>
    public bool isValid() {
        UnityEngine.Object unityObject = target as UnityEngine.Object;
        return !(target is UnityEngine.Object) || unityObject != null;
    }

    protected override void onInit() {
        if (_didInit) {
            return;
        }
        _didInit = true;
        foreach (AbstractTweenProperty property in _tweenPropertyList.ToArray()) {
            property.prepareForUse();
        }
    }

    protected override void applyTime(float iterationTime) {
        if (!isValid()) {
            return;
        }
        float easedTime = ease(iterationTime);
        foreach (AbstractTweenProperty property in _tweenPropertyList.ToArray()) {
            property.tick(easedTime);
        }
    }

    // Fraction of the way from start to end values (may leave 0..1 for back and elastic eases).
    float ease(float iterationTime) {
        if (duration <= 0f) {
            return isReversed ? 0f : 1f;
        }
        if (_easeType == GoEaseType.AnimationCurve) {
            return easeCurve != null ? easeCurve.Evaluate(iterationTime / duration) : iterationTime / duration;
        }
        return _easeFunction(iterationTime, 0f, 1f, duration);
    }
}

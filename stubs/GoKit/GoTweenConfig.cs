// Stand-in for GoKit: GoTweenConfig, the fluent description of a tween (properties, ease, delay, iterations, handler).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig {
    readonly List<AbstractTweenProperty> _tweenProperties = new List<AbstractTweenProperty>();

    public float delay;
    public int iterations = 1;
    public GoEaseType easeType;
    public GoUpdateType propertyUpdateType;
    public bool isFrom;

    public Action<AbstractGoTween> onCompleteAction;

    public List<AbstractTweenProperty> tweenProperties {
        get { return _tweenProperties; }
    }

    #region Tween properties
    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
        return addTweenProperty(new PositionTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) {
        return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
    }

    public GoTweenConfig scale(float endValue, bool isRelative = false) {
        return addTweenProperty(new ScaleTweenProperty(new Vector3(endValue, endValue, endValue), isRelative));
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) {
        return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false) {
        return addTweenProperty(new RotationQuaternionTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false) {
        return addTweenProperty(new RotationTweenProperty(endValue, isRelative, true));
    }

    public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false) {
        return addTweenProperty(new RotationQuaternionTweenProperty(endValue, isRelative, true));
    }

    public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false) {
        return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
    }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) {
        return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
    }

    public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false) {
        return addTweenProperty(new Vector3TweenProperty(propertyName, endValue, isRelative));
    }

    public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp) {
        _tweenProperties.Add(tweenProp);
        return this;
    }
    #endregion

    #region Settings
    public GoTweenConfig setDelay(float seconds) {
        delay = seconds;
        return this;
    }

    /// <summary>Number of iterations; -1 loops forever.</summary>
    public GoTweenConfig setIterations(int iterations) {
        this.iterations = iterations;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType) {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig setUpdateType(GoUpdateType setUpdateType) {
        propertyUpdateType = setUpdateType;
        return this;
    }

    /// <summary>Tween from the given values to the target's current ones.</summary>
    public GoTweenConfig setIsFrom() {
        isFrom = true;
        return this;
    }
    #endregion

    #region Handlers
    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) {
        onCompleteAction = onComplete;
        return this;
    }
    #endregion
}

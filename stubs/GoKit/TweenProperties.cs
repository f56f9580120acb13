// Stand-in for GoKit: the tween properties (transform position, scale, rotation, shake; named float, Vector3 and
// Color properties of any object).
using System;
using UnityEngine;

public class PositionTweenProperty : AbstractVector3TweenProperty {
    readonly bool _useLocalPosition;

    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative) {
        _useLocalPosition = useLocalPosition;
    }

    public override bool validateTarget(object target) {
        return target is Transform;
    }

    protected override Vector3 getValue() {
        Transform t = (Transform)_ownerTween.target;
        return _useLocalPosition ? t.localPosition : t.position;
    }

    protected override void setValue(Vector3 value) {
        Transform t = (Transform)_ownerTween.target;
        if (_useLocalPosition) {
            t.localPosition = value;
        } else {
            t.position = value;
        }
    }
}

public class ScaleTweenProperty : AbstractVector3TweenProperty {
    public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) {
    }

    public override bool validateTarget(object target) {
        return target is Transform;
    }

    protected override Vector3 getValue() {
        return ((Transform)_ownerTween.target).localScale;
    }

    protected override void setValue(Vector3 value) {
        ((Transform)_ownerTween.target).localScale = value;
    }
}

/// <summary>Rotation as euler angles (so relative turns of 360 degrees and more work).</summary>
public class RotationTweenProperty : AbstractVector3TweenProperty {
    readonly bool _useLocalRotation;

    public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative) {
        _useLocalRotation = useLocalRotation;
    }

    public override bool validateTarget(object target) {
        return target is Transform;
    }

    protected override Vector3 getValue() {
        Transform t = (Transform)_ownerTween.target;
        return _useLocalRotation ? t.localEulerAngles : t.eulerAngles;
    }

    protected override void setValue(Vector3 value) {
        Transform t = (Transform)_ownerTween.target;
        if (_useLocalRotation) {
            t.localEulerAngles = value;
        } else {
            t.eulerAngles = value;
        }
    }
}

public class RotationQuaternionTweenProperty : AbstractTweenProperty {
    readonly Quaternion _originalEndValue;
    readonly bool _useLocalRotation;
    Quaternion _startValue;
    Quaternion _endValue;

    public RotationQuaternionTweenProperty(Quaternion endValue, bool isRelative = false, bool useLocalRotation = false) : base(isRelative) {
        _originalEndValue = endValue;
        _useLocalRotation = useLocalRotation;
    }

    public override bool validateTarget(object target) {
        return target is Transform;
    }

    public override void prepareForUse() {
        Transform t = (Transform)_ownerTween.target;
        Quaternion current = _useLocalRotation ? t.localRotation : t.rotation;
        Quaternion given = _isRelative ? current * _originalEndValue : _originalEndValue;
        if (_ownerTween.isFrom) {
            _startValue = given;
            _endValue = current;
        } else {
            _startValue = current;
            _endValue = given;
        }
    }

    public override void tick(float easedTime) {
        Transform t = (Transform)_ownerTween.target;
        Quaternion value = Quaternion.SlerpUnclamped(_startValue, _endValue, easedTime);
        if (_useLocalRotation) {
            t.localRotation = value;
        } else {
            t.rotation = value;
        }
    }
}

/// <summary>Random offsets of up to the magnitude, fading out over the tween; the values are back at the start at the end.</summary>
public class ShakeTweenProperty : AbstractTweenProperty {
    readonly Vector3 _shakeMagnitude;
    readonly GoShakeType _shakeType;
    readonly int _frameMod;
    readonly bool _useLocalProperties;
    int _frameCounter;
    Vector3 _startPosition;
    Vector3 _startScale;
    Vector3 _startEulers;

    public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false) : base(true) {
        _shakeMagnitude = shakeMagnitude;
        _shakeType = shakeType;
        _frameMod = frameMod;
        _useLocalProperties = useLocalProperties;
    }

    public override bool validateTarget(object target) {
        return target is Transform;
    }

    public override void prepareForUse() {
        Transform t = (Transform)_ownerTween.target;
        _startPosition = _useLocalProperties ? t.localPosition : t.position;
        _startScale = t.localScale;
        _startEulers = _useLocalProperties ? t.localEulerAngles : t.eulerAngles;
        _frameCounter = 0;
    }

    public override void tick(float easedTime) {
        bool atEnd = easedTime >= 1f;
        if (!atEnd && _frameMod > 1 && ++_frameCounter % _frameMod != 0) {
            return;
        }
        Transform t = (Transform)_ownerTween.target;
        float falloff = atEnd ? 0f : 1f - Mathf.Clamp01(easedTime);
        if ((_shakeType & GoShakeType.Position) != 0) {
            Vector3 position = _startPosition + randomOffset(falloff);
            if (_useLocalProperties) {
                t.localPosition = position;
            } else {
                t.position = position;
            }
        }
        if ((_shakeType & GoShakeType.Scale) != 0) {
            t.localScale = _startScale + randomOffset(falloff);
        }
        if ((_shakeType & GoShakeType.Eulers) != 0) {
            Vector3 eulers = _startEulers + randomOffset(falloff);
            if (_useLocalProperties) {
                t.localEulerAngles = eulers;
            } else {
                t.eulerAngles = eulers;
            }
        }
    }

    Vector3 randomOffset(float falloff) {
        return new Vector3(
            UnityEngine.Random.Range(-_shakeMagnitude.x, _shakeMagnitude.x) * falloff,
            UnityEngine.Random.Range(-_shakeMagnitude.y, _shakeMagnitude.y) * falloff,
            UnityEngine.Random.Range(-_shakeMagnitude.z, _shakeMagnitude.z) * falloff);
    }
}

public class FloatTweenProperty : AbstractNamedTweenProperty {
    readonly float _originalEndValue;
    float _startValue;
    float _diffValue;

    public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, isRelative) {
        _originalEndValue = endValue;
    }

    protected override Type valueType {
        get { return typeof(float); }
    }

    public override void prepareForUse() {
        float current = (float)getTargetValue();
        float given = _isRelative ? current + _originalEndValue : _originalEndValue;
        _startValue = _ownerTween.isFrom ? given : current;
        _diffValue = (_ownerTween.isFrom ? current : given) - _startValue;
    }

    public override void tick(float easedTime) {
        setTargetValue(_startValue + _diffValue * easedTime);
    }
}

public class Vector3TweenProperty : AbstractNamedTweenProperty {
    readonly Vector3 _originalEndValue;
    Vector3 _startValue;
    Vector3 _diffValue;

    public Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative = false) : base(propertyName, isRelative) {
        _originalEndValue = endValue;
    }

    protected override Type valueType {
        get { return typeof(Vector3); }
    }

    public override void prepareForUse() {
        Vector3 current = (Vector3)getTargetValue();
        Vector3 given = _isRelative ? current + _originalEndValue : _originalEndValue;
        _startValue = _ownerTween.isFrom ? given : current;
        _diffValue = (_ownerTween.isFrom ? current : given) - _startValue;
    }

    public override void tick(float easedTime) {
        setTargetValue(_startValue + _diffValue * easedTime);
    }
}

public class ColorTweenProperty : AbstractNamedTweenProperty {
    readonly Color _originalEndValue;
    Color _startValue;
    Color _diffValue;

    public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(propertyName, isRelative) {
        _originalEndValue = endValue;
    }

    protected override Type valueType {
        get { return typeof(Color); }
    }

    public override void prepareForUse() {
        Color current = (Color)getTargetValue();
        Color given = _isRelative ? current + _originalEndValue : _originalEndValue;
        _startValue = _ownerTween.isFrom ? given : current;
        _diffValue = (_ownerTween.isFrom ? current : given) - _startValue;
    }

    public override void tick(float easedTime) {
        setTargetValue(_startValue + _diffValue * easedTime);
    }
}

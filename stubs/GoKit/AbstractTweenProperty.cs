// Stand-in for GoKit: AbstractTweenProperty, one value of the target that a tween moves (read at start, set each tick).
using System;
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty {
    protected bool _isInitialized;
    protected bool _isRelative;
    protected GoTween _ownerTween;

    public bool isInitialized {
        get { return _isInitialized; }
    }

    protected AbstractTweenProperty(bool isRelative = false) {
        _isRelative = isRelative;
    }

    /// <summary>Whether this property can tween the given target.</summary>
    public virtual bool validateTarget(object target) {
        return true;
    }

    public virtual void init(GoTween owner) {
        _isInitialized = true;
        _ownerTween = owner;
    }

    /// <summary>A copy of the property for another tween.</summary>
    public virtual AbstractTweenProperty clone() {
        AbstractTweenProperty copy = (AbstractTweenProperty)MemberwiseClone();
        copy._isInitialized = false;
        copy._ownerTween = null;
        return copy;
    }

    /// <summary>Reads the start value from the target; called before the tween first moves (and again by callers that re-arm it).</summary>
    public abstract void prepareForUse();

    /// <summary>Sets the value for the eased fraction of the way (0 = start, 1 = end).</summary>
    public abstract void tick(float easedTime);
}

/// <summary>A Vector3 moved from its start to its end value; the end is an offset from the start when relative.</summary>
public abstract class AbstractVector3TweenProperty : AbstractTweenProperty {
    protected Vector3 _originalEndValue;
    protected Vector3 _startValue;
    protected Vector3 _endValue;
    protected Vector3 _diffValue;

    protected AbstractVector3TweenProperty(Vector3 endValue, bool isRelative) : base(isRelative) {
        _originalEndValue = endValue;
    }

    protected abstract Vector3 getValue();
    protected abstract void setValue(Vector3 value);

    public override void prepareForUse() {
        Vector3 current = getValue();
        Vector3 given = _isRelative ? current + _originalEndValue : _originalEndValue;
        if (_ownerTween.isFrom) {
            _startValue = given;
            _endValue = current;
        } else {
            _startValue = current;
            _endValue = given;
        }
        _diffValue = _endValue - _startValue;
    }

    public override void tick(float easedTime) {
        setValue(_startValue + _diffValue * easedTime);
    }
}

/// <summary>Property or field of the target found by name through reflection.</summary>
public abstract class AbstractNamedTweenProperty : AbstractTweenProperty {
    protected readonly string propertyName;
    PropertyInfo property;
    FieldInfo field;

    protected AbstractNamedTweenProperty(string propertyName, bool isRelative) : base(isRelative) {
        this.propertyName = propertyName;
    }

    protected abstract Type valueType { get; }

    public override bool validateTarget(object target) {
        return target != null && findMember(target.GetType());
    }

    bool findMember(Type type) {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        for (Type t = type; t != null; t = t.BaseType) {
            PropertyInfo p = t.GetProperty(propertyName, flags | BindingFlags.DeclaredOnly);
            if (p != null && p.PropertyType == valueType && p.CanRead && p.CanWrite) {
                property = p;
                return true;
            }
            FieldInfo f = t.GetField(propertyName, flags | BindingFlags.DeclaredOnly);
            if (f != null && f.FieldType == valueType) {
                field = f;
                return true;
            }
        }
        return false;
    }

    protected object getTargetValue() {
        if (property == null && field == null) {
            findMember(_ownerTween.target.GetType());
        }
        return property != null ? property.GetValue(_ownerTween.target) : field.GetValue(_ownerTween.target);
    }

    protected void setTargetValue(object value) {
        if (property != null) {
            property.SetValue(_ownerTween.target, value);
        } else {
            field.SetValue(_ownerTween.target, value);
        }
    }
}

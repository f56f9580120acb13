// Stand-in for GoKit: the enums (ease, update, state and shake types). Order as in GoKit, since Unity serializes enums as ints.
using System;

public enum GoEaseType {
    Linear,
    SineIn,
    SineOut,
    SineInOut,
    QuadIn,
    QuadOut,
    QuadInOut,
    CubicIn,
    CubicOut,
    CubicInOut,
    QuartIn,
    QuartOut,
    QuartInOut,
    QuintIn,
    QuintOut,
    QuintInOut,
    ExpoIn,
    ExpoOut,
    ExpoInOut,
    CircIn,
    CircOut,
    CircInOut,
    ElasticIn,
    ElasticOut,
    ElasticInOut,
    Punch,
    BackIn,
    BackOut,
    BackInOut,
    BounceIn,
    BounceOut,
    BounceInOut,
    AnimationCurve
}

/// <summary>Which part of the frame advances a tween. TimeScaleIndependentUpdate runs in Update with unscaled time.</summary>
public enum GoUpdateType {
    Update,
    LateUpdate,
    FixedUpdate,
    TimeScaleIndependentUpdate
}

public enum GoTweenState {
    Running,
    Paused,
    Complete,
    Destroyed
}

[Flags]
public enum GoShakeType {
    Position = 1 << 0,
    Scale = 1 << 1,
    Eulers = 1 << 2
}

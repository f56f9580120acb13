// Stand-in for GoKit: the easing functions (Robert Penner's equations). Each takes (t, b, c, d): elapsed time, start
// value, change in value and duration.
using System;
using UnityEngine;

public static class GoEaseLinear {
    public static float EaseNone(float t, float b, float c, float d) {
        return c * t / d + b;
    }
}

public static class GoEaseSinusoidal {
    public static float EaseIn(float t, float b, float c, float d) {
        return -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
    }
}

public static class GoEaseQuadratic {
    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return c * t * t + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * t * t + b;
        }
        t -= 1f;
        return -c / 2f * (t * (t - 2f) - 1f) + b;
    }
}

public static class GoEaseCubic {
    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return c * t * t * t + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t = t / d - 1f;
        return c * (t * t * t + 1f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * t * t * t + b;
        }
        t -= 2f;
        return c / 2f * (t * t * t + 2f) + b;
    }
}

public static class GoEaseQuartic {
    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return c * t * t * t * t + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t = t / d - 1f;
        return -c * (t * t * t * t - 1f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * t * t * t * t + b;
        }
        t -= 2f;
        return -c / 2f * (t * t * t * t - 2f) + b;
    }
}

public static class GoEaseQuintic {
    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return c * t * t * t * t * t + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t = t / d - 1f;
        return c * (t * t * t * t * t + 1f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * t * t * t * t * t + b;
        }
        t -= 2f;
        return c / 2f * (t * t * t * t * t + 2f) + b;
    }
}

public static class GoEaseExponential {
    public static float EaseIn(float t, float b, float c, float d) {
        return t == 0f ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        return t == d ? b + c : c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        if (t == 0f) {
            return b;
        }
        if (t == d) {
            return b + c;
        }
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * Mathf.Pow(2f, 10f * (t - 1f)) + b;
        }
        t -= 1f;
        return c / 2f * (-Mathf.Pow(2f, -10f * t) + 2f) + b;
    }
}

public static class GoEaseCircular {
    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return -c * (Mathf.Sqrt(1f - t * t) - 1f) + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t = t / d - 1f;
        return c * Mathf.Sqrt(1f - t * t) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        t /= d / 2f;
        if (t < 1f) {
            return -c / 2f * (Mathf.Sqrt(1f - t * t) - 1f) + b;
        }
        t -= 2f;
        return c / 2f * (Mathf.Sqrt(1f - t * t) + 1f) + b;
    }
}

public static class GoEaseElastic {
    public static float EaseIn(float t, float b, float c, float d) {
        if (t == 0f) {
            return b;
        }
        t /= d;
        if (t == 1f) {
            return b + c;
        }
        float p = d * 0.3f;
        float s = p / 4f;
        t -= 1f;
        return -(c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        if (t == 0f) {
            return b;
        }
        t /= d;
        if (t == 1f) {
            return b + c;
        }
        float p = d * 0.3f;
        float s = p / 4f;
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        if (t == 0f) {
            return b;
        }
        t /= d / 2f;
        if (t == 2f) {
            return b + c;
        }
        float p = d * (0.3f * 1.5f);
        float s = p / 4f;
        t -= 1f;
        if (t < 0f) {
            return -0.5f * (c * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p)) + b;
        }
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) * 0.5f + c + b;
    }

    /// <summary>Shakes around the start value and comes back to it.</summary>
    public static float Punch(float t, float b, float c, float d) {
        if (t == 0f) {
            return b;
        }
        t /= d;
        if (t == 1f) {
            return b;
        }
        const float p = 0.3f;
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * (2f * Mathf.PI) / p) + b;
    }
}

public static class GoEaseBack {
    const float Overshoot = 1.70158f;

    public static float EaseIn(float t, float b, float c, float d) {
        t /= d;
        return c * t * t * ((Overshoot + 1f) * t - Overshoot) + b;
    }

    public static float EaseOut(float t, float b, float c, float d) {
        t = t / d - 1f;
        return c * (t * t * ((Overshoot + 1f) * t + Overshoot) + 1f) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        float s = Overshoot * 1.525f;
        t /= d / 2f;
        if (t < 1f) {
            return c / 2f * (t * t * ((s + 1f) * t - s)) + b;
        }
        t -= 2f;
        return c / 2f * (t * t * ((s + 1f) * t + s) + 2f) + b;
    }
}

public static class GoEaseBounce {
    public static float EaseOut(float t, float b, float c, float d) {
        t /= d;
        if (t < 1f / 2.75f) {
            return c * (7.5625f * t * t) + b;
        }
        if (t < 2f / 2.75f) {
            t -= 1.5f / 2.75f;
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        if (t < 2.5f / 2.75f) {
            t -= 2.25f / 2.75f;
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }

    public static float EaseIn(float t, float b, float c, float d) {
        return c - EaseOut(d - t, 0f, c, d) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d) {
        if (t < d / 2f) {
            return EaseIn(t * 2f, 0f, c, d) * 0.5f + b;
        }
        return EaseOut(t * 2f - d, 0f, c, d) * 0.5f + c * 0.5f + b;
    }
}

public static class GoTweenUtils {
    /// <summary>The easing function of an ease type; AnimationCurve is evaluated by the tween itself.</summary>
    public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType) {
        switch (easeType) {
            case GoEaseType.SineIn: return GoEaseSinusoidal.EaseIn;
            case GoEaseType.SineOut: return GoEaseSinusoidal.EaseOut;
            case GoEaseType.SineInOut: return GoEaseSinusoidal.EaseInOut;
            case GoEaseType.QuadIn: return GoEaseQuadratic.EaseIn;
            case GoEaseType.QuadOut: return GoEaseQuadratic.EaseOut;
            case GoEaseType.QuadInOut: return GoEaseQuadratic.EaseInOut;
            case GoEaseType.CubicIn: return GoEaseCubic.EaseIn;
            case GoEaseType.CubicOut: return GoEaseCubic.EaseOut;
            case GoEaseType.CubicInOut: return GoEaseCubic.EaseInOut;
            case GoEaseType.QuartIn: return GoEaseQuartic.EaseIn;
            case GoEaseType.QuartOut: return GoEaseQuartic.EaseOut;
            case GoEaseType.QuartInOut: return GoEaseQuartic.EaseInOut;
            case GoEaseType.QuintIn: return GoEaseQuintic.EaseIn;
            case GoEaseType.QuintOut: return GoEaseQuintic.EaseOut;
            case GoEaseType.QuintInOut: return GoEaseQuintic.EaseInOut;
            case GoEaseType.ExpoIn: return GoEaseExponential.EaseIn;
            case GoEaseType.ExpoOut: return GoEaseExponential.EaseOut;
            case GoEaseType.ExpoInOut: return GoEaseExponential.EaseInOut;
            case GoEaseType.CircIn: return GoEaseCircular.EaseIn;
            case GoEaseType.CircOut: return GoEaseCircular.EaseOut;
            case GoEaseType.CircInOut: return GoEaseCircular.EaseInOut;
            case GoEaseType.ElasticIn: return GoEaseElastic.EaseIn;
            case GoEaseType.ElasticOut: return GoEaseElastic.EaseOut;
            case GoEaseType.ElasticInOut: return GoEaseElastic.EaseInOut;
            case GoEaseType.Punch: return GoEaseElastic.Punch;
            case GoEaseType.BackIn: return GoEaseBack.EaseIn;
            case GoEaseType.BackOut: return GoEaseBack.EaseOut;
            case GoEaseType.BackInOut: return GoEaseBack.EaseInOut;
            case GoEaseType.BounceIn: return GoEaseBounce.EaseIn;
            case GoEaseType.BounceOut: return GoEaseBounce.EaseOut;
            case GoEaseType.BounceInOut: return GoEaseBounce.EaseInOut;
            default: return GoEaseLinear.EaseNone;
        }
    }
}

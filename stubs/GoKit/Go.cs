// Stand-in for GoKit: Go, the tween manager. A hidden MonoBehaviour, created on first use, advances the tweens each
// frame in Update, LateUpdate or FixedUpdate (TimeScaleIndependentUpdate: in Update with unscaled time).
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour {
    static Go _instance;
    readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

    static Go instance {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("GoKit");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Go>();
            }
            return _instance;
        }
    }

    #region Tweens
    public static GoTween to(object target, float duration, GoTweenConfig config) {
        GoTween tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    /// <summary>Tweens from the config's values to the target's current ones.</summary>
    public static GoTween from(object target, float duration, GoTweenConfig config) {
        config.setIsFrom();
        return to(target, duration, config);
    }

    public static void addTween(AbstractGoTween tween) {
        if (tween.state == GoTweenState.Destroyed) {
            return;
        }
        List<AbstractGoTween> tweens = instance._tweens;
        if (!tweens.Contains(tween)) {
            tweens.Add(tween);
        }
    }

    public static bool removeTween(AbstractGoTween tween) {
        return _instance != null && _instance._tweens.Remove(tween);
    }

    public static List<GoTween> tweensWithTarget(object target) {
        List<GoTween> result = new List<GoTween>();
        if (_instance != null) {
            foreach (AbstractGoTween tween in _instance._tweens) {
                GoTween goTween = tween as GoTween;
                if (goTween != null && ReferenceEquals(goTween.target, target)) {
                    result.Add(goTween);
                }
            }
        }
        return result;
    }

    public static void killAllTweensWithTarget(object target) {
        foreach (GoTween tween in tweensWithTarget(target)) {
            tween.destroy();
        }
    }
    #endregion

    #region Frame loop
    void Update() {
        updateTweens(GoUpdateType.Update, Time.deltaTime);
        updateTweens(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
    }

    void LateUpdate() {
        updateTweens(GoUpdateType.LateUpdate, Time.deltaTime);
    }

    void FixedUpdate() {
        updateTweens(GoUpdateType.FixedUpdate, Time.deltaTime);
    }

    void updateTweens(GoUpdateType updateType, float deltaTime) {
        foreach (AbstractGoTween tween in _tweens.ToArray()) {
            if (!_tweens.Contains(tween)) {
                continue;
            }
            if (tween.state == GoTweenState.Destroyed) {
                _tweens.Remove(tween);
                continue;
            }
            GoTween goTween = tween as GoTween;
            if (goTween != null && !goTween.isValid()) {
                goTween.destroy();
                continue;
            }
            if (tween.updateType != updateType || tween.state != GoTweenState.Running) {
                continue;
            }
            if (tween.update(deltaTime) && tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete) {
                tween.destroy();
            }
        }
    }
    #endregion
}

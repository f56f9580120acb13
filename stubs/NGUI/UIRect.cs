// Stand-in for NGUI: UIRect, the base of widgets and panels (cached references, alpha, NGUI's Start/Update hooks).
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
    protected GameObject mGo;
    protected Transform mTrans;
    protected bool mStarted = false;

    public GameObject cachedGameObject {
        get {
            if (mGo == null) mGo = gameObject;
            return mGo;
        }
    }

    public Transform cachedTransform {
        get {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    public abstract float alpha { get; set; }

    protected virtual void Awake() {
        mStarted = false;
        mGo = gameObject;
        mTrans = transform;
    }

    protected virtual void OnEnable() {
    }

    protected virtual void OnDisable() {
    }

    protected void Start() {
        mStarted = true;
        OnStart();
    }

    public void Update() {
        OnUpdate();
    }

    protected virtual void OnStart() {
    }

    protected virtual void OnUpdate() {
    }
}

// Stand-in for the water physics package: an object that floats; submerged is the share of it under the surface.
using UnityEngine;

public class Buoyancy : MonoBehaviour {
    public bool useRipples = true;
    public float submerged;
    public float height = 1f;

    public bool IsInitialized { get; private set; }

    void Start() {
        IsInitialized = true;
    }

    internal void UpdateSubmerged(float surface) {
        float bottom = transform.position.y - height * 0.5f;
        submerged = Mathf.Clamp01((surface - bottom) / height);
    }
}

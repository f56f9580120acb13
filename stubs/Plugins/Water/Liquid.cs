// Stand-in for the water physics package: a body of liquid whose surface is the object's height.
// It tells its listeners when a Buoyancy object enters, floats in or leaves it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Liquid : MonoBehaviour {
    public event Action<Liquid, Buoyancy, Vector3> LiquidEntered;
    public event Action<Liquid, Buoyancy, Vector3> LiquidLeft;
    public event Action<Liquid, Buoyancy, Vector3> LiquidFloat;

    readonly HashSet<Buoyancy> inside = new HashSet<Buoyancy>();

    void FixedUpdate() {
        float surface = transform.position.y;
        foreach (Buoyancy body in FindObjectsOfType<Buoyancy>()) {
            Vector3 position = body.transform.position;
            body.UpdateSubmerged(surface);
            Vector3 contact = new Vector3(position.x, surface, position.z);
            if (body.submerged > 0f) {
                if (inside.Add(body)) {
                    if (LiquidEntered != null) LiquidEntered(this, body, contact);
                } else if (LiquidFloat != null) {
                    LiquidFloat(this, body, contact);
                }
            } else if (inside.Remove(body) && LiquidLeft != null) {
                LiquidLeft(this, body, contact);
            }
        }
    }
}

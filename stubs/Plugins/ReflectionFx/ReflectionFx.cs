// Stand-in for ReflectionFx (the planar reflection camera effect of Unity's sample project): it keeps the list of
// objects that reflect; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class ReflectionFx : MonoBehaviour {
    public readonly List<Transform> reflectiveObjects = new List<Transform>();

    public void AddReflectiveObject(Transform t) {
        if (!reflectiveObjects.Contains(t)) reflectiveObjects.Add(t);
    }

    public void RemoveReflectiveObject(Transform t) {
        reflectiveObjects.Remove(t);
    }
}

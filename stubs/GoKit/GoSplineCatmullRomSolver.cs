// Stand-in for GoKit: GoSplineCatmullRomSolver, a Catmull-Rom spline through nodes (the first and last node are
// control points only) with an arc-length table for points at constant speed.
using System.Collections.Generic;
using UnityEngine;

public class GoSplineCatmullRomSolver {
    protected List<Vector3> _nodes;
    protected float _pathLength;
    /// <summary>Samples per node in the arc-length table.</summary>
    protected int totalSubdivisionsPerNodeForLookupTable = 5;
    // (time on the spline, length of the path up to it), in increasing time.
    readonly List<KeyValuePair<float, float>> _segmentTimeForDistance = new List<KeyValuePair<float, float>>();

    public GoSplineCatmullRomSolver(List<Vector3> nodes) {
        _nodes = nodes;
    }

    /// <summary>Measures the path and builds the arc-length table.</summary>
    public virtual void buildPath() {
        int subdivisions = _nodes.Count * totalSubdivisionsPerNodeForLookupTable;
        _pathLength = 0f;
        _segmentTimeForDistance.Clear();
        Vector3 lastPoint = getPoint(0f);
        for (int i = 1; i <= subdivisions; i++) {
            float time = (float)i / subdivisions;
            Vector3 point = getPoint(time);
            _pathLength += Vector3.Distance(point, lastPoint);
            lastPoint = point;
            _segmentTimeForDistance.Add(new KeyValuePair<float, float>(time, _pathLength));
        }
    }

    /// <summary>The point at spline time t (0-1), not at constant speed.</summary>
    public virtual Vector3 getPoint(float t) {
        int numSections = _nodes.Count - 3;
        int currentNode = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currentNode;

        Vector3 a = _nodes[currentNode];
        Vector3 b = _nodes[currentNode + 1];
        Vector3 c = _nodes[currentNode + 2];
        Vector3 d = _nodes[currentNode + 3];

        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    /// <summary>The point at fraction t (0-1) of the path length.</summary>
    public virtual Vector3 getPointOnPath(float t) {
        if (_segmentTimeForDistance.Count == 0) {
            buildPath();
        }
        float targetDistance = _pathLength * t;
        float previousTime = 0f;
        float previousLength = 0f;
        float nextTime = 1f;
        float nextLength = _pathLength;
        foreach (KeyValuePair<float, float> entry in _segmentTimeForDistance) {
            if (entry.Value >= targetDistance) {
                nextTime = entry.Key;
                nextLength = entry.Value;
                break;
            }
            previousTime = entry.Key;
            previousLength = entry.Value;
        }
        float segmentLength = nextLength - previousLength;
        float time = segmentLength > 0f
            ? previousTime + (targetDistance - previousLength) / segmentLength * (nextTime - previousTime)
            : previousTime;
        return getPoint(time);
    }
}

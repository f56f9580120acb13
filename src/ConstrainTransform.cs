/*
 * Holds selected axes of this object's world position, world rotation and local scale at the
 * values they had in Awake, and reapplies them every LateUpdate. Awake records the three starting
 * values. LateUpdate copies the current ones, overwrites each frozen axis from the record, and
 * writes back only the properties that had at least one axis frozen. Rotation axes are frozen in
 * Euler-angle form.
 */
using System;
using UnityEngine;

/// <summary>
/// Constrain transform.
/// Allow transforms to be frozen in position, scale and/or rotation.
/// Reference: UnitySampleAssets.Utility.ActivateTrigger.cs
/// </summary>
[AddComponentMenu("ELBERO/General/ConstrainTransform")]
public class ConstrainTransform : CachedMonoBehaviour
{
    /// <summary>
    /// Bit flags combined through the inspector mask. Each freeze test below checks only its own
    /// bit, so any mix of axes can be set, and None (zero) freezes nothing.
    /// </summary>
    [Flags]
    public enum TransformConstraints
    {
        None = 0 << 0,
        FreezePositionX = 1 << 1,
        FreezePositionY = 1 << 2,
        FreezePositionZ = 1 << 3,
        FreezeRotationX = 1 << 4,
        FreezeRotationY = 1 << 5,
        FreezeRotationZ = 1 << 6,
        FreezeScaleX = 1 << 7,
        FreezeScaleY = 1 << 8,
        FreezeScaleZ = 1 << 9,
    }
    
    [SerializeField, EnumFlagMask]
    TransformConstraints constraints;
    
    /// <summary>
    /// Snapshot taken once in Awake; later moving the object, in the editor or at runtime, does not
    /// update these.
    /// </summary>
    Vector3 initialPosition;
    Quaternion initialRotation;
    Vector3 initialScale;

    protected override void Awake()
    {
        base.Awake();

        initialPosition = cachedTransform.position;
        initialRotation = cachedTransform.rotation;
        initialScale = cachedTransform.localScale;
    }
    
    //Commands must occur after SmoothFollow's LateUpdate
    void LateUpdate()
    {
        // Works on copies so that each property is assigned at most once per frame.
        Vector3 p = cachedTransform.position;
        Quaternion q = cachedTransform.rotation;
        Vector3 s = cachedTransform.localScale;
        // p1, p2 and p3 record whether position, rotation or scale was touched, so untouched
        // properties are never reassigned.
        bool p1 = false, p2 = false, p3=false;
        
        if ((constraints & TransformConstraints.FreezePositionX) == TransformConstraints.FreezePositionX)
        {
            p.x = initialPosition.x;
            p1 = true;
        }
        
        if ((constraints & TransformConstraints.FreezePositionY) == TransformConstraints.FreezePositionY)
        {
            p.y = initialPosition.y;
            p1 = true;
        }
        
        if ((constraints & TransformConstraints.FreezePositionZ) == TransformConstraints.FreezePositionZ)
        {
            p.z = initialPosition.z;
            p1 = true;
        }
        
        if ((constraints & TransformConstraints.FreezeScaleX) == TransformConstraints.FreezeScaleX)
        {
            s.x = initialScale.x;
            p3 = true;
        }
        
        if ((constraints & TransformConstraints.FreezeScaleY) == TransformConstraints.FreezeScaleY)
        {
            s.y = initialScale.y;
            p3 = true;
        }
        
        if ((constraints & TransformConstraints.FreezeScaleZ) == TransformConstraints.FreezeScaleZ)
        {
            s.z = initialScale.z;
            p3 = true;
        }
        
        // Example: with a starting Euler rotation of (0, 90, 0), a current one of (30, 45, 0) and
        // only FreezeRotationY set, e becomes (30, 90, 0) and q is rebuilt from it.
        if ((constraints & TransformConstraints.FreezeRotationX) == TransformConstraints.FreezeRotationX 
            || (constraints & TransformConstraints.FreezeRotationY) == TransformConstraints.FreezeRotationY
            || (constraints & TransformConstraints.FreezeRotationZ) == TransformConstraints.FreezeRotationZ
            )
        {
            Vector3 e = q.eulerAngles;
            Vector3 ie = initialRotation.eulerAngles;
            if ((constraints & TransformConstraints.FreezeRotationX) == TransformConstraints.FreezeRotationX)
                e.x = ie.x;
            if ((constraints & TransformConstraints.FreezeRotationY) == TransformConstraints.FreezeRotationY)
                e.y = ie.y;
            if ((constraints & TransformConstraints.FreezeRotationZ) == TransformConstraints.FreezeRotationZ)
                e.z = ie.z;
            q = Quaternion.Euler(e);
            p2 = true;
        }
        
        if (p1 )
            cachedTransform.position = p;
        
        if (p2)
            cachedTransform.rotation = q;
        if (p3)
            cachedTransform.localScale = s;
    }
	
}

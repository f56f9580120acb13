/*
 * Destroys its GameObject in the first LateUpdate where the ParticleSystem, fetched in Start,
 * reports through IsAlive that it is no longer alive.
 */
using UnityEngine;

/// <summary>
/// Psys auto destruct.
/// Reference: UnitySampleAssets.Effects.ParticleSystemDestroyer.cs
/// </summary>
[AddComponentMenu("ELBERO/Effects/PsysAutoDestruct")]
[RequireComponent(typeof(ParticleSystem))]
public class PsysAutoDestruct : MonoBehaviour
{
    ParticleSystem psys;
    
    void Start()
    {
        psys = GetComponent<ParticleSystem>();
    }

    void LateUpdate()
    {
        if (!psys.IsAlive())
            Destroy(gameObject);
    }
}

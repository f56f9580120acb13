/*
 * A component whose Awake only defers to its base cached-behaviour setup.
 */
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan
{
    [AddComponentMenu("Caravan/ActivateElement")]
    public class ActivateElement : CachedMonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}

/*
 * Four combinable camera state bits, from input use to restriction.
 */
using Caravan.UI;
using System;
using UnityEngine;

namespace Caravan.Rendering
{
    [Flags]
    public enum CameraStateFlag
    {
        UseInput = 1 << 0,
        Update = 1 << 1,
        ExternallyControlled = 1 << 2,
        Restrict = 1 << 3
    }
}

/*
 * Requires a UITexture and inherits the stretch scheduling, while its Apply changes nothing.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
[AddComponentMenu("ELBERO/UI/UIStretchTexture")]
[ExecuteInEditMode]
public class UIStretchTexture : AbstractStretchComponent
{
    protected override void Apply ()
    {
    }
}

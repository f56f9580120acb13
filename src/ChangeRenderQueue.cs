/*
 * Overrides the render queue of every material found on the renderers of this object and its
 * children, including inactive ones. Awake gathers the materials once and records each one's
 * starting queue. Enabling the component or setting RenderQueue applies either the fixed value or
 * the starting queue plus the value. Disabling puts the starting queues back and reassigns each
 * renderer's recorded material array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OnEnable sets the RenderQueue of all renderers of this instance
/// </summary>
[AddComponentMenu("ELBERO/Rendering/ChangeRenderQueue"), ExecuteInEditMode]
public class ChangeRenderQueue : CachedMonoBehaviour
{
    /// <summary>
    /// When set, renderQueue is added to each material's starting queue instead of replacing it;
    /// for example, a starting queue of 2000 with a value of 10 gives 2010.
    /// </summary>
    [SerializeField] bool offset;
    [SerializeField] int renderQueue = 3000;
    [SerializeField] bool useSharedMaterial = true;

    List<Material> materials = new List<Material>();
    /// <summary>
    /// Keys are materials, so a material shared by several renderers has one entry here even though
    /// it appears several times in materials.
    /// </summary>
    Dictionary<Material, int> initialRenderQueue = new Dictionary<Material, int>();
    Dictionary<Renderer, Material[]> initialMaterials = new Dictionary<Renderer, Material[]>();

    public int RenderQueue
    {
        get { return this.renderQueue; }
        set { this.renderQueue = value; this.UpdateRenderQueue(); }
    }

    protected override void Awake()
    {
        base.Awake();
        var renderers = this.GetComponentsInChildren<Renderer>(true);

        var renderersLength = renderers.Length;
        for (var i = 0; i < renderersLength; i++)
        {
            this.materials.AddRange(this.useSharedMaterial ? renderers[i].sharedMaterials : renderers[i].materials);
            this.initialMaterials[renderers[i]] = renderers[i].sharedMaterials;
        }

        renderersLength = this.materials.Count;
        for (var i = 0; i < renderersLength; i++)
        {
            var mat = this.materials[i];
            this.initialRenderQueue[this.materials[i]] = mat.renderQueue;
        }

        this.UpdateRenderQueue();
    }

    protected void OnDisable()
    {
        this.ResetRenderQueue();

        foreach (var entry in this.initialMaterials)
        {
            entry.Key.sharedMaterials = entry.Value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this.UpdateRenderQueue();
    }

    /// <summary>
    /// Restores only the queues; unlike OnDisable, it leaves the renderers' material arrays as they
    /// are.
    /// </summary>
    void OnReturnedToPool()
    {
        this.ResetRenderQueue();
    }

    void ResetRenderQueue()
    {
        for (var j = this.materials.Count; --j >= 0;)
        {
            var mat = this.materials[j];
            if (this.initialRenderQueue.ContainsKey(mat))
            {
                mat.renderQueue = this.initialRenderQueue[mat];
            }
        }
    }

    void UpdateRenderQueue()
    {
        for (var j = this.materials.Count; --j >= 0;)
        {
            var mat = this.materials[j];
            if (this.initialRenderQueue.ContainsKey(mat))
            {
                mat.renderQueue = this.offset ? this.initialRenderQueue[mat] + this.renderQueue : this.renderQueue;
            }
        }
    }
}

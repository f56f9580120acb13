/*
 * Merges the meshes of the active child MeshFilters into one mesh on this object, adding a
 * MeshRenderer and MeshFilter here if they are absent, and then deactivates the source objects.
 * Each source's local transform is multiplied by each ancestor's transform up to this object, so
 * the merged vertices are in this object's local space.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/Rendering/CombineMeshes")]
public class CombineMeshes : CachedMonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        this.Combine();
    }

    void Combine()
    {
        var filters = this.GetComponentsInChildren<MeshFilter>();
        var renderer = this.gameObject.GetComponent<MeshRenderer>();

        if (!renderer)
        {
            renderer = this.gameObject.AddComponent<MeshRenderer>();
        }
        var filter = this.gameObject.GetComponent<MeshFilter>();
        if (!filter)
        {
            filter = this.gameObject.AddComponent<MeshFilter>();
        }
        filters = System.Array.FindAll(filters, f => f != filter);
        var combine = new CombineInstance[filters.Length];

        for (int i = filters.Length, j = 0; j < i; j++)
        {
            var parent = filters[j].transform;
            var transformMatrix = Matrix4x4.TRS(parent.localPosition, parent.localRotation, parent.localScale);
            parent = parent.parent;
            
            while (parent != null && parent != this.cachedTransform)
            {
                // For example, a child at local (1,0,0) under an unrotated, unscaled parent at
                // local (0,2,0) gets a matrix that moves its origin to (1,2,0).
                transformMatrix = Matrix4x4.TRS(parent.localPosition, parent.localRotation, parent.localScale) * transformMatrix;
                parent = parent.parent;
            }
            combine[j].transform = transformMatrix;
            combine[j].mesh = filters[j].sharedMesh;
           
            // Each iteration overwrites the material, so the last source's material is used for
            // the whole merged mesh.
            renderer.sharedMaterial = filters[j].GetComponent<Renderer>().sharedMaterial;
            ELBEROTools.SetActive(filters[j].gameObject, false);

        }
        filter.mesh = new Mesh();
        filter.mesh.CombineMeshes(combine, true, true);


        renderer.enabled = true;
    }
}

/*
 * Builds a ribbon mesh behind the moving object from timed position samples and draws it through a
 * MeshFilter and MeshRenderer on the same object. Samples (TrailSection) belong to trails (Trail),
 * and both are taken from and handed back to ObjectPoolManager. Only the active trail gains
 * samples, while earlier trails keep fading until fewer than two samples remain. On the update
 * loop chosen by updateType, InternalUpdate expires old samples, may append a new one, turns each
 * sample into two vertices with width, UV and gradient color, and concatenates all trails into one
 * of two alternating meshes.
 */
using System;
using System.Collections.Generic;
using Renderer = UnityEngine.Renderer;
using UnityEngine;

/// <summary>
/// A better TrailRenderer that lets you set a material, better UV and texture sheet and other settings.
/// </summary>
[AddComponentMenu("ELBERO/Effects/ExtendedTrailRenderer")]
public class ExtendedTrailRenderer : CachedMonoBehaviour
{
    /// <summary>
    /// One sample of a trail: its world point, the Time.time at which it was taken, and its
    /// distance from the previous sample. width stays -1 until a width is stored, and update stays
    /// true until the sample's direction has been computed once.
    /// </summary>
    public class TrailSection : IPoolObject
    {
        public Vector3 point = Vector3.zero;
        public float time;
        public Vector3 tangent = Vector3.zero;
        public bool update;
        public float width = -1;
        public float distance;
        public Vector3 direction = Vector3.right;

        public TrailSection()
        {
            this.update = true;
            this.tangent = Vector3.zero;
            this.width = -1;
        }

        public void OnReturnedToPool()
        {
            this.point = Vector3.zero;
            this.time = 0;
            this.tangent = Vector3.zero;
            this.update = true;
            this.width = -1;
            this.distance = 0;
            this.direction = Vector3.right;
        }
    }

    /// <summary>
    /// One continuous ribbon. length is the sum of its sections' distances and shrinks as the
    /// oldest sections expire, while time is its age, increased by deltaTime on each update.
    /// vertices, colors and uv hold two entries per section and are only ever replaced by larger
    /// arrays.
    /// </summary>
    public class Trail : IPoolObject
    {
        public List<TrailSection> sections = new List<TrailSection>();
        public int[] triangles;
        public bool active;
        public float startWidth;
        public float endWidth;
        public bool useCurve;
        public AnimationCurve width;
        public int numVertices;
        public int numTriangles;
        public bool keepWidth;

        public float time;
        public float length;

        public Vector3[] vertices = new Vector3[32];
        public Color[] colors = new Color[32];
        public Vector2[] uv = new Vector2[32];

        public void OnReturnedToPool()
        {
            this.ClearSections();
            this.active = false;
            this.startWidth = 0;
            this.endWidth = 0;
            this.useCurve = false;
            this.width = null;
            this.numVertices = 0;
            this.numTriangles = 0;
            this.keepWidth = false;
            this.time = 0;
            this.length = 0;
        }

        /// <summary>
        /// Hands every section back to the pool before emptying the list, so those instances can be
        /// handed out again.
        /// </summary>
        public void ClearSections()
        {
            for (int i = this.sections.Count, j = 0; j < i; j++)
            {
                ObjectPoolManager.ReturnObject(this.sections[j]);
            }
            this.sections.Clear();
        }
    }

    public new Material material;
    public bool loop = true;
    public float startWidth = 1;
    public float endWidth = 1;
    public bool useCurvedWidth;
    public AnimationCurve width;
    public float time = 2;
    public float minVertexDistance = 0.1f;
    public bool castShadows;
    public bool receivesShadows;
    public bool useLightProbes;
    public Transform lightProbeAnchor;

    public Vector3 faces = Vector3.back;
    public bool alwaysFaces = true;
    public bool autoDestruct;
    [HideInInspector] public bool paused;
    public Camera targetCamera;
    [SerializeField] Gradient gradient;
    [SerializeField] UpdateType updateType;
    public float uvLengthScale = 1;
    public bool animatedUVs;
    public bool useTextureSheet;
    public int tileX = 1;
    public int tileY = 1;
    public float fps = 25;
    public bool keepWidth;

    float currentTime;
    int currentFrame;
    int numTotalFrames;

    /// <summary>
    /// Size of one texture sheet cell in UV units; for example, 0.25 by 0.5 for a 4 by 2 sheet.
    /// </summary>
    Vector2 frameSize = Vector3.one;
    Mesh bufferedMesh;
    float invertedFrameRate = 1;
    int currentMeshIndex;

    /// <summary>
    /// UV offset of the current sheet cell, set by UpdateFrame.
    /// </summary>
    Vector2 frame = Vector3.zero;

    MeshFilter currentMeshFilter;

    List<Trail> trails = new List<Trail>();
    public bool emit = true;

    /// <summary>
    /// Shared buffers for the combined mesh; they grow to the total vertex count of all drawn
    /// trails and are never shrunk.
    /// </summary>
    Vector3[] vertices = new Vector3[128];
    Color[] vertexColors = new Color[128];
    Vector2[] uv = new Vector2[128];

    /// <summary>
    /// Two meshes used in turn, so the mesh filled in one update is not the one assigned in the
    /// previous update.
    /// </summary>
    Mesh[] bufferedMeshes = new Mesh[2];
    public Trail activeTrail { get; private set; }

    /// <summary>
    /// Multiplies every vertex offset when the mesh is built; Awake sets it to 1.
    /// </summary>
    public float widthScale { get; set; }

    enum UpdateType
    {
        Update,
        FixedUpdate,
        LateUpdate,
    }

    /// <summary>
    /// Renderer settings are copied from the fields only here, so later changes to castShadows,
    /// receivesShadows or the light probe fields do not reach the renderer.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.widthScale = 1;
        this.AddTrail();

        this.currentMeshFilter = this.GetComponent<MeshFilter>();
        if (!this.currentMeshFilter)
        {
            this.currentMeshFilter = this.cachedGameObject.AddComponent<MeshFilter>();
        }
        //recreate mesh
        this.bufferedMeshes[0] = new Mesh();
        this.bufferedMeshes[1] = new Mesh();

        var renderer = this.GetComponent<MeshRenderer>();
        if (!renderer)
        {
            renderer = this.cachedGameObject.AddComponent<MeshRenderer>();
        }
        renderer.sharedMaterial = this.material;
        renderer.castShadows = this.castShadows;
        renderer.receiveShadows = this.receivesShadows;
        renderer.useLightProbes = this.useLightProbes;
        renderer.lightProbeAnchor = this.lightProbeAnchor;

        // Camera.main is used when no camera is assigned; the camera only matters when alwaysFaces
        // is false.
        if (this.targetCamera == null)
        {
            this.targetCamera = Camera.main;
        }

        if (this.useTextureSheet)
        {
            // Texture sheet values are derived once; for example, fps 25 gives a new frame every
            // 0.04 s, and tileX 4 by tileY 2 gives 8 frames.
            this.numTotalFrames = this.tileX * this.tileY;
            this.frameSize = new Vector2(1.0f / this.tileX, 1.0f / this.tileY);
            this.invertedFrameRate = 1.0f / this.fps;
            this.UpdateFrame();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Every enable starts a fresh trail, while the previous trail stops emitting and fades out
        // on its own.
        this.Reset();
    }

    void OnDestroy()
    {
        this.Clear();
        Destroy(this.bufferedMeshes[0]);
        Destroy(this.bufferedMeshes[1]);
    }

    /// <summary>
    /// Drops all trails, empties both meshes and turns emission back on; a new trail is only
    /// created by a later Reset, such as the one on the next enable.
    /// </summary>
    void OnReturnedToPool()
    {
        this.activeTrail = null;
        this.Clear();
        this.emit = true;
    }

    /// <summary>
    /// The old trail is marked inactive rather than removed, so it keeps drawing until its sections
    /// expire. While paused, AddTrail returns early, so activeTrail stays the inactive trail and
    /// nothing is emitted.
    /// </summary>
    public void Reset()
    {
        if (this.activeTrail != null)
        {
            this.activeTrail.active = false;
        }
        this.AddTrail();
    }

    void AddTrail()
    {
        if (this.paused)
        {
            return;
        }

        var trail = ObjectPoolManager.CreateObject<Trail>();
        trail.active = true;
        trail.startWidth = this.startWidth;
        trail.endWidth = this.endWidth;
        trail.keepWidth = this.keepWidth;
        trail.useCurve = this.useCurvedWidth;
        trail.width = this.width;
        this.activeTrail = trail;
        this.trails.Add(trail);
    }

    void Update()
    {
        if (this.updateType == UpdateType.Update)
        {
            this.InternalUpdate();
        }
    }

    void FixedUpdate()
    {
        if (this.updateType == UpdateType.FixedUpdate)
        {
            this.InternalUpdate();
        }
    }

    void LateUpdate()
    {
        if (this.updateType == UpdateType.LateUpdate)
        {
            this.InternalUpdate();
        }
    }

    void InternalUpdate()
    {
        // Alternates between the two meshes: 0, 1, 0, 1 and so on.
        this.bufferedMesh = this.currentMeshIndex == 0 ? this.bufferedMeshes[0] : this.bufferedMeshes[1];
        this.currentMeshIndex++;
        this.currentMeshIndex %= 2;

        if (this.useTextureSheet)
        {
            // currentTime is reset to 0 rather than reduced, so the sheet advances at most one
            // frame per update and wraps to frame 0 after the last frame.
            this.currentTime += Time.deltaTime;
            if (this.currentTime >= this.invertedFrameRate)
            {
                this.currentTime = 0;
                this.currentFrame++;
                if (this.currentFrame > this.numTotalFrames - 1)
                {
                    this.currentFrame = 0;
                }
                this.UpdateFrame();
            }
        }

        var position = this.cachedTransform.position;
        var timeNow = Time.time;
        for (var i = this.trails.Count; --i >= 0;)
        {
            var trail = this.trails[i];
            // Sections are appended in time order, so expired ones are always at the front; each
            // removal also subtracts that section's distance from the trail length.
            while (trail.sections.Count > 0 && timeNow >= trail.sections[0].time + this.time)
            {
                trail.length -= trail.sections[0].distance;
                ObjectPoolManager.ReturnObject(trail.sections[0]);
                trail.sections.RemoveAt(0);
            }

            // An inactive trail that can no longer form a quad is handed back to the pool; the
            // reverse loop keeps RemoveAt from skipping entries.
            if (trail.sections.Count < 2 && !trail.active)
            {
                ObjectPoolManager.ReturnObject(trail);
                this.trails.RemoveAt(i);
            }
        }

        var transformMatrix = this.cachedTransform.worldToLocalMatrix;

        var vertexCount = 0;
        for (var i = 0; i < this.trails.Count; i++)
        {
            var trail = this.trails[i];
            trail.time += Time.deltaTime;

            var numSections = trail.sections.Count;
            // Only the current active trail emits, and a non-looping trail stops emitting once its
            // age exceeds time.
            if (trail.active && trail == this.activeTrail)
            {
                if (!(!this.loop && trail.time > this.time))
                {
                    var diff = 0f;
                    if (this.emit)
                    {
                        if (numSections > 0)
                        {
                            var lastPos = trail.sections[numSections - 1].point - position;
                            diff = lastPos.sqrMagnitude;
                        }
                        else
                        {
                            diff = 0;
                        }

                        // Distances are compared squared, and the root is only taken when a
                        // section is added; for example, minVertexDistance 0.1 needs a squared
                        // distance above 0.01.
                        if (numSections == 0 || diff > this.minVertexDistance * this.minVertexDistance)
                        {
                            var section = ObjectPoolManager.CreateObject<TrailSection>();
                            section.point = position;
                            section.time = timeNow;
                            if (numSections >= 1)
                            {
                                var distance = Mathf.Sqrt(diff);
                                trail.length += distance;
                                section.distance = distance;
                            }
                            trail.sections.Add(section);
                        }
                    }
                }
            }
            vertexCount++;

            trail.numVertices = 0;
            trail.numTriangles = 0;

            // numSections was counted before this update's new section, so a trail is first drawn
            // on the update after its second section appears.
            if (numSections < 2)
            {
                continue;
            }

            trail.numVertices = trail.sections.Count * 2;

            // These arrays only grow, so numVertices, not the array length, marks how many entries
            // are valid.
            if (trail.vertices.Length < trail.numVertices)
            {
                trail.vertices = new Vector3[trail.sections.Count * 2];
                trail.colors = new Color[trail.sections.Count * 2];
                trail.uv = new Vector2[trail.sections.Count * 2];
            }
            var right = Vector3.right;

            var i1 = trail.sections.Count;

            var sectionLength = 0.0f;
            // Sections are walked from newest to oldest, so sectionLength accumulates distance
            // back from the head of the trail.
            for (var j = i1; --j >= 0;)
            {
                var currentSection = trail.sections[j];
                if (currentSection.update)
                {
                    // The direction points from the next neighbour back to the previous one, using
                    // the section itself at either end. It is computed only on a section's first
                    // build and stays fixed afterwards.
                    var prevSection = trail.sections[j == 0 ? j : j - 1];
                    var nextSection = trail.sections[j == i1 - 1 ? j : j + 1];
                    right = prevSection.point - nextSection.point;
                    currentSection.direction = right;
                }
                // With alwaysFaces off and a camera set, the tangent is recomputed on every update
                // from the camera's forward vector; otherwise it is crossed with faces once and
                // then kept.
                if (!this.alwaysFaces && this.targetCamera != null)
                {
                    currentSection.tangent = Vector3.Cross(currentSection.direction, this.targetCamera.transform.forward);
                    currentSection.tangent.Normalize();
                }
                else if (currentSection.update)
                {
                    currentSection.tangent = Vector3.Cross(currentSection.direction, this.faces);
                    currentSection.tangent.Normalize();
                }
                currentSection.update = false;

                // timeProgress is the section's age as a fraction of time, clamped to 0..1, and
                // half the width goes on each side. For example, startWidth 1, endWidth 0 and an
                // age of 1 s with time 2 give 0.5, so each side is 0.25.
                var timeProgress = Mathf.Clamp01((Time.time - currentSection.time) / this.time);
                var width = Mathf.Lerp(trail.startWidth, trail.endWidth, timeProgress) * 0.5f;
                if (trail.useCurve)
                {
                    width *= trail.width.Evaluate(timeProgress);
                }
                // With keepWidth, the first width computed for a section is stored and reused, so
                // the section no longer narrows with age.
                if (trail.keepWidth && currentSection.width >= 0)
                {
                    width = currentSection.width;
                }
                else
                {
                    currentSection.width = width;
                }

                // Even indices hold the +tangent side and odd indices the opposite side; points
                // are converted from world space to this object's local space.
                trail.vertices[j * 2] = transformMatrix.MultiplyPoint(currentSection.point + currentSection.tangent * width * this.widthScale);
                trail.vertices[j * 2 + 1] = transformMatrix.MultiplyPoint(currentSection.point - currentSection.tangent * width * this.widthScale);

                sectionLength += currentSection.distance;

                var d = 0.0f;

                if (this.animatedUVs)
                {
                    d = timeProgress * this.uvLengthScale;
                }
                else
                {
                    // The oldest section's running sum equals the trail length, so d rises from a
                    // small value at the newest section to 1 at the oldest. With uvLengthScale 1,
                    // u = 1 - d then puts the head near 1 and the tail at 0.
                    d = trail.length > 0 ? (sectionLength / trail.length) * this.uvLengthScale : 0;
                }

                // With a texture sheet, u is squeezed into one cell's width and shifted by the
                // cell offset, and v runs down from the top of the cell's row, since rows are
                // counted from the top of the texture.
                var uvx = (this.useTextureSheet ? frame.x : 0f) + (1 - d) / (this.useTextureSheet ? this.tileX : 1);
                var uv1y = this.useTextureSheet ? 1 - frame.y : 0;
                var uv2y = this.useTextureSheet ? 1 - (frame.y + this.frameSize.y) : 1;

                trail.uv[j * 2] = new Vector2(uvx, uv1y);
                trail.uv[j * 2 + 1] = new Vector2(uvx, uv2y);

                var color = this.gradient.Evaluate(timeProgress);
                trail.colors[j * 2] = color;
                trail.colors[j * 2 + 1] = color;
            }

            // Two triangles per pair of neighbouring sections; for j = 0 they are (0,1,2) and
            // (2,1,3). The array is rebuilt on every update, and the in-place offsetting below
            // relies on that.
            trail.triangles = new int[(trail.sections.Count - 1) * 2 * 3];

            var numTriangles = trail.numTriangles = trail.triangles.Length / 6;
            for (var j = 0; j < numTriangles; j++)
            {
                trail.triangles[j * 6] = (j)* 2;
                trail.triangles[j * 6 + 1] = (j)* 2 + 1;
                trail.triangles[j * 6 + 2] = (j)* 2 + 2;

                trail.triangles[j * 6 + 3] = (j)* 2 + 2;
                trail.triangles[j * 6 + 4] = (j)* 2 + 1;
                trail.triangles[j * 6 + 5] = (j)* 2 + 3;
            }
        }

        // First pass: shifts each drawn trail's indices by the vertex count of the drawn trails
        // before it, and totals the vertex and index counts.
        var offsetValue = 0;
        var triangleCount = 0;
        var num = this.trails.Count;

        for (var i = 0; i < num; i++)
        {
            var trail = this.trails[i];
            if (trail.numTriangles <= 0)
            {
                continue;
            }
            var num2 = trail.triangles.Length;
            for (var j = 0; j < num2; j++)
            {
                trail.triangles[j] += offsetValue;
            }

            triangleCount += num2;
            offsetValue += trail.numVertices;
        }

        if (this.vertices.Length < offsetValue)
        {
            this.vertices = new Vector3[offsetValue];
            this.vertexColors = new Color[offsetValue];
            this.uv = new Vector2[offsetValue];
        }

        // Second pass copies indices and vertex data end to end in the same trail order, so the
        // shifted indices point at the right vertices.
        var triangles = new int[triangleCount];

        offsetValue = 0;
        triangleCount = 0;

        for (var j = 0; j < num; j++)
        {
            var trail = this.trails[j];
            if (trail.numTriangles <= 0)
            {
                continue;
            }

            var count = trail.triangles.Length;
            for (var i = 0; i < count; i++)
            {
                triangles[i + triangleCount] = trail.triangles[i];
            }
            triangleCount += count;

            count = trail.numVertices;

            for (var i = 0; i < count; i++)
            {
                this.vertices[i + offsetValue] = trail.vertices[i];
                this.vertexColors[i + offsetValue] = trail.colors[i];
                this.uv[i + offsetValue] = trail.uv[i];
            }
            offsetValue += count;
        }

        // The whole shared arrays are assigned, so entries past offsetValue that were left from
        // earlier, larger frames stay in the mesh without any triangle referencing them.
        this.bufferedMesh.vertices = this.vertices;
        this.bufferedMesh.colors = this.vertexColors;
        this.bufferedMesh.uv = this.uv;
        this.bufferedMesh.triangles = triangles;

        this.currentMeshFilter.sharedMesh = this.bufferedMesh;
    }

    /// <summary>
    /// Returns every trail to the pool, forgets the active trail and empties both meshes; no trail
    /// exists afterwards until AddTrail runs again.
    /// </summary>
    public void Clear()
    {
        for (var j = this.trails.Count; --j >= 0;)
        {
            var trail = this.trails[j];
            ObjectPoolManager.ReturnObject(trail);
        }

        this.trails.Clear();
        this.activeTrail = null;

        this.bufferedMeshes[0].Clear();
        this.bufferedMeshes[1].Clear();
    }

    /// <summary>
    /// A looping renderer always counts as alive; otherwise it is alive while an active trail
    /// exists and that trail's age has not passed time.
    /// </summary>
    public bool IsAlive()
    {
        return this.loop || (this.activeTrail != null && this.activeTrail.time <= this.time);
    }

    /// <summary>
    /// Splits the frame index into a column and a row; with tileX 4 and tileY 2, frame 5 is column
    /// 1, row 1, which gives an offset of (0.25, 0.5).
    /// </summary>
    void UpdateFrame()
    {
        var num = this.currentFrame;
        var num2 = num % this.tileX;
        var fc2 = (num - num2) / this.tileX;

        this.frame.x = (float)num2 / (float)this.tileX;
        this.frame.y = (float)fc2 / (float)this.tileY;
    }
}

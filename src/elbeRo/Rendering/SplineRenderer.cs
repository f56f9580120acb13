/*
 * Draws a flat ribbon mesh along a Catmull-Rom spline through the serialized points, with two
 * vertices per step offset sideways by half the width. The Spline, Mesh, Filter and MeshRenderer
 * properties create their objects lazily and add the MeshFilter or MeshRenderer component if it is
 * absent. LateUpdate regenerates the mesh when vertices are flagged dirty (by width, color or
 * callback changes) or when the array sizes no longer match steps. Triangle indices are rebuilt
 * only in the second case. Vertex colors come from color or colorCallback, with alpha faded over
 * fadeInDistance at the start and fadeOutDistance at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace elbeRo.Rendering 
{
	[ExecuteInEditMode]
	public class SplineRenderer : CachedMonoBehaviour 
	{
		public class CatmullRomSolver : GoSplineCatmullRomSolver
		{
            public CatmullRomSolver(List<Vector3> points) : base(points)
			{
			}
			
			public float Length
			{
				get { return this._pathLength; }
			}
			
			/// <summary>
			/// Returns the velocity (first derivative), for t=0-1
			/// </summary>
			public Vector3 GetVelocity(float t)
			{
				// Each section uses four consecutive nodes, so N nodes give N-3 sections.
				var numSections = _nodes.Count - 3;
				
				// Clamping keeps t=1 on the last section with u=1. With 6 nodes (3 sections),
				// t=0.5 gives currPt 1 and u 0.5, while t=1 gives currPt 2 and u 1.
				var currPt = Mathf.Min( Mathf.FloorToInt( t * numSections ), numSections - 1 );
				var u = t * numSections - currPt;
				
				var p0 = _nodes[currPt];
				var p1 = _nodes[currPt + 1];
				var p2 = _nodes[currPt + 2];
				var p3 = _nodes[currPt + 3];

				// Derivative of the Catmull-Rom cubic 0.5*(a*u^3 + b*u^2 + c*u + d) with respect
				// to the local parameter u, not t.
				return .5f * ( ( -p0 + 3f * p1 - 3f * p2 + p3 ) * ( 3f * u * u ) + ( 2f * p0 - 5f * p1 + 4f * p2 - p3 ) * ( 2f * u ) + ( -p0 + p2 ) );
			}
			
			/// <summary>
			/// Returns the acceleration (second derivative), for t=0-1
			/// </summary>
			public Vector3 GetAcceleration(float t)
			{
				var numSections = _nodes.Count - 3;
				
				var currPt = Mathf.Min( Mathf.FloorToInt( t * numSections ), numSections - 1 );
				var u = t * numSections - currPt;
				
				var p0 = _nodes[currPt];
				var p1 = _nodes[currPt + 1];
				var p2 = _nodes[currPt + 2];
				var p3 = _nodes[currPt + 3];

				// Second derivative of the same cubic with respect to u.
				return .5f * ( ( 6f * ( -p0 + 3f * p1 - 3f * p2 + p3 ) ) * u + ( 2f * p0 - 5f * p1 + 4f * p2 - p3 ) * 2f );
			}
			
			/// <summary>
			/// Approximates the curve length by summing straight chords between sampled points.
			/// With steps=10, the samples are t=0, 0.2, 0.3 and so on up to 1.0, which gives 9
			/// chords. Steps of 1 or less return 0.
			/// </summary>
			public float GetSegmentedLength(int steps)
			{
				var o = 0f;
				var start = getPoint(0);
				for (var i = 1; i < steps; i++)
				{
					var end = getPoint(((float)i + 1) / steps);
					o += (end - start).magnitude;
					start = end;
				}
				return o;
			}
		}
		
		#region fields
		[SerializeField, Header("Spline Settings")]
		int steps = 10;
		[SerializeField]
		float width = 1;
		[SerializeField]
		float uvTiling = 1;
		[SerializeField, HideInInspector]
		List<Vector3> points = new List<Vector3>(new []
		{
			Vector3.right * -2,
			Vector3.right * -1,
			Vector3.right * 1,
			Vector3.right * -2
		});
		[SerializeField]
		Color color = Color.white;
		/// <summary>
		/// Distances along the path, in the same units as the accumulated sample distance, over
		/// which vertex alpha ramps up at the start and down at the end. Zero disables each fade.
		/// </summary>
		[SerializeField] float fadeInDistance, fadeOutDistance;

		/// <summary>
		/// Optional delegate that will override normal color field when set.
		/// </summary>
		Func<float, Color> colorCallback;
		/// <summary>
		/// The DoNotUseDirectly fields are meant to be reached only through their lazy properties.
		/// </summary>
		Mesh meshDoNotUseDirectly;
		CatmullRomSolver splineDoNotUseDirectly;
		MeshRenderer meshRendererDoNotUseDirectly;
		MeshFilter filterDoNotUseDirectly;

		/// <summary>
		/// Starts true so the first LateUpdate builds the mesh.
		/// </summary>
		bool verticesDirty = true;
		Vector3[] pathPoints = new Vector3[0];
		Vector3[] vertices = new Vector3[0];
		Color[] colors = new Color[0];
		Vector2[] uvs = new Vector2[0];
		int[] indices = new int[0];
		float pathLength;
		#endregion

		#region properties
		Mesh Mesh
		{
			get
			{
				// The field is assigned before GenerateMesh runs, so the Mesh accesses inside
				// GenerateMesh reuse this instance instead of recursing.
				if (meshDoNotUseDirectly == null)
				{
					meshDoNotUseDirectly = new Mesh();
					GenerateMesh();
				}

				if (Filter.sharedMesh != meshDoNotUseDirectly)
					Filter.sharedMesh = meshDoNotUseDirectly;

				return meshDoNotUseDirectly;
			}
		}

		MeshFilter Filter
		{
			get
			{
				if (filterDoNotUseDirectly == null)
				{
					filterDoNotUseDirectly = GetComponent<MeshFilter>();
					if (filterDoNotUseDirectly == null)
						filterDoNotUseDirectly = gameObject.AddComponent<MeshFilter>();
				}

				return filterDoNotUseDirectly;
			}
		}

		public MeshRenderer MeshRenderer
		{
			get
			{
				if (meshRendererDoNotUseDirectly == null)
				{
					meshRendererDoNotUseDirectly = GetComponent<MeshRenderer>();
					if (meshRendererDoNotUseDirectly == null)
						meshRendererDoNotUseDirectly = gameObject.AddComponent<MeshRenderer>();
				}

				return meshRendererDoNotUseDirectly;
			}
		}

		bool TrianglesDirty
		{
			get
			{
				// True when the arrays or the mesh's submesh-0 index count no longer fit steps.
				// For steps=10 the mesh needs 20 vertices and 54 indices.
				return vertices == null || vertices.Length != steps * 2 ||
					indices == null || indices.Length != (steps - 1) * 6 ||
					Mesh.GetIndices(0).Length != (steps - 1) * 6;
			}
		}

		public float Width
		{
			get { return width; }
			set
			{
				width = value;
				SetVerticesDirty();
			}
		}

		public int Steps
		{
			get { return steps; }
			// No dirty flag is needed here, because the new count is caught by TrianglesDirty
			// through the array size mismatch.
			set
			{
				steps = value;
			}
		}

		public List<Vector3> Points
		{
			get { return points; }
		}

		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				SetVerticesDirty();
			}
		}

		public Func<float, Color> ColorCallback
		{
			get
			{
				return colorCallback;
			}
			set
			{
				colorCallback = value;
				SetVerticesDirty();
			}
		}

		public CatmullRomSolver Spline
		{
			get
			{
				if (splineDoNotUseDirectly == null)
				{
					splineDoNotUseDirectly = new CatmullRomSolver(points);
					splineDoNotUseDirectly.buildPath();
				}

				return splineDoNotUseDirectly;
			}
		}
  		#endregion

		#region methods
		protected override void OnEnable()
		{
			base.OnEnable();
			MeshRenderer.enabled = true;
		}

		protected void OnDisable()
		{
			MeshRenderer.enabled = false;
		}

		void LateUpdate()
		{
			if (verticesDirty || TrianglesDirty) GenerateMesh();
		}

		void GenerateMesh()
		{
			// Captured once, because the arrays reallocated below would make TrianglesDirty report
			// false partway through.
			bool trianglesDirty = TrianglesDirty;
			if (trianglesDirty)
			{
				pathPoints = new Vector3[steps];
				vertices = new Vector3[steps * 2];
				uvs = new Vector2[steps * 2];
				colors = new Color[steps * 2];
			}

			if (verticesDirty || trianglesDirty)
			{
				float tv = 0;
				Vector3 a = Spline.getPoint(0);
				pathLength = Spline.GetSegmentedLength(steps);
				var totalDistance = 0f;

				for (var i = 0; i < steps; i++)
				{
					// Spreads the samples evenly from t=0 to t=1 inclusive.
					float t = (float)i / (steps - 1);

					Vector3 pp = Spline.getPoint(t);

					// Accumulates distance between consecutive samples; the first iteration adds
					// 0.
					totalDistance += (pp - a).magnitude;

					a = pp;
					Vector3 dir;

                    Vector3 vel = Spline.GetVelocity(t);
                    // Crossing with the forward axis gives a sideways direction in the XY plane,
                    // so the ribbon lies flat facing Z.
                    dir = Vector3.Cross(Vector3.forward, vel).normalized * width * .5f;

					pathPoints[i] = pp;
					vertices[i * 2] = pp - dir;
					vertices[i * 2 + 1] = pp + dir;

					// The U coordinate follows travelled distance, so the texture repeats uvTiling
					// times per unit of length.
					tv = totalDistance * uvTiling;
					uvs[i * 2] = new Vector2(tv, 0);
					uvs[i * 2 + 1] = new Vector2(tv, 1);

					Color c = color;
					if (colorCallback != null)
					{
						c = colorCallback(t);
					}

                    // For example, with fadeInDistance 2 and totalDistance 1, alpha is halved.
                    // Because of the else-if, the fade-in takes precedence where the two ranges
                    // overlap.
                    if ( fadeInDistance > 0 && totalDistance < fadeInDistance )
                    {
                        c.a *= Mathf.Clamp01( totalDistance / fadeInDistance );
                    }
                    else if ( fadeOutDistance > 0 && totalDistance > pathLength - fadeOutDistance )
                    {
                        c.a *= Mathf.Clamp01( ( pathLength - totalDistance ) / fadeOutDistance );
                    }

					colors[i * 2] = c;
					colors[i * 2 + 1] = c;
				}
			}

			if (trianglesDirty)
			{
				// Clearing first stops the old indices from referring to vertices that a smaller
				// new array lacks.
				Mesh.Clear();

				// n subdivisions require (n-1)*6 indices
				indices = new int[(steps - 1) * 6];
				for (int s = 0; s < steps - 1; s++)
				{
					// Segment s forms a quad from vertices 2s to 2s+3, split into the triangles
					// (2s, 2s+1, 2s+2) and (2s+2, 2s+1, 2s+3).
					indices[s * 6 + 0] = s * 2 + 0;
					indices[s * 6 + 1] = s * 2 + 1;
					indices[s * 6 + 2] = s * 2 + 2;

					indices[s * 6 + 3] = s * 2 + 2;
					indices[s * 6 + 4] = s * 2 + 1;
					indices[s * 6 + 5] = s * 2 + 3;
				}
			}

			// Vertex data is pushed on every regeneration. Indices are set only when the layout
			// changed, and only after the new vertices are in place.
			Mesh.vertices = vertices;
			Mesh.uv = uvs;
			Mesh.colors = colors;

			if (trianglesDirty)
				Mesh.SetIndices(indices, MeshTopology.Triangles, 0);

			verticesDirty = false;
		}

		public void SetVerticesDirty()
		{
			verticesDirty = true;
		}

		public Vector3 GetPointOnPath(float t)
		{
			return Spline.getPointOnPath(t);
		}
		#endregion
	}
}

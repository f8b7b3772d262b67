// Part of the plain stand-in for the Unity engine: sound, animation, meshes and renderers as plain holders of their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public bool isReadyToPlay
		{
			get { return true; }
		}

		public float length
		{
			get { return 0f; }
		}

		public int samples
		{
			get { return 0; }
		}

		public int channels
		{
			get { return 1; }
		}

		public int frequency
		{
			get { return 44100; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		/// <summary>
		/// Empty, unlike Unity, which computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}

	public class MeshFilter : Component
	{
		// As in the engine, reading mesh when none is set gives a new one.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = { new Material((Shader)null) };

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; }
		public bool castShadows { get; set; } = true;
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }

		/// <summary>
		/// Gives the first material itself, unlike Unity, which copies it for this renderer on
		/// first read.
		/// </summary>
		public Material material
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new Material[] { value }; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get { return m_Materials; }
			set { m_Materials = value ?? new Material[0]; }
		}

		public Material[] sharedMaterials
		{
			get { return m_Materials; }
			set { m_Materials = value ?? new Material[0]; }
		}

		public Bounds bounds
		{
			// A zero-size box at the position, unlike Unity's world-space box around the object.
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}

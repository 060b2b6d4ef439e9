// Stand-in for Unity (not the real engine): renderers, mesh filters, meshes, materials and shaders.
// They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		// Host setter: the materials the scene gives the renderer (shared, not copied).
		public Material[] sharedMaterials { get; set; } = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				Material[] m = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1];
				m[0] = value;
				sharedMaterials = m;
			}
		}

		// The renderer's own copy of its first material, made on first get, as in Unity.
		public Material material
		{
			get { Own(1); return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		// The renderer's own copies of all its materials (a new array each get).
		public Material[] materials
		{
			get { Own(sharedMaterials.Length); return (Material[])sharedMaterials.Clone(); }
			set { sharedMaterials = (Material[])value.Clone(); }
		}

		// Replaces the first count materials not yet owned by this renderer with copies "<name> (Instance)".
		void Own(int count)
		{
			Material[] m = (Material[])sharedMaterials.Clone();
			for (int i = 0; i < count && i < m.Length; i++) {
				if (m[i] != null && !ReferenceEquals(m[i].owner, this)) {
					m[i] = new Material(m[i]);
					m[i].name += " (Instance)";
					m[i].owner = this;
				}
			}
			sharedMaterials = m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	// Arrays are copied in and out, as Unity's getters and setters do.
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])tris.Clone(); }
			set { tris = (int[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = (Vector2[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])norms.Clone(); }
			set { norms = (Vector3[])value.Clone(); }
		}

		// Each vertex normal is the normalized sum of the normals of its triangles.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = verts[tris[i + 1]] - verts[tris[i]], b = verts[tris[i + 2]] - verts[tris[i]];
				Vector3 face = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
				for (int k = 0; k < 3; k++)
					n[tris[i + k]] = n[tris[i + k]] + face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].magnitude > 0f ? n[i].normalized : Vector3.zero;
			norms = n;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; }

		// Host constructor (Unity's too).
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex";
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}

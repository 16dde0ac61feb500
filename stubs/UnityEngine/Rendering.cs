// Engine stand-in: Unity's renderers, Material, Mesh, Sprite, Texture2D, TextMesh and TextAsset. Nothing is drawn; each holds its values.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		Material m_Material;
		[NonSerialized] bool m_OwnMaterial;

		public Material sharedMaterial { get => m_Material; set { m_Material = value; m_OwnMaterial = false; } }
		// The first read gives this renderer its own copy of the shared material, as Unity does.
		public Material material {
			get {
				if (!m_OwnMaterial || m_Material == null) {
					m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_OwnMaterial = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_OwnMaterial = true; }
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		Mesh m_Mesh;
		[NonSerialized] bool m_OwnMesh;

		public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_OwnMesh = false; } }
		// The first read gives this filter its own copy of the shared mesh (a new Mesh when there is none).
		public Mesh mesh {
			get {
				if (!m_OwnMesh || m_Mesh == null) {
					m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
					m_OwnMesh = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_OwnMesh = true; }
		}
	}

	public sealed class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		// Arrays go in and come out as copies, as in Unity.
		public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
		public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
		public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
		public int vertexCount => m_Vertices.Length;
		public Bounds bounds { get; set; }

		public void Clear() {
			m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
		}

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}

		// Nothing is lit and nothing reads normals, so there are none to compute.
		public void RecalculateNormals() { }

		// The arrays are never changed in place, so the copy may share them.
		internal Mesh Copy() => new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Uv = m_Uv, m_Colors = m_Colors, m_Triangles = m_Triangles, bounds = bounds };
	}

	public class Material : Object {
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		// Stand-in: Unity makes materials from a Shader; here a blank one.
		public Material() { }
		public Material(Material source) {
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Vector2 mainTextureOffset { get; set; }
		public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
		public void SetColor(string name, Color value) => m_Colors[name] = value;
	}

	// Stand-in: made with new Sprite { name = ... }; Unity makes them from textures.
	public sealed class Sprite : Object { }

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Object {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; }
		public int width { get; }
		// There is no screen to read from and nothing to upload to.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class LineRenderer : Renderer {
		Vector3[] m_Positions = new Vector3[0];

		public void SetVertexCount(int count) => Array.Resize(ref m_Positions, count);
		public void SetPosition(int index, Vector3 position) {
			if ((uint)index >= (uint)m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			m_Positions[index] = position;
		}
		public int positionCount => m_Positions.Length;
		public Vector3 GetPosition(int index) => m_Positions[index];
	}

	public class TrailRenderer : Renderer {
		public float time { get; set; } = 5f;
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
	}

	public class TextAsset : Object {
		// Stand-in: Unity loads these from files of the project.
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}

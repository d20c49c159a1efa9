// A stand-in for the game engine (not the engine itself): a mesh holds its arrays. As in the
// engine, each read of an array gives a copy, and each write stores one.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] verticesValue = new Vector3[0];
		private Vector3[] normalsValue = new Vector3[0];
		private Color[] colorsValue = new Color[0];
		private int[] trianglesValue = new int[0];

		// The instance id of the MeshFilter that made this mesh as its own copy (MeshFilter.mesh).
		internal int m_OwnerId;

		public Mesh()
		{
			name = "";
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set { verticesValue = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])normalsValue.Clone(); }
			set { normalsValue = Copy(value); }
		}

		/// <summary>
		/// Empty when the mesh has no vertex colours.
		/// </summary>
		public Color[] colors
		{
			get { return (Color[])colorsValue.Clone(); }
			set { colorsValue = Copy(value); }
		}

		public int[] triangles
		{
			get { return (int[])trianglesValue.Clone(); }
			set { trianglesValue = Copy(value); }
		}

		public int vertexCount
		{
			get { return verticesValue.Length; }
		}

		/// <summary>
		/// The local box around the vertices.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				if (verticesValue.Length == 0)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}

				Bounds bounds = new Bounds(verticesValue[0], Vector3.zero);

				foreach (Vector3 vertex in verticesValue)
				{
					bounds.Encapsulate(vertex);
				}

				return bounds;
			}
		}

		/// <summary>
		/// Stand-in only: a copy of this mesh under another name (MeshFilter.mesh).
		/// </summary>
		internal Mesh Copy(string aName)
		{
			Mesh copy = new Mesh();
			copy.name = aName;
			copy.verticesValue = Copy(verticesValue);
			copy.normalsValue = Copy(normalsValue);
			copy.colorsValue = Copy(colorsValue);
			copy.trianglesValue = Copy(trianglesValue);
			return copy;
		}

		/// <summary>
		/// Stand-in only: the unit cube centred on the origin, named "Cube": 24 vertices (4 a face, so
		/// each face has its own normals) and 12 triangles, wound clockwise seen from outside.
		/// </summary>
		internal static Mesh CreateCube()
		{
			Vector3[] faceNormals = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			Vector3[] vertices = new Vector3[24];
			Vector3[] normals = new Vector3[24];
			int[] triangles = new int[36];

			for (int face = 0; face < 6; face++)
			{
				Vector3 normal = faceNormals[face];
				// Two axes across the face with Cross(u, v) == normal, so (0, 1, 2) faces outward.
				Vector3 u = face < 2 ? Vector3.up : Vector3.right;
				Vector3 v = Vector3.Cross(normal, u);
				Vector3 centre = normal * 0.5f;
				int first = face * 4;

				vertices[first] = centre - u * 0.5f - v * 0.5f;
				vertices[first + 1] = centre + u * 0.5f - v * 0.5f;
				vertices[first + 2] = centre + u * 0.5f + v * 0.5f;
				vertices[first + 3] = centre - u * 0.5f + v * 0.5f;

				for (int i = 0; i < 4; i++)
				{
					normals[first + i] = normal;
				}

				int[] quad = { first, first + 1, first + 2, first, first + 2, first + 3 };
				quad.CopyTo(triangles, face * 6);
			}

			Mesh cube = new Mesh();
			cube.name = "Cube";
			cube.verticesValue = vertices;
			cube.normalsValue = normals;
			cube.trianglesValue = triangles;
			return cube;
		}

		private static T[] Copy<T>(T[] anArray)
		{
			return anArray == null ? new T[0] : (T[])anArray.Clone();
		}
	}
}

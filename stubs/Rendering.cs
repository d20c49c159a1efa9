// A stand-in for the game engine (not the engine itself): nothing is drawn. Renderers, materials,
// shaders, cameras, lights and the render settings keep the state the game sets and reads.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Rendering
{
	public enum AmbientMode
	{
		Skybox = 0,
		Trilight = 1,
		Flat = 3,
		Custom = 4
	}
}

namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point,
		Area
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode = Rendering.AmbientMode.Skybox;
		public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
		public static bool fog = false;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;

		/// <summary>
		/// The flat ambient colour is the sky colour under another name, as in the engine.
		/// </summary>
		public static Color ambientLight
		{
			get { return ambientSkyColor; }
			set { ambientSkyColor = value; }
		}
	}

	public class Shader : Object
	{
		private static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		/// <summary>
		/// Every name gives a shader (one instance a name): the stand-in has no shader files to miss.
		/// </summary>
		public static Shader Find(string aName)
		{
			Shader shader;

			if (!shaders.TryGetValue(aName, out shader))
			{
				shader = new Shader();
				shader.name = aName;
				shaders[aName] = shader;
			}

			return shader;
		}
	}

	public class Material : Object
	{
		private Shader shaderValue;
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// The instance id of the Renderer that made this material as its own copy (Renderer.material).
		internal int m_OwnerId;

		public Material(Shader aShader)
		{
			shaderValue = aShader;
			name = "";
			colors["_Color"] = Color.white;
		}

		public Material(Material aSource)
		{
			shaderValue = aSource.shaderValue;
			name = aSource.name;
			colors = new Dictionary<string, Color>(aSource.colors);
			floats = new Dictionary<string, float>(aSource.floats);
			textures = new Dictionary<string, Texture>(aSource.textures);
		}

		/// <summary>
		/// Stand-in only: reads a .mat file ({ "shader": "Standard", "color": [r, g, b, a] }); the
		/// material is named after the file.
		/// </summary>
		internal static Material LoadFile(string aFilePath)
		{
			JObject data = JObject.Parse(File.ReadAllText(aFilePath));
			string shaderName = data.Value<string>("shader");
			Material material = new Material(Shader.Find(string.IsNullOrEmpty(shaderName) ? "Standard" : shaderName));
			material.name = Path.GetFileNameWithoutExtension(aFilePath);

			if (data["color"] is JArray color)
			{
				material.color = new Color((float)color[0], (float)color[1], (float)color[2], color.Count > 3 ? (float)color[3] : 1f);
			}

			return material;
		}

		public Shader shader
		{
			get { return shaderValue; }
			set { shaderValue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string aName, Color aColor)
		{
			colors[aName] = aColor;
		}

		public Color GetColor(string aName)
		{
			Color value;
			colors.TryGetValue(aName, out value);
			return value;
		}

		public void SetFloat(string aName, float aValue)
		{
			floats[aName] = aValue;
		}

		public float GetFloat(string aName)
		{
			float value;
			floats.TryGetValue(aName, out value);
			return value;
		}

		public void SetTexture(string aName, Texture aTexture)
		{
			textures[aName] = aTexture;
		}

		public Texture GetTexture(string aName)
		{
			Texture value;
			textures.TryGetValue(aName, out value);
			return value;
		}
	}

	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private Material[] m_Materials = new Material[0];

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}

				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>
		/// The first material as this renderer's own copy, made on first access as the engine does.
		/// </summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0)
				{
					return null;
				}

				m_Materials[0] = Instance(m_Materials[0]);
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					m_Materials[i] = Instance(m_Materials[i]);
				}

				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>
		/// The world axis-aligned box around the mesh of the object's MeshFilter; a unit box at the
		/// object's position when there is no mesh.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;

				if (mesh == null)
				{
					return new Bounds(transform.position, Vector3.one);
				}

				Bounds local = mesh.bounds;
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);

				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
				}

				return world;
			}
		}

		private Material Instance(Material aMaterial)
		{
			if (aMaterial == null || aMaterial.m_OwnerId == m_Id)
			{
				return aMaterial;
			}

			Material copy = new Material(aMaterial);
			copy.name = aMaterial.name + " (Instance)";
			copy.m_OwnerId = m_Id;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>
		/// The filter's own copy of its mesh, made on first access as the engine does (an empty mesh
		/// when there is none); changes to it leave the shared mesh alone.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null || m_Mesh.m_OwnerId != m_Id)
				{
					m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy(m_Mesh.name + " Instance");
					m_Mesh.m_OwnerId = m_Id;
				}

				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		[SerializeField]
		private float m_FieldOfView = 60f;

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}
	}

	public class Light : Behaviour
	{
		[SerializeField]
		private LightType m_Type = LightType.Point;
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private float m_Intensity = 1f;
		[SerializeField]
		private LightShadows m_Shadows = LightShadows.None;
		[SerializeField]
		private float m_ShadowStrength = 1f;

		public LightType type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}

		public LightShadows shadows
		{
			get { return m_Shadows; }
			set { m_Shadows = value; }
		}

		public float shadowStrength
		{
			get { return m_ShadowStrength; }
			set { m_ShadowStrength = value; }
		}
	}
}

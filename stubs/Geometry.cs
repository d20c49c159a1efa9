// A stand-in for the game engine's geometry types, layers and platforms (not the engine itself).
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.center - bounds.extents); Encapsulate(bounds.center + bounds.extents); }
		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}

		// The slab method; the distance is negative when the ray starts inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float far;
			int axis;
			return Slab(ray.origin, ray.direction, out distance, out far, out axis);
		}

		internal bool Slab(Vector3 anOrigin, Vector3 aDirection, out float aNear, out float aFar, out int anAxis)
		{
			Vector3 a = min, b = max;
			aNear = float.NegativeInfinity;
			aFar = float.PositiveInfinity;
			anAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(aDirection[i]) < 1E-06f)
				{
					if (anOrigin[i] < a[i] || anOrigin[i] > b[i]) return false;
					continue;
				}
				float t0 = (a[i] - anOrigin[i]) / aDirection[i], t1 = (b[i] - anOrigin[i]) / aDirection[i];
				if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
				if (t0 > aNear) { aNear = t0; anAxis = i; }
				if (t1 < aFar) aFar = t1;
				if (aNear > aFar) return false;
			}
			return aFar >= 0f;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		/// <summary>
		/// Gives the collider's Transform even when a Rigidbody is attached, whereas the engine
		/// gives the Rigidbody's Transform in that case.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		static string s_LayersPath;
		static string[] s_Layers;
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// The project's layer names, from ProjectSettings/Layers.json beside the Assets folder.
		static string[] Layers()
		{
			string path = Path.Combine(Application.dataPath, "..", "ProjectSettings", "Layers.json");
			if (s_Layers == null || path != s_LayersPath)
			{
				s_LayersPath = path;
				// With no Layers.json every name is null, so NameToLayer("Default") gives -1 and
				// GetMask gives 0 here, whereas the engine always names its built-in layers, with
				// Default as layer 0.
				s_Layers = File.Exists(path) ? JObject.Parse(File.ReadAllText(path))["layers"].ToObject<string[]>() : new string[32];
			}
			return s_Layers;
		}

		public static int NameToLayer(string layerName)
		{
			string[] layers = Layers();
			for (int i = 0; i < layers.Length; i++)
				if (!string.IsNullOrEmpty(layers[i]) && layers[i] == layerName) return i;
			return -1;
		}
		public static string LayerToName(int layer)
		{
			string[] layers = Layers();
			return layer >= 0 && layer < layers.Length ? layers[layer] ?? "" : "";
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int layer = NameToLayer(n); if (layer != -1) mask |= 1 << layer; }
			return mask;
		}
	}
}

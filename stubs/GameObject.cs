// A stand-in for the game engine's scene object (not the engine itself): name, tag, layer, active
// state, a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_Active = true;
		internal bool m_Asset;		// a prefab asset: not in the scene, never awake or updated
		internal bool m_KeepOnLoad;	// DontDestroyOnLoad: a root object kept when the scene is unloaded

		/// <summary>
		/// Any string is stored here, while the engine throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored here, while the engine accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string aName, bool anAsset)
		{
			m_Name = aName;
			m_Asset = anAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!anAsset) Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_Active && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.Refresh(this);
		}

		public bool CompareTag(string aTag) { return tag == aTag; }

		// The first active scene object with that name.
		public static GameObject Find(string name)
		{
			// Only each object's own name is compared, so a path such as "Parent/Child" finds
			// nothing here, unlike the engine, which walks the hierarchy when the name contains a
			// slash.
			foreach (GameObject go in Engine.objects)
				if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy) return go;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == null) throw new ArgumentNullException("componentType");
			foreach (Attribute a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new Type[] { ((RequireComponent)a).m_Type0, ((RequireComponent)a).m_Type1, ((RequireComponent)a).m_Type2 })
					if (required != null && GetComponent(required) == null) AddComponent(required);
			Component c = Engine.CreateComponent(this, componentType);
			c.OnAdd();
			Engine.Refresh(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found, false);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				Component c = t.m_GameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// Depth first, this object first; inactive objects only when asked.
		void Collect(Type aType, bool anIncludeInactive, List<Component> aList, bool aFirstOnly)
		{
			if (!anIncludeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed || !aType.IsInstanceOfType(c)) continue;
				aList.Add(c);
				if (aFirstOnly) return;
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.m_GameObject.Collect(aType, anIncludeInactive, aList, aFirstOnly);
				if (aFirstOnly && aList.Count > 0) return;
			}
		}

		// Calls the method on every script of this object that has it (at any access level).
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (m_Destroyed || !activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (!c.m_Destroyed && Engine.Call(c, methodName, value)) received = true;
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}

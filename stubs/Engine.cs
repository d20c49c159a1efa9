// A stand-in for the game engine's player loop (not the engine itself). Engine is stand-in only:
// the host steps frames with Engine.Step; the life cycle and messages follow the engine's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// Advanced by each Step's unscaled delta rather than by the wall clock, unlike the engine,
		/// where it is real time since startup, so the two drift apart when a host steps faster or
		/// slower than real time.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string name; public float time; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// Stand-in only: every exception a script threw in a message, logged and then swallowed as the engine does.
		public static readonly List<Exception> exceptions = new List<Exception>();

		public static int frameCount { get { return Time.frameCount; } }

		// Stand-in only: one frame of 1/60 s, or of aDeltaTime unscaled seconds.
		public static void Step() { Step(1f / 60f); }
		public static void Step(float aDeltaTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = aDeltaTime;
			// Any aDeltaTime is taken as given, whereas the engine clamps deltaTime to
			// Time.maximumDeltaTime (a third of a second by default), so Step(1f) gives a
			// deltaTime of 1 here but less in the engine.
			Time.deltaTime = aDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += aDeltaTime;

			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.m_Started && IsLive(b)) { b.m_Started = true; Call(b, "Start", null); }
			}
			MonoBehaviour[] started = behaviours.FindAll(b => b.m_Started).ToArray();
			foreach (MonoBehaviour b in started) if (IsLive(b)) Call(b, "Update", null);
			foreach (Invocation i in invokes.ToArray())
			{
				if (!i.owner) invokes.Remove(i);
				else if (i.time <= Time.time && invokes.Remove(i) && !Call(i.owner, i.name, null))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
			Coroutine.Run(false);
			foreach (MonoBehaviour b in started) if (IsLive(b)) Call(b, "LateUpdate", null);
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray())
						if (!c.m_Destroyed) c.OnEngineStep(Time.deltaTime);
			Coroutine.Run(true);
			for (int n = 0; n < s_DestroyQueue.Count; n++)
			{
				KeyValuePair<Object, float> d = s_DestroyQueue[n];
				if (d.Value > Time.time) continue;
				s_DestroyQueue.RemoveAt(n--);
				DestroyNow(d.Key);
			}
			objects.RemoveAll(o => o.m_Destroyed);
			behaviours.RemoveAll(b => b.m_Destroyed);
			Input.EndFrame();
		}

		// Stand-in only: what loading another scene does first; every root object that
		// DontDestroyOnLoad does not keep is destroyed with its children.
		public static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
				if ((object)go.m_Transform.m_Parent == null && !go.m_KeepOnLoad) DestroyNow(go);
		}

		static bool IsLive(MonoBehaviour b) { return !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.m_GameObject.activeInHierarchy; }

		// A message method by name at any access level, the most derived first (so overrides win).
		internal static MethodInfo FindMethod(Type aType, string aName)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(aType, aName);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = aType; t != null && found == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == aName && m.GetParameters().Length <= 1) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		// Calls a message on a script; false when it has no such method. Exceptions are logged.
		internal static bool Call(Component aComponent, string aName, object anArg)
		{
			MethodInfo m = FindMethod(aComponent.GetType(), aName);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(aComponent, m.GetParameters().Length == 1 ? new object[] { anArg } : null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) ((MonoBehaviour)aComponent).StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		internal static Component CreateComponent(GameObject aGameObject, Type aType)
		{
			Component c = (Component)Activator.CreateInstance(aType, true);
			c.m_GameObject = aGameObject;
			aGameObject.m_Components.Add(c);
			if (!aGameObject.m_Asset && c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			Serialization.Fill(c, 0);
			return c;
		}

		// Awake once the object is active in the hierarchy; OnEnable/OnDisable as enabled and active change.
		internal static void Refresh(GameObject aGameObject)
		{
			foreach (Component c in aGameObject.m_Components.ToArray()) Refresh(c);
			foreach (Transform child in aGameObject.m_Transform.m_Children.ToArray()) Refresh(child.m_GameObject);
		}
		internal static void Refresh(Component c)
		{
			if (c.m_Destroyed || c.m_GameObject.m_Asset) return;
			if (!c.m_Awoken && c.m_GameObject.activeInHierarchy) { c.m_Awoken = true; Call(c, "Awake", null); }
			Behaviour b = c as Behaviour;
			if ((object)b == null) return;
			bool live = !b.m_Destroyed && b.m_Awoken && b.m_Enabled && b.m_GameObject.activeInHierarchy;
			if (live != b.m_Live) { b.m_Live = live; Call(b, live ? "OnEnable" : "OnDisable", null); }
		}

		internal static void QueueDestroy(Object anObject, float aDelay)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(anObject, aDelay > 0f ? Time.time + aDelay : float.NegativeInfinity));
		}

		internal static void DestroyNow(Object anObject)
		{
			if (!anObject) return;
			GameObject go = anObject as GameObject;
			Component c = anObject as Component;
			if ((object)go != null)
			{
				DestroyTree(go);
				Transform parent = go.m_Transform.m_Parent;
				if ((object)parent != null) parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			else if ((object)c != null)
			{
				// Destroying a Transform is silently ignored here; the engine also refuses it but
				// logs an error telling the caller to destroy the GameObject instead.
				if (c is Transform) return;
				Kill(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else anObject.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Kill(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			go.m_Destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.m_Destroyed) return;
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Live) { b.m_Live = false; Call(b, "OnDisable", null); }
			if (c.m_Awoken) Call(c, "OnDestroy", null);
			c.m_Destroyed = true;
		}
	}
}

// A stand-in for the game engine's serializer rules (not the engine itself): which fields it keeps,
// the empty values it gives null ones, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Serialization
	{
		const int kMaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngineObjectType(Type t) { return typeof(Object).IsAssignableFrom(t); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// Public or [SerializeField] instance fields, not readonly or [NonSerialized], of a type the
		// serializer holds; base class fields first.
		internal static FieldInfo[] Fields(Type aType)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(aType, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = aType; t != null && t != typeof(object); t = t.BaseType)
			{
				List<FieldInfo> declared = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && IsSerializable(f.FieldType))
						declared.Add(f);
				list.InsertRange(0, declared);
			}
			return s_Fields[aType] = list.ToArray();
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsEngineObjectType(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
			return IsSerializableClass(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}
		static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }
		internal static bool IsSerializableClass(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum
				&& t != typeof(string) && !IsEngineObjectType(t) && t.Assembly != typeof(object).Assembly;
		}

		internal static object Create(Type aType)
		{
			try { return Activator.CreateInstance(aType, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(aType); }
		}

		// Null [Serializable] class, List and array fields get new empty values, as the serializer does.
		internal static void Fill(object anObject, int aDepth)
		{
			if (anObject == null || aDepth > kMaxDepth) return;
			foreach (FieldInfo f in Fields(anObject.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(anObject);
				if (value == null)
				{
					if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) || IsSerializableClass(t)) value = Create(t);
					else continue;
					f.SetValue(anObject, value);
				}
				// Null list, array or class fields inside a [Serializable] struct stay null here,
				// because only reference types are filled further down; the engine's serializer
				// gives them empty values there as it does at the top level.
				if (IsSerializableClass(t) && !t.IsValueType) Fill(value, aDepth + 1);
			}
		}

		// A copy as the serializer makes it: objects inside the copied hierarchy remapped, lists,
		// arrays and [Serializable] classes copied.
		internal static object Copy(object aValue, Dictionary<Object, Object> aMap, int aDepth)
		{
			if (aValue == null) return null;
			Object o = aValue as Object;
			if ((object)o != null) { Object mapped; return aMap != null && aMap.TryGetValue(o, out mapped) ? mapped : o; }
			Type t = aValue.GetType();
			if (aDepth > kMaxDepth || t.IsPrimitive || t.IsEnum || t == typeof(string)) return aValue;
			Array array = aValue as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), aMap, aDepth + 1), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)aValue) copy.Add(Copy(item, aMap, aDepth + 1));
				return copy;
			}
			// A [Serializable] struct is handed back as it is, so a list or array inside it stays
			// shared between the original and the copy, whereas the engine's serializer writes the
			// struct's fields out and reads them back, so the clone gets its own list.
			if (!IsSerializableClass(t) || t.IsValueType) return aValue;
			object instance = Create(t);
			CopyFields(aValue, instance, aMap, aDepth + 1);
			return instance;
		}

		internal static void CopyFields(object aSource, object aTarget, Dictionary<Object, Object> aMap, int aDepth)
		{
			foreach (FieldInfo f in Fields(aSource.GetType()))
				f.SetValue(aTarget, Copy(f.GetValue(aSource), aMap, aDepth));
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object anOriginal, Transform aParent, bool aPlaced, Vector3 aPosition, Quaternion aRotation)
		{
			if (!anOriginal) throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = anOriginal as Component;
			GameObject source = (object)component != null ? component.m_GameObject : anOriginal as GameObject;
			if ((object)source == null)
			{
				// An asset: through its copy constructor when it has one (Material), else field by field.
				ConstructorInfo copier = anOriginal.GetType().GetConstructor(new Type[] { anOriginal.GetType() });
				Object copy = copier != null ? (Object)copier.Invoke(new object[] { anOriginal }) : anOriginal.CloneShallow();
				copy.m_Name = anOriginal.m_Name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component, to = pair.Value as Component;
				if ((object)from == null || from is Transform) continue;
				Serialization.CopyFields(from, to, map, 0);
				Behaviour b = from as Behaviour;
				if ((object)b != null) ((Behaviour)to).m_Enabled = b.m_Enabled;
				Serialization.Fill(to, 0);
			}

			clone.m_Name = source.m_Name + "(Clone)";
			Transform t = clone.m_Transform;
			if ((object)aParent != null) t.SetParent(aParent, false);
			if (aPlaced) { t.position = aPosition; t.rotation = aRotation; }
			else if ((object)aParent == null) { t.m_LocalPosition = source.m_Transform.position; t.m_LocalRotation = source.m_Transform.rotation; }
			Enter(clone);
			Engine.Refresh(clone);
			return (object)component != null ? map[component] : clone;
		}

		// The copy is built outside the scene (no messages), then entered into it.
		static GameObject CopyTree(GameObject aSource, Dictionary<Object, Object> aMap)
		{
			GameObject copy = new GameObject(aSource.m_Name, true);
			copy.tag = aSource.tag;
			copy.layer = aSource.layer;
			copy.m_Active = aSource.m_Active;
			Transform from = aSource.m_Transform, to = copy.m_Transform;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			aMap[aSource] = copy;
			aMap[from] = to;
			foreach (Component c in aSource.m_Components.ToArray())
				if (!c.m_Destroyed && !(c is Transform)) aMap[c] = Engine.CreateComponent(copy, c.GetType());
			foreach (Transform child in from.m_Children.ToArray())
			{
				if (child.m_Destroyed) continue;
				Transform childCopy = CopyTree(child.m_GameObject, aMap).m_Transform;
				childCopy.m_Parent = to;
				to.m_Children.Add(childCopy);
			}
			return copy;
		}

		static void Enter(GameObject aGameObject)
		{
			aGameObject.m_Asset = false;
			Engine.objects.Add(aGameObject);
			foreach (Component c in aGameObject.m_Components)
				if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
			foreach (Transform child in aGameObject.m_Transform.m_Children) Enter(child.m_GameObject);
		}
	}
}

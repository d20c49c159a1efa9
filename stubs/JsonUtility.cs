// A stand-in for the game engine's JSON utility (not the engine itself): the serializer's rules
// (public and [SerializeField] fields, never [NonSerialized] ones or properties, enums as
// numbers), the JSON work done by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				foreach (FieldInfo f in Serialization.Fields(objectType))
					if (!typeof(Object).IsAssignableFrom(f.FieldType)) members.Add(f);
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				property.Ignored = false;
				property.ValueProvider = new EmptyForNull(property.ValueProvider, ((FieldInfo)member).FieldType);
				return property;
			}

			protected override JsonContract CreateContract(Type objectType)
			{
				// Every non-collection type is written as an object of its fields.
				if (Serialization.IsSerializableClass(objectType) || (objectType.IsValueType && !objectType.IsPrimitive && !objectType.IsEnum && objectType.Assembly == typeof(Object).Assembly))
					return CreateObjectContract(objectType);
				return base.CreateContract(objectType);
			}
		}

		// The serializer never writes null: "" for strings, empty lists, arrays and objects.
		class EmptyForNull : IValueProvider
		{
			readonly IValueProvider m_Inner;
			readonly Type m_Type;
			public EmptyForNull(IValueProvider anInner, Type aType) { m_Inner = anInner; m_Type = aType; }
			public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }
			public object GetValue(object target)
			{
				object value = m_Inner.GetValue(target);
				if (value != null) return value;
				if (m_Type == typeof(string)) return "";
				if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
				return Serialization.Create(m_Type);
			}
		}

		static readonly JsonSerializer s_Serializer = JsonSerializer.Create(new JsonSerializerSettings {
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MaxDepth = 64
		});

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			StringWriter text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
			using (JsonTextWriter writer = new JsonTextWriter(text))
			{
				writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
				writer.Indentation = 4;
				s_Serializer.Serialize(writer, obj);
			}
			return text.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			object result = Serialization.Create(type);
			FromJsonOverwrite(json, result);
			return result;
		}

		static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					s_Serializer.Populate(reader, objectToOverwrite);
					while (reader.Read()) { }
				}
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			Serialization.Fill(objectToOverwrite, 0);
		}
	}
}

// A stand-in for the game engine (not the engine itself): the editor and serializer attributes.
// Only SerializeField has an effect (the stand-in's serializer and Instantiate read it); the others
// are marks for an editor that is not here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string aHeader)
		{
			header = aHeader;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type aType)
		{
			m_Type0 = aType;
		}

		public RequireComponent(Type aType, Type anotherType)
		{
			m_Type0 = aType;
			m_Type1 = anotherType;
		}

		public RequireComponent(Type aType, Type anotherType, Type aThirdType)
		{
			m_Type0 = aType;
			m_Type1 = anotherType;
			m_Type2 = aThirdType;
		}
	}
}

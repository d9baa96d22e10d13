using System;

namespace QuataTro.Util
{
	/// <summary>Names the main automation interface of a class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrimaryInterfaceAttribute : Attribute
	{
		private readonly Type m_PrimaryInterface;

		public PrimaryInterfaceAttribute(Type primaryInterface)
		{
			m_PrimaryInterface = primaryInterface;
		}

		public Type PrimaryInterface
		{
			get { return m_PrimaryInterface; }
		}
	}

	/// <summary>Marks a class that is saved to a file of its own.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XmlFileAbleAttribute : Attribute
	{
	}
}

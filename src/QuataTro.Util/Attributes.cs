using System;

namespace QuataTro.Util
{
	/// <summary>Names the main automation interface of a class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrimaryInterfaceAttribute : Attribute
	{
		public PrimaryInterfaceAttribute(Type primaryInterface)
		{
		}
	}

	/// <summary>Marks a class that is saved to a file of its own.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XmlFileAbleAttribute : Attribute
	{
	}
}

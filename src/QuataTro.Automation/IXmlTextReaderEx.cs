/*
 * An XML reader with typed attribute reads to bool, number, colour, date, string or a given Type,
 * some by attribute name and some without one; Import takes an IXmlSerialize target.
 */
using System;
using System.Collections;
using System.Drawing;

namespace QuataTro.Automation
{
	public interface IXmlTextReaderEx
	{
		bool AttrToBoolean();
		bool AttrToBoolean(string name);
		Color AttrToColor(string name);
		DateTime AttrToDateTime(string name);
		double AttrToDouble();
		int AttrToInt32(string name);
		int AttrToInt32();
		object AttrToObj(Type type);
		object AttrToObj(string name, Type type);
		string AttrToString(string name);
		string AttrToString();
		ushort AttrToUInt16();
		bool HasAttribute(string name);
		void Import(IXmlSerialize target);
		/// <summary>
		/// A dictionary of import state; XmlImportObjectRenameEvent keeps its list of rename events
		/// here.
		/// </summary>
		IDictionary ContextHints { get; }
		string Name { get; }
	}
}

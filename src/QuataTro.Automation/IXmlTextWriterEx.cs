/*
 * An XML writer with one WriteAttr overload per value type, plain element and attribute writes,
 * and Export for an IXmlSerialize, with or without an element name; ExportMode is read-only.
 */
using System;
using System.Drawing;

namespace QuataTro.Automation
{
	public interface IXmlTextWriterEx
	{
		void Export(IXmlSerialize source, string elementName);
		void Export(IXmlSerialize source);
		void WriteAttr(string name, int value);
		void WriteAttr(string name, string value);
		void WriteAttr(string name, Color value);
		void WriteAttr(string name, bool value);
		void WriteAttr(string name, Enum value);
		void WriteAttr(string name, double value);
		void WriteAttr(string name, DateTime value);
		void WriteAttr(string name, uint value);
		void WriteAttributeString(string localName, string value);
		void WriteEndElement();
		void WriteStartElement(string localName);
		bool ExportMode { get; }
	}
}

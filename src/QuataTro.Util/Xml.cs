using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// How XmlDocWriter writes a file. Direct writes straight into the file; the others write a
	/// temporary file first and replace the file with it, so a failed save leaves the old file.
	/// None and Nothing are one value, as are Default and DEFAULT.
	/// </summary>
	public enum XmlOptions
	{
		None = 0,
		Nothing = None,
		Default = 1,
		DEFAULT = Default,
		Direct = 2
	}

	/// <summary>Writes an object as an XML document.</summary>
	public class XmlDocWriter
	{
		public static void WriteToFile(IXmlSerialize source, string fileName)
		{
			WriteToFile(source, fileName, XmlOptions.None);
		}

		/// <summary>
		/// Writes one document whose root element is named by the source's XmlElementName, holding
		/// its attributes and elements.
		/// </summary>
		public static void WriteToFile(IXmlSerialize source, string fileName, XmlOptions options)
		{
			string path = options == XmlOptions.Direct ? fileName : fileName + ".tmp";
			using (StreamWriter file = new StreamWriter(path, false, new UTF8Encoding(false)))
			using (XmlTextWriterEx writer = new XmlTextWriterEx(file, false))
			{
				writer.Export(source, ElementName(source));
			}
			if (path != fileName)
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
				File.Move(path, fileName);
			}
		}

		/// <summary>The XmlElementName constant of the object's class, or the class name.</summary>
		internal static string ElementName(object source)
		{
			FieldInfo field = source.GetType().GetField("XmlElementName", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			string name = field == null ? null : field.GetValue(null) as string;
			return string.IsNullOrEmpty(name) ? source.GetType().Name : name;
		}
	}

	/// <summary>Reads an XML document into an object.</summary>
	public class XmlDocReader
	{
		/// <summary>Reads the root element of the file into the target; a malformed file throws.</summary>
		public static void ReadFile(string fileName, IDictionary contextHints, IXmlSerialize target)
		{
			using (StreamReader file = new StreamReader(fileName))
			{
				new XmlTextReaderEx(file, contextHints).Import(target);
			}
		}
	}

	/// <summary>
	/// Writes objects as XML: attributes are written in the invariant culture, enums by name.
	/// ExportMode is true for an export or copy, false for a save.
	/// </summary>
	public class XmlTextWriterEx : IXmlTextWriterEx, IDisposable
	{
		private readonly XmlWriter m_Writer;
		private readonly bool m_ExportMode;

		public XmlTextWriterEx(TextWriter output, bool exportMode)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "\t";
			m_Writer = XmlWriter.Create(output, settings);
			m_ExportMode = exportMode;
		}

		public bool ExportMode
		{
			get { return m_ExportMode; }
		}

		/// <summary>Writes a whole element named elementName from the source.</summary>
		public void Export(IXmlSerialize source, string elementName)
		{
			m_Writer.WriteStartElement(elementName);
			Export(source);
			m_Writer.WriteEndElement();
		}

		/// <summary>Writes the source into the element the caller has started.</summary>
		public void Export(IXmlSerialize source)
		{
			source.ExportXmlAttributes(this);
			source.ExportXmlElements(this);
		}

		public void WriteStartElement(string localName)
		{
			m_Writer.WriteStartElement(localName);
		}

		public void WriteEndElement()
		{
			m_Writer.WriteEndElement();
		}

		public void WriteAttributeString(string localName, string value)
		{
			m_Writer.WriteAttributeString(localName, value);
		}

		public void WriteAttr(string name, string value)
		{
			m_Writer.WriteAttributeString(name, value);
		}

		public void WriteAttr(string name, int value)
		{
			WriteAttr(name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteAttr(string name, uint value)
		{
			WriteAttr(name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteAttr(string name, double value)
		{
			WriteAttr(name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public void WriteAttr(string name, bool value)
		{
			WriteAttr(name, value ? "true" : "false");
		}

		public void WriteAttr(string name, DateTime value)
		{
			WriteAttr(name, value.ToString("o", CultureInfo.InvariantCulture));
		}

		public void WriteAttr(string name, Enum value)
		{
			WriteAttr(name, value.ToString());
		}

		/// <summary>A known colour by name, any other as #AARRGGBB.</summary>
		public void WriteAttr(string name, Color value)
		{
			WriteAttr(name, value.IsNamedColor ? value.Name : "#" + value.ToArgb().ToString("X8", CultureInfo.InvariantCulture));
		}

		public void Dispose()
		{
			m_Writer.Close();
		}
	}

	/// <summary>
	/// Reads objects from XML. HasAttribute makes an attribute current for the AttrToX calls that
	/// take no name; Import reads the current element into an object and may be called again from
	/// within that object's ImportXmlElement.
	/// </summary>
	public class XmlTextReaderEx : IXmlTextReaderEx
	{
		private readonly IDictionary m_ContextHints;
		private XmlElement m_Element;
		private string m_Attribute;

		/// <summary>Reads a document; its root element is the current element.</summary>
		public XmlTextReaderEx(TextReader input, IDictionary contextHints)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(input);
			m_Element = doc.DocumentElement;
			m_ContextHints = contextHints ?? new Hashtable();
		}

		public IDictionary ContextHints
		{
			get { return m_ContextHints; }
		}

		/// <summary>The name of the current element.</summary>
		public string Name
		{
			get { return m_Element.Name; }
		}

		/// <summary>
		/// Reads the current element into the target: its attributes, then each child element in
		/// turn, which the target may take or skip.
		/// </summary>
		public void Import(IXmlSerialize target)
		{
			XmlElement element = m_Element;
			string attribute = m_Attribute;
			m_Attribute = null;
			target.ImportXmlAttributes(this);
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;
				if (childElement == null)
					continue;
				m_Element = childElement;
				m_Attribute = null;
				target.ImportXmlElement(this);
			}
			m_Element = element;
			m_Attribute = attribute;
		}

		public bool HasAttribute(string name)
		{
			XmlAttribute attr = m_Element.GetAttributeNode(name);
			m_Attribute = attr == null ? null : attr.Value;
			return attr != null;
		}

		public string AttrToString()
		{
			return m_Attribute;
		}

		public string AttrToString(string name)
		{
			XmlAttribute attr = m_Element.GetAttributeNode(name);
			return attr == null ? null : attr.Value;
		}

		public int AttrToInt32()
		{
			return int.Parse(m_Attribute, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public int AttrToInt32(string name)
		{
			return int.Parse(AttrToString(name), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public ushort AttrToUInt16()
		{
			return ushort.Parse(m_Attribute, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public double AttrToDouble()
		{
			return double.Parse(m_Attribute, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public bool AttrToBoolean()
		{
			return ToBoolean(m_Attribute);
		}

		public bool AttrToBoolean(string name)
		{
			return ToBoolean(AttrToString(name));
		}

		/// <summary>The date of the attribute, or DateTime.MinValue when it is missing.</summary>
		public DateTime AttrToDateTime(string name)
		{
			string text = AttrToString(name);
			if (string.IsNullOrEmpty(text))
				return DateTime.MinValue;
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		/// <summary>A known colour name or #AARRGGBB; any other text throws.</summary>
		public Color AttrToColor(string name)
		{
			string text = AttrToString(name);
			if (text != null && text.StartsWith("#"))
				return Color.FromArgb(int.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			Color color = Color.FromName(text ?? "");
			if (!color.IsKnownColor)
				throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a colour.", text));
			return color;
		}

		public object AttrToObj(Type type)
		{
			return ToObject(m_Attribute, type);
		}

		public object AttrToObj(string name, Type type)
		{
			return ToObject(AttrToString(name), type);
		}

		private static bool ToBoolean(string text)
		{
			string t = (text ?? "").Trim();
			if (t == "1")
				return true;
			if (t == "0")
				return false;
			return bool.Parse(t);
		}

		private static object ToObject(string text, Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}
	}
}

/*
 * Property-grid converters that offer a drop-down of string choices. StringSelectConverter builds
 * the list from GetChoices and, when exclusive, rejects text not in it. Its subclasses override
 * GetChoices to call a handler, so the list is rebuilt each time it is asked for.
 * StringSelectTranslatedEnumConverter maps display texts to enum values through two arrays matched
 * by index. DataTypeConverter parses strings itself with DataType.Parse.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>Supplies the choices of a drop-down when it opens.</summary>
	public delegate string[] GetStringChoicesHandler();

	/// <summary>Supplies the choices of a drop-down from an item.</summary>
	public delegate string[] GetStringChoicesFromListHandler<T>(T item);

	/// <summary>
	/// A string converter that offers a drop-down of choices. When exclusive, only the choices are
	/// accepted; otherwise any text is. With includeBlank, an empty choice comes first.
	/// </summary>
	public class StringSelectConverter : StringConverter
	{
		/// <summary>
		/// Only the public constructor sets this field; the protected one leaves it null, and
		/// subclasses supply choices by overriding GetChoices instead.
		/// </summary>
		private readonly string[] m_Choices;
		private readonly bool m_Exclusive;
		private readonly bool m_IncludeBlank;

		public StringSelectConverter(string[] choices, bool exclusive)
			: this(exclusive, false)
		{
			m_Choices = choices;
		}

		protected StringSelectConverter(bool exclusive, bool includeBlank)
		{
			m_Exclusive = exclusive;
			m_IncludeBlank = includeBlank;
		}

		/// <summary>The choices offered now.</summary>
		protected virtual string[] GetChoices()
		{
			return m_Choices;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// The drop-down is offered even when not exclusive; there it only suggests values.
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return m_Exclusive;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// GetChoices is asked on every call, so handler-based lists stay current. For example,
			// includeBlank with choices {"A","B"} yields "", "A", "B".
			ArrayList values = new ArrayList();
			if (m_IncludeBlank)
				values.Add("");
			string[] choices = GetChoices();
			if (choices != null)
				values.AddRange(choices);
			return new StandardValuesCollection(values);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			// Only strings are checked. Blank text passes only when includeBlank is set. Null
			// choices count as empty, so an exclusive converter with no choices rejects any other
			// text. The match is exact: with choices {"A"}, the text "a" throws.
			if (text != null && m_Exclusive && !(m_IncludeBlank && text.Length == 0)
				&& Array.IndexOf(GetChoices() ?? new string[0], text) < 0)
			{
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not one of the choices.", text));
			}
			// Text that passes the check is converted by StringConverter.
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>A StringSelectConverter whose choices come from a handler when the drop-down opens.</summary>
	public class StringSelectConverterWithGetChoiceHandler : StringSelectConverter
	{
		private readonly GetStringChoicesHandler m_GetChoices;

		public StringSelectConverterWithGetChoiceHandler(GetStringChoicesHandler getChoices, bool exclusive)
			: this(getChoices, exclusive, false)
		{
		}

		public StringSelectConverterWithGetChoiceHandler(GetStringChoicesHandler getChoices, bool exclusive, bool includeBlank)
			: base(exclusive, includeBlank)
		{
			m_GetChoices = getChoices;
		}

		protected override string[] GetChoices()
		{
			// The handler runs on each call, including the exclusive check in ConvertFrom.
			return m_GetChoices();
		}
	}

	/// <summary>A StringSelectConverter whose choices a handler takes from an item.</summary>
	public class StringSelectConverterWithGetChoiceFromListHandler<T> : StringSelectConverter
	{
		private readonly GetStringChoicesFromListHandler<T> m_GetChoices;
		private readonly T m_Item;

		public StringSelectConverterWithGetChoiceFromListHandler(GetStringChoicesFromListHandler<T> getChoices, bool exclusive, bool includeBlank, T item)
			: base(exclusive, includeBlank)
		{
			m_GetChoices = getChoices;
			m_Item = item;
		}

		protected override string[] GetChoices()
		{
			// The same item is passed every time, so the choices follow its current state.
			return m_GetChoices(m_Item);
		}
	}

	/// <summary>
	/// Converts an enum to and from display texts. The texts and the enum names are parallel arrays.
	/// </summary>
	public class StringSelectTranslatedEnumConverter : EnumConverter
	{
		private readonly string[] m_DisplayTexts;
		private readonly string[] m_EnumNames;

		public StringSelectTranslatedEnumConverter(string[] displayTexts, string[] enumNames, Type enumType)
			: base(enumType)
		{
			m_DisplayTexts = displayTexts;
			m_EnumNames = enumNames;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(m_DisplayTexts);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				// The index found in the display texts selects the enum name at the same position,
				// so both arrays must hold the same number of entries in the same order. Text with
				// no match goes to EnumConverter.
				int index = Array.IndexOf(m_DisplayTexts, text);
				if (index >= 0)
					return Enum.Parse(EnumType, m_EnumNames[index]);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
			{
				// ToString gives the enum's name; the display text at the matching index is
				// returned. With no match, EnumConverter does the conversion.
				int index = Array.IndexOf(m_EnumNames, value.ToString());
				if (index >= 0)
					return m_DisplayTexts[index];
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>Converts a DataType to and from its name, offering the valid types as choices.</summary>
	public class DataTypeConverter : StringSelectConverterWithGetChoiceHandler
	{
		/// <summary>Offers every DataType.Types name.</summary>
		public DataTypeConverter()
			: this(delegate { return Enum.GetNames(typeof(DataType.Types)); }, true)
		{
		}

		/// <summary>
		/// The parameterless constructor passes the names of DataType.Types as choices, with
		/// exclusive set to true.
		/// </summary>
		public DataTypeConverter(GetStringChoicesHandler getChoices, bool exclusive)
			: base(getChoices, exclusive)
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// String is accepted outright so a DataType value can be shown as text in the grid.
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			// Strings are trimmed and parsed here without calling the base class, so the choice
			// check in StringSelectConverter.ConvertFrom does not run for them.
			if (text != null)
				return DataType.Parse(text.Trim());
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only a DataType value gets its own ToString text; anything else goes to the base
			// conversion.
			if (destinationType == typeof(string) && value is DataType)
				return value.ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

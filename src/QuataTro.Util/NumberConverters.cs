using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace QuataTro.Util
{
	/// <summary>Converts doubles with a format; with ConvertBlankToNan, blank text is NaN and NaN is blank.</summary>
	public class DoubleConverterEx : DoubleConverter
	{
		private readonly string m_Format;
		private bool m_ConvertBlankToNan;

		public DoubleConverterEx(string format)
		{
			m_Format = format;
		}

		public bool ConvertBlankToNan { get { return m_ConvertBlankToNan; } set { m_ConvertBlankToNan = value; } }

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null && text.Trim().Length == 0 && ConvertBlankToNan)
				return double.NaN;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is double)
			{
				double d = (double)value;
				if (double.IsNaN(d) && ConvertBlankToNan)
					return "";
				return d.ToString(string.IsNullOrEmpty(m_Format) ? "G" : m_Format, culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>Converts ints with a format; with ConvertBlankToNegative, blank text is -1 and a negative value is blank.</summary>
	public class Int32ConverterEx : Int32Converter
	{
		private readonly string m_Format;
		private bool m_ConvertBlankToNegative;

		public Int32ConverterEx(string format)
		{
			m_Format = format;
		}

		public bool ConvertBlankToNegative { get { return m_ConvertBlankToNegative; } set { m_ConvertBlankToNegative = value; } }

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null && text.Trim().Length == 0 && ConvertBlankToNegative)
				return -1;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int)
			{
				int i = (int)value;
				if (i < 0 && ConvertBlankToNegative)
					return "";
				return i.ToString(string.IsNullOrEmpty(m_Format) ? "D" : m_Format, culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>Converts unsigned ints with a format; blank text is 0 and 0 is blank.</summary>
	public class UInt32BlankConverterEx : UInt32Converter
	{
		private readonly string m_Format;

		public UInt32BlankConverterEx(string format)
		{
			m_Format = format;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null && text.Trim().Length == 0)
				return 0u;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is uint)
			{
				uint u = (uint)value;
				return u == 0 ? "" : u.ToString(string.IsNullOrEmpty(m_Format) ? "D" : m_Format, culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts a deadband: blank text is -1 (no deadband) and a negative deadband is blank. A BOOL
	/// variable's deadband is offered as 0 or 1.
	/// </summary>
	public class VariableDeadbandConverter : DoubleConverter
	{
		private readonly bool m_IsBool;
		private bool m_LongTermDeadBand;

		public VariableDeadbandConverter(bool isBool)
		{
			m_IsBool = isBool;
		}

		/// <summary>Whether the converter is for the long-term deadband.</summary>
		public bool LongTermDeadBand { get { return m_LongTermDeadBand; } set { m_LongTermDeadBand = value; } }

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return m_IsBool;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(new double[] { 0.0, 1.0 });
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null && text.Trim().Length == 0)
				return -1.0;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is double && (double)value < 0.0)
				return "";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Shows a symbol value, which is stored in the invariant culture, in the editor's culture: a
	/// number is converted both ways, any other text is kept as it is.
	/// </summary>
	public class SymbolValueCulturallyAwareConverter : StringConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			double d;
			if (text != null && double.TryParse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture, out d))
				return d.ToString("R", CultureInfo.InvariantCulture);
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			string text = value as string;
			double d;
			if (destinationType == typeof(string) && text != null
				&& double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return d.ToString("R", culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>The two colours that alarm class files may name besides the known colours.</summary>
	public class AlarmClassSpecialCimplicityColors
	{
		public static Color Rose
		{
			get { return Color.FromArgb(255, 0, 128); }
		}

		public static Color Dark
		{
			get { return Color.FromArgb(64, 64, 64); }
		}
	}

	/// <summary>A ColorConverter that also takes the names Rose and Dark.</summary>
	public class ColorConverterEx : ColorConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				if (string.Equals(text.Trim(), "Rose", StringComparison.OrdinalIgnoreCase))
					return AlarmClassSpecialCimplicityColors.Rose;
				if (string.Equals(text.Trim(), "Dark", StringComparison.OrdinalIgnoreCase))
					return AlarmClassSpecialCimplicityColors.Dark;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}

using System;
using System.ComponentModel;
using System.Globalization;

namespace QuataTro.Automation
{
	/// <summary>
	/// The IEC data type of a symbol. Types lists the types a symbol may have; UNDEFINED is the
	/// type of a symbol that has none yet, and is not one of them.
	/// </summary>
	[TypeConverter(typeof(QuataTro.Util.DataTypeConverter))]
	public struct DataType
	{
		public enum Types
		{
			BOOL,
			SINT,
			INT,
			DINT,
			LINT,
			USINT,
			UINT,
			UDINT,
			ULINT,
			REAL,
			LREAL,
			ANY,
			ANY_NUM
		}

		private const int Undefined = -1;
		private readonly int m_Type;

		private DataType(int type)
		{
			m_Type = type;
		}

		public static readonly DataType UNDEFINED = new DataType(Undefined);
		public static readonly DataType BOOL = Types.BOOL;
		public static readonly DataType SINT = Types.SINT;
		public static readonly DataType INT = Types.INT;
		public static readonly DataType DINT = Types.DINT;
		public static readonly DataType LINT = Types.LINT;
		public static readonly DataType USINT = Types.USINT;
		public static readonly DataType UINT = Types.UINT;
		public static readonly DataType UDINT = Types.UDINT;
		public static readonly DataType ULINT = Types.ULINT;
		public static readonly DataType REAL = Types.REAL;
		public static readonly DataType LREAL = Types.LREAL;
		public static readonly DataType ANY = Types.ANY;
		public static readonly DataType ANY_NUM = Types.ANY_NUM;

		public Types TypeEnum
		{
			get { return (Types)m_Type; }
		}

		public bool IsNumeric
		{
			get
			{
				return m_Type != Undefined && TypeEnum != Types.BOOL && TypeEnum != Types.ANY;
			}
		}

		/// <summary>Whether a variable of this type can be connected to one of the other type.</summary>
		public bool IsCompatible(DataType other)
		{
			if (this == other || this == ANY || other == ANY)
				return true;
			if (this == ANY_NUM)
				return other.IsNumeric;
			if (other == ANY_NUM)
				return IsNumeric;
			return false;
		}

		/// <summary>
		/// Parses a literal written in the invariant culture; throws when it is not one of this type.
		/// A blank literal is the type's default value (false or 0).
		/// </summary>
		public object ParseInvariantValue(string invariantValue)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			string s = invariantValue == null ? "" : invariantValue.Trim();
			if (s.Length == 0 && m_Type != Undefined && TypeEnum != Types.ANY)
				s = TypeEnum == Types.BOOL ? "false" : "0";
			switch (m_Type == Undefined ? Types.ANY : TypeEnum)
			{
				case Types.BOOL:
					if (s == "1") return true;
					if (s == "0") return false;
					return bool.Parse(s);
				case Types.SINT: return sbyte.Parse(s, NumberStyles.Integer, inv);
				case Types.INT: return short.Parse(s, NumberStyles.Integer, inv);
				case Types.DINT: return int.Parse(s, NumberStyles.Integer, inv);
				case Types.LINT: return long.Parse(s, NumberStyles.Integer, inv);
				case Types.USINT: return byte.Parse(s, NumberStyles.Integer, inv);
				case Types.UINT: return ushort.Parse(s, NumberStyles.Integer, inv);
				case Types.UDINT: return uint.Parse(s, NumberStyles.Integer, inv);
				case Types.ULINT: return ulong.Parse(s, NumberStyles.Integer, inv);
				case Types.REAL: return float.Parse(s, NumberStyles.Float, inv);
				case Types.LREAL:
				case Types.ANY_NUM: return double.Parse(s, NumberStyles.Float, inv);
				default: return invariantValue;
			}
		}

		/// <summary>Writes a value in the invariant culture, keeping all its precision.</summary>
		public string ValueToString(object value)
		{
			if (value is float)
				return ((float)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is double)
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static double NumericValueToDouble(object numericValue)
		{
			return Convert.ToDouble(numericValue, CultureInfo.InvariantCulture);
		}

		/// <summary>The type with this name (as ToString gives it), ignoring case.</summary>
		public static DataType Parse(string name)
		{
			if (string.Equals(name, "UNDEFINED", StringComparison.OrdinalIgnoreCase))
				return UNDEFINED;
			return (Types)Enum.Parse(typeof(Types), name, true);
		}

		public static implicit operator DataType(Types type)
		{
			return new DataType((int)type);
		}

		public static explicit operator string(DataType type)
		{
			return type.ToString();
		}

		public static bool operator ==(DataType a, DataType b)
		{
			return a.m_Type == b.m_Type;
		}

		public static bool operator !=(DataType a, DataType b)
		{
			return a.m_Type != b.m_Type;
		}

		public override bool Equals(object obj)
		{
			return obj is DataType && ((DataType)obj).m_Type == m_Type;
		}

		public override int GetHashCode()
		{
			return m_Type;
		}

		public override string ToString()
		{
			return m_Type == Undefined ? "UNDEFINED" : TypeEnum.ToString();
		}
	}
}

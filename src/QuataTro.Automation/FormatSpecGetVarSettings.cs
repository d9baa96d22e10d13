/*
 * Defines the flags that choose which display settings are asked for, and the holder of the
 * answers: units, precision, display high and low, and an enumeration list. The two-argument
 * constructor marks unset values with NaN and -1.
 */
using System;

namespace QuataTro.Automation
{
	/// <summary>The display settings that FormatSpecification.Arbritrate is asked for.</summary>
	[Flags]
	public enum FormatSpecGetVarSettingsFlags
	{
		/// <summary>
		/// Each flag is a power of two, so flags combine with bitwise OR; for example, Units |
		/// Precision is 5.
		/// </summary>
		Units = 1,
		DisplayHighLow = 2,
		Precision = 4,
		Enumerations = 8
	}

	/// <summary>The display settings of a variable, taken from it or from its format specification.</summary>
	public class FormatSpecGetVarSettingsResults
	{
		private string m_Units;
		private int m_Precision;
		private double m_DisplayHigh;
		private double m_DisplayLow;
		private IEnumerationList m_EnumList;

		/// <summary>
		/// flags and formatSpec are not stored; only the unset markers are applied.
		/// </summary>
		public FormatSpecGetVarSettingsResults(FormatSpecGetVarSettingsFlags flags, IFormatSpecification formatSpec)
		{
			DisplayHigh = double.NaN;
			DisplayLow = double.NaN;
			Precision = -1;
		}

		/// <summary>
		/// Chains to the marker constructor, then overwrites every value with the arguments given.
		/// </summary>
		public FormatSpecGetVarSettingsResults(FormatSpecGetVarSettingsFlags flags, IFormatSpecification formatSpec,
			string units, int precision, double displayHigh, double displayLow, IEnumerationList enumList)
			: this(flags, formatSpec)
		{
			Units = units;
			Precision = precision;
			DisplayHigh = displayHigh;
			DisplayLow = displayLow;
			EnumList = enumList;
		}

		public string Units { get { return m_Units; } set { m_Units = value; } }
		public int Precision { get { return m_Precision; } set { m_Precision = value; } }
		public double DisplayHigh { get { return m_DisplayHigh; } set { m_DisplayHigh = value; } }
		public double DisplayLow { get { return m_DisplayLow; } set { m_DisplayLow = value; } }
		public IEnumerationList EnumList { get { return m_EnumList; } set { m_EnumList = value; } }
	}
}

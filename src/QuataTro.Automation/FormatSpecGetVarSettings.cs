using System;

namespace QuataTro.Automation
{
	/// <summary>The display settings that FormatSpecification.Arbritrate is asked for.</summary>
	[Flags]
	public enum FormatSpecGetVarSettingsFlags
	{
		Units = 1,
		DisplayHighLow = 2,
		Precision = 4,
		Enumerations = 8
	}

	/// <summary>The display settings of a variable, taken from it or from its format specification.</summary>
	public class FormatSpecGetVarSettingsResults
	{
		public FormatSpecGetVarSettingsResults(FormatSpecGetVarSettingsFlags flags, IFormatSpecification formatSpec)
		{
			DisplayHigh = double.NaN;
			DisplayLow = double.NaN;
			Precision = -1;
		}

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

		public string Units { get; set; }
		public int Precision { get; set; }
		public double DisplayHigh { get; set; }
		public double DisplayLow { get; set; }
		public IEnumerationList EnumList { get; set; }
	}
}

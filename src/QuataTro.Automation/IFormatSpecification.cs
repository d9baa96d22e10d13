/*
 * A configurable, validatable, locatable symbol holding a measurement system, units text,
 * precision and an engineering range; Arbritrate returns the display settings that the flags
 * select for a variable and a measurement system.
 */
using System;

namespace QuataTro.Automation
{
	public interface IFormatSpecification : IConfigurableSymbol, IValidateAble, ILocatable
	{
		FormatSpecGetVarSettingsResults Arbritrate(IVariable var, FormatSpecGetVarSettingsFlags flags, string measurementSystem);
		double EngineeringMax { get; set; }
		double EngineeringMin { get; set; }
		string FormatSpecificationGroupName { get; set; }
		IFormatSpecificationSet FormatSpecificationSet { get; }
		string FormatSpecificationSetName { get; set; }
		bool HasEngineeringMax { get; }
		bool HasEngineeringMin { get; }
		bool HasPrecision { get; }
		string MeasurementSystem { get; set; }
		int Precision { get; set; }
		string UnitsDisplayString { get; set; }
	}
}

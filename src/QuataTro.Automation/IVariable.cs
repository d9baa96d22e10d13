/*
 * The settings of one variable beyond those of IConfigurableSymbol: address, live type and length,
 * connections, alarm and event flags, limit enables, deadbands, display range and format. The
 * address, resolved connections, live type and length, and the SOE fields are read-only, while the
 * Connection string can be set.
 */
using System;

namespace QuataTro.Automation
{
	public interface IVariable : IConfigurableSymbol
	{
		/// <summary>
		/// Gives the address of the element at Index as a string.
		/// </summary>
		string AddressOfElement(int Index);
		uint ActiveSeverity { get; set; }
		string Address { get; }
		int Alarm { get; }
		string AlarmClass { get; set; }
		string AlarmDefinition { get; set; }
		bool AlarmOnZero { get; set; }
		IVariable[] AllConnections { get; }
		IAttributeList Attributes { get; }
		IVariable[] ChildConnections { get; }
		IVariable ConnectedVariable { get; }
		string Connection { get; set; }
		int ConnectionIndex { get; }
		ConnectionType ConnectionType { get; }
		ConnectionType2 ConnectionType2 { get; }
		ControlConstant ControlConstant { get; set; }
		string DeviceName { get; set; }
		/// <summary>
		/// DisplayHigh and DisplayLow each come with their own HasDisplayHigh or HasDisplayLow
		/// flag, and each of these can be set separately.
		/// </summary>
		double DisplayHigh { get; set; }
		double DisplayLow { get; set; }
		string DisplayScreen { get; set; }
		string EgdPage { get; set; }
		bool EgdStatusVariable { get; }
		/// <summary>
		/// There is one settable enable flag each for H, HH, HHH, L, LL, LLL, BQ, deviation and
		/// rate failure.
		/// </summary>
		bool EnableBQ { get; set; }
		bool EnableDeviation { get; set; }
		bool EnableH { get; set; }
		bool EnableHH { get; set; }
		bool EnableHHH { get; set; }
		bool EnableL { get; set; }
		bool EnableLL { get; set; }
		bool EnableLLL { get; set; }
		bool EnableRateFailure { get; set; }
		int Event { get; }
		string FormatSpecification { get; set; }
		bool HasAttributes { get; }
		bool HasDisplayHigh { get; set; }
		bool HasDisplayLow { get; set; }
		bool HasHealth { get; set; }
		string HmiResource { get; set; }
		int Hold { get; }
		bool IsAlarm { get; set; }
		bool IsEvent { get; set; }
		bool IsHold { get; set; }
		bool IsSoe { get; }
		bool IsUndefined { get; }
		bool IsVirtualHmiPoint { get; set; }
		int LiveArrayLength { get; }
		DataType LiveDataType { get; }
		/// <summary>
		/// Each deadband, long-term and short-term, is a double with its own DeadbandDefinition.
		/// </summary>
		double LongTermDeadband { get; set; }
		DeadbandDefinition LongTermDeadbandDefinition { get; set; }
		uint NormalSeverity { get; set; }
		string PlantArea { get; set; }
		string PointModuleName { get; }
		int Precision { get; set; }
		IVariable RootVariable { get; }
		double ShortTermDeadband { get; set; }
		DeadbandDefinition ShortTermDeadbandDefinition { get; set; }
		int Soe { get; }
		string SoeDescription { get; }
		string Units { get; set; }
	}
}

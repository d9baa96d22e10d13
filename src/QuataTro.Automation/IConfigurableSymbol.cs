/*
 * A symbol with a settable data type, access, array shape, entry limits with their Has flags, and
 * enumerations; the new DataType property hides the read-only one from IBrowseDataTypeVar.
 */
using System;

namespace QuataTro.Automation
{
	public interface IConfigurableSymbol : ISymbol, IBrowseDataTypeVar
	{
		Access Access { get; set; }
		int ArrayLength { get; set; }
		string[] ArrayValues { get; set; }
		new DataType DataType { get; set; }
		double EntryHighLimit { get; set; }
		double EntryLowLimit { get; set; }
		string EnumerationValues { get; set; }
		IEnumerationList Enumerations { get; }
		bool HasEntryHighLimit { get; set; }
		bool HasEntryLowLimit { get; set; }
		bool HasEnumerations { get; }
		string InitialValue { get; }
		bool IsArray { get; }
		DataType[] ValidDataTypes { get; }
	}
}

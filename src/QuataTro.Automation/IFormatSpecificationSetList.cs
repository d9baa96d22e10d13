/*
 * Holds format specification sets added by description, looks up a specification by name, lists
 * all specification names flat, and holds two settable measurement system names.
 */
using System;

namespace QuataTro.Automation
{
	public interface IFormatSpecificationSetList
	{
		IFormatSpecificationSet Add(string formatSpecificationSetDescription);
		IFormatSpecificationSet Add(IFormatSpecificationSet specSet);
		IFormatSpecification GetFormatSpecification(string specName);
		void Remove(IFormatSpecificationSet specSet);
		string[] FlatFormatSpecificationNames { get; }
		string SdbMeasurementSystem1 { get; set; }
		string SdbMeasurementSystem2 { get; set; }
	}
}

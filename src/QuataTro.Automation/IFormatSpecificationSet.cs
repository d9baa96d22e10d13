/*
 * Contains and Remove are keyed by measurement system rather than by specification name; Add takes
 * a specification or builds one from its parts.
 */
using System;

namespace QuataTro.Automation
{
	public interface IFormatSpecificationSet
	{
		void Add(IFormatSpecification spec);
		IFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision);
		bool Contains(string measurementSystem);
		void Remove(string measurementSystem);
		string Description { get; }
	}
}

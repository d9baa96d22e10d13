/*
 * A settable name, value and Scope, with a description in a primary and an alternate CultureInfo;
 * FullName and Device are read-only.
 */
using System;
using System.Globalization;

namespace QuataTro.Automation
{
	public interface ISymbol
	{
		CultureInfo AlternateLanguage { get; set; }
		string Description { get; set; }
		string DescriptionAlt { get; set; }
		INamedComponent Device { get; }
		string FullName { get; }
		string Name { get; set; }
		CultureInfo PrimaryLanguage { get; set; }
		Scope Scope { get; set; }
		string Value { get; set; }
	}
}

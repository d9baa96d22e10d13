/*
 * A symbol list that adds by name and hides the base indexer with an IEnumeration one.
 */
using System;

namespace QuataTro.Automation
{
	public interface IEnumerationList : ISymbolList
	{
		IEnumeration Add(string name);
		new IEnumeration this[string name] { get; }
	}
}

/*
 * Both a symbol and an ICollection of symbols looked up by name; GlobalList returns another such
 * list.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	public interface ISymbolList : ISymbol, ICollection
	{
		void Clear();
		bool Contains(string name);
		string[] GetNames();
		void Remove(string name);
		ISymbolList GlobalList { get; }
		ISymbol this[string name] { get; }
	}
}

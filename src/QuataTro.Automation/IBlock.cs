/*
 * A block exposes its pin variables and its symbol list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IBlock
	{
		IList<IVariable> Pins { get; }
		ISymbolList SymbolList { get; }
	}
}

/*
 * A symbol list that adds no members of its own.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAttributeList : ISymbolList
	{
	}
}

/*
 * An enumeration is a symbol and adds no members.
 */
using System;

namespace QuataTro.Automation
{
	public interface IEnumeration : ISymbol
	{
	}
}

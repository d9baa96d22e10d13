/*
 * Declares no members; ISymbol.Device returns this type.
 */
using System;

namespace QuataTro.Automation
{
	public interface INamedComponent
	{
	}
}

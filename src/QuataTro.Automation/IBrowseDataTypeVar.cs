/*
 * Exposes a read-only DataType; IConfigurableSymbol re-declares it as settable.
 */
using System;

namespace QuataTro.Automation
{
	public interface IBrowseDataTypeVar
	{
		DataType DataType { get; }
	}
}

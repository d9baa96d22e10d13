/*
 * An attribute is a configurable symbol and adds no members.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAttribute : IConfigurableSymbol
	{
	}
}

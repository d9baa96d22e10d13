/*
 * Declares a single read-only property, TheSystem, which returns an ISystem.
 */
using System;
using QuataTro.Automation;

namespace QuataTro.InternalInterfaces
{
	public interface IControllerRootSymbolListInternal
	{
		ISystem TheSystem { get; }
	}
}

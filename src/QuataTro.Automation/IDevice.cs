/*
 * A named, protected component exposing its location, system and EgdConfig.
 */
using System;

namespace QuataTro.Automation
{
	public interface IDevice : INamedComponent, IProtected
	{
		IEgdConfig EgdConfig { get; }
		Locator Location { get; }
		ISystem TheSystem { get; }
	}
}

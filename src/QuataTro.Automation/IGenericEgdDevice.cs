/*
 * Exposes one read-only flag, HasSystem, and nothing else.
 */
using System;

namespace QuataTro.Automation
{
	public interface IGenericEgdDevice
	{
		bool HasSystem { get; }
	}
}

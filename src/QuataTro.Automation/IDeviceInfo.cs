/*
 * Exposes a device's name and its ComponentType, both read-only.
 */
using System;

namespace QuataTro.Automation
{
	public interface IDeviceInfo
	{
		ComponentType DeviceType { get; }
		string Name { get; }
	}
}

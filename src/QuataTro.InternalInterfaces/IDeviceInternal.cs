/*
 * Declares one read-only flag telling whether analog alarms are supported.
 */
using System;
using QuataTro.Automation;

namespace QuataTro.InternalInterfaces
{
	public interface IDeviceInternal
	{
		bool SupportsAnalogAlarms { get; }
	}
}

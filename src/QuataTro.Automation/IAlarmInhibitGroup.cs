/*
 * An alarm inhibit group exposes only its read-only name.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAlarmInhibitGroup
	{
		string Name { get; }
	}
}

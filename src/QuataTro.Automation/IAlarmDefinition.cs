/*
 * Exposes only a read-only name for an alarm definition.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAlarmDefinition
	{
		string AlarmDefinitionName { get; }
	}
}

/*
 * An item exposes two read-only state strings and implements IXmlSerialize.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAlarmStateDefinitionItem : IXmlSerialize
	{
		string AlarmState { get; }
		string SecondAlarmState { get; }
	}
}

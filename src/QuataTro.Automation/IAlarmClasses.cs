/*
 * Adds alarm classes by object or name, removes them either way, and lists their names.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAlarmClasses
	{
		IAlarmClass Add(IAlarmClass alarmClass);
		IAlarmClass Add(string name);
		bool Contains(string name);
		void Remove(string name);
		void Remove(IAlarmClass alarmClass);
		string[] AlarmClassNames { get; }
	}
}

/*
 * Adds and removes alarm definitions by name and lists their names.
 */
using System;

namespace QuataTro.Automation
{
	public interface IAlarmDefinitionsList
	{
		IAlarmDefinition Add(string name);
		void Remove(string name);
		string[] AlarmDefinitionNames { get; }
	}
}

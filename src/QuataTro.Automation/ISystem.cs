/*
 * Read-only access to a system's name, working directory, devices, and its alarm, format, HMI,
 * plant-area and sound lists, plus IProtected access checks; PropertyModifiableInfo.UpdateDiffs
 * takes one to end a change.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	public interface ISystem : IProtected, ILocatable
	{
		IAlarmClasses AlarmClasses { get; }
		IAlarmDefinitionsList AlarmDefinitions { get; }
		IAlarmStateDefinitionsList AlarmStateDefinitions { get; }
		IEnumerable Devices { get; }
		IFormatSpecificationSetList FormatSpecificationSets { get; }
		IHmiResources HmiResources { get; }
		string Name { get; }
		IPlantAreas PlantAreas { get; }
		object Protection { get; }
		bool SdbEnable { get; }
		ISoundListContainer SoundListContainer { get; }
		string WorkingDirectory { get; }
	}
}

/*
 * A named container holding alarm inhibit groups in a dictionary keyed by string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IAlarmInhibitGroupContainer
	{
		IDictionary<string, IAlarmInhibitGroup> AlarmInhibitGroupDictionary { get; }
		string Name { get; }
	}
}

/*
 * A named state definition whose items are keyed by AlarmParameter; it also implements
 * IXmlSerialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IAlarmStateDefinition : IXmlSerialize
	{
		IDictionary<AlarmParameter, IAlarmStateDefinitionItem> AlarmParameterDictionary { get; }
		string AlarmStateDefinitionName { get; }
	}
}

/*
 * A collection of state definitions implementing IXmlSerialize, with add, remove and a lookup
 * indexer, all by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IAlarmStateDefinitionsList : IXmlSerialize, ICollection<IAlarmStateDefinition>
	{
		IAlarmStateDefinition Add(string name);
		void Remove(string name);
		IAlarmStateDefinition this[string name] { get; }
	}
}

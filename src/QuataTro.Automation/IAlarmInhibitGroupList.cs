/*
 * A collection of inhibit group containers that implements IXmlSerialize, with add and remove by
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IAlarmInhibitGroupList : IXmlSerialize, ICollection<IAlarmInhibitGroupContainer>
	{
		IAlarmInhibitGroupContainer Add(string name);
		void Remove(string name);
	}
}

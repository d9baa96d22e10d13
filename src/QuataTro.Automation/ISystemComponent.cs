/*
 * Declares a load of every demand-load object, taking a ref bool flag.
 */
using System;

namespace QuataTro.Automation
{
	public interface ISystemComponent
	{
		void LoadAllDemandLoadObjects(ref bool loaded);
	}
}

/*
 * A modifiable variable with a read-only global name and prefix kind.
 */
using System;

namespace QuataTro.Automation
{
	public interface IControllerVariable : IVariable, IModifiable
	{
		string GlobalName { get; }
		GlobalNamePrefixType GlobalNamePrefix { get; }
	}
}

/*
 * Exposes a single read-only string property, FullName.
 */
using System;

namespace QuataTro.Automation
{
	public interface IBrowseFullNamedVar
	{
		string FullName { get; }
	}
}

/*
 * Exposes a read-only name and two read-only description strings.
 */
using System;

namespace QuataTro.Automation
{
	public interface IBrowseNamedVar
	{
		string Description { get; }
		string DescriptionAlt { get; }
		string Name { get; }
	}
}

/*
 * Exposes only the array of produced page names, read-only.
 */
using System;

namespace QuataTro.Automation
{
	public interface IEgdConfig
	{
		string[] ProducedPageNames { get; }
	}
}

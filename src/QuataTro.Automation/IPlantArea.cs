/*
 * A named tree node: Parent above, child Areas below, and a settable RootContainer.
 */
using System;

namespace QuataTro.Automation
{
	public interface IPlantArea
	{
		IPlantAreaCollection Areas { get; }
		string Name { get; }
		IPlantArea Parent { get; }
		IPlantAreas RootContainer { get; set; }
	}
}

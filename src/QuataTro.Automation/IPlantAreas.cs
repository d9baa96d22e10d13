/*
 * Lists the areas as a string array and tests a branch by name.
 */
using System;

namespace QuataTro.Automation
{
	public interface IPlantAreas
	{
		string[] AreaArray();
		bool Contains(string plantareabranch);
	}
}

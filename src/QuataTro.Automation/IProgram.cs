/*
 * Declares one member, which removes a variable by its name.
 */
using System;

namespace QuataTro.Automation
{
	public interface IProgram
	{
		void RemoveVariable(string name);
	}
}

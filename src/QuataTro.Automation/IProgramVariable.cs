/*
 * Gives a variable's IProgram, the type whose RemoveVariable takes a name.
 */
using System;

namespace QuataTro.Automation
{
	public interface IProgramVariable
	{
		IProgram Program { get; }
	}
}

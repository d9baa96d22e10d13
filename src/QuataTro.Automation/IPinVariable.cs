/*
 * Declares one read-only member, Block, which returns an IBlock.
 */
using System;

namespace QuataTro.Automation
{
	public interface IPinVariable
	{
		IBlock Block { get; }
	}
}

/*
 * Declares only a read-only Name for an undoable object.
 */
using System;

namespace QuataTro.Automation
{
	public interface IUndoAble
	{
		string Name { get; }
	}
}

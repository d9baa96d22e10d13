/*
 * An IUndoRecord that holds further undo records in an IList.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	public interface IUndoRecordMultiple : IUndoRecord
	{
		IList UndoRecords { get; }
	}
}

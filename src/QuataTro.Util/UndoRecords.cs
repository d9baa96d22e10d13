using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>The property changes made on one object, each with its old and new value.</summary>
	public class UndoRecord_PropertyChange : IUndoRecord
	{
		/// <summary>One changed property.</summary>
		public class ChangedValue
		{
			private string m_PropertyName;
			private object m_OldValue;
			private object m_NewValue;
			private ChangeEffectLevel m_ChangeLevel;

			public string PropertyName { get { return m_PropertyName; } set { m_PropertyName = value; } }
			public object OldValue { get { return m_OldValue; } set { m_OldValue = value; } }
			public object NewValue { get { return m_NewValue; } set { m_NewValue = value; } }
			public ChangeEffectLevel ChangeLevel { get { return m_ChangeLevel; } set { m_ChangeLevel = value; } }
		}

		private readonly object m_Target;
		private readonly List<ChangedValue> m_Changes = new List<ChangedValue>();

		public UndoRecord_PropertyChange(object target, string name)
		{
			m_Target = target;
		}

		public void AddChangedValue(string propertyName, object oldValue, object newValue, ChangeEffectLevel changeLevel)
		{
			ChangedValue change = new ChangedValue();
			change.PropertyName = propertyName;
			change.OldValue = oldValue;
			change.NewValue = newValue;
			change.ChangeLevel = changeLevel;
			m_Changes.Add(change);
		}

		/// <summary>The object that was changed.</summary>
		public object Target
		{
			get { return m_Target; }
		}

		/// <summary>The changes in the order they were made.</summary>
		public IList<ChangedValue> ChangedValues
		{
			get { return m_Changes.AsReadOnly(); }
		}
	}

	/// <summary>Several undo records taken as one.</summary>
	public class UndoRecord_Multiple : IUndoRecordMultiple
	{
		private readonly IList m_UndoRecords = new ArrayList();

		public UndoRecord_Multiple(string name)
		{
		}

		public IList UndoRecords
		{
			get { return m_UndoRecords; }
		}
	}
}

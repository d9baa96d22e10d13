using System;
using System.Collections;

namespace QuataTro.Automation
{
	/// <summary>
	/// A rename that an import needs because an imported global collides with an existing one. The
	/// events are kept in the import's context hints until the import has finished.
	/// </summary>
	public class XmlImportObjectRenameEvent
	{
		private const string ContextKey = "XmlImportObjectRenameEvents";

		private readonly string m_OldName;
		private readonly object m_Target;
		private string m_NewName;
		private bool m_KeepExistingReferences;

		private XmlImportObjectRenameEvent(string oldName, string newName, object target)
		{
			m_OldName = oldName;
			NewName = newName;
			m_Target = target;
		}

		public static void AddToList(IDictionary context, string oldName, string newName, object target)
		{
			ArrayList events = GetEvents(context);
			if (events == null)
			{
				events = new ArrayList();
				context[ContextKey] = events;
			}
			events.Add(new XmlImportObjectRenameEvent(oldName, newName, target));
		}

		/// <summary>The events recorded in the context, or null when there are none.</summary>
		public static ArrayList GetEvents(IDictionary context)
		{
			return context == null ? null : context[ContextKey] as ArrayList;
		}

		public string OldName { get { return m_OldName; } }

		public string NewName { get { return m_NewName; } set { m_NewName = value; } }

		/// <summary>The imported object that is renamed.</summary>
		public object Target { get { return m_Target; } }

		/// <summary>
		/// Set by the prompt when the existing object keeps the name and its references: the imported
		/// object is then deleted instead of renamed.
		/// </summary>
		public bool KeepExistingReferences { get { return m_KeepExistingReferences; } set { m_KeepExistingReferences = value; } }
	}
}

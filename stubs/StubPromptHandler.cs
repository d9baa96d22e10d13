// Stand-in for the host configuration tool: the prompt (ISymbolListPromptHandler) in which the
// tool asks its user about renames during an import. It is not the tool; its user sets the answer.
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols.Stubs
{
	/// <summary>Answers a rename prompt as its user has set it.</summary>
	public class StubPromptHandler : ISymbolListPromptHandler
	{
		private bool m_Answer;
		private readonly Dictionary<string, string> m_NewNames;
		private readonly List<string> m_KeepExisting;
		private ArrayList m_Events;

		public StubPromptHandler(bool answer)
		{
			Answer = answer;
			m_NewNames = new Dictionary<string, string>();
			m_KeepExisting = new List<string>();
		}

		/// <summary>Whether the user accepts the renames.</summary>
		public bool Answer { get { return m_Answer; } set { m_Answer = value; } }

		/// <summary>Names the user types for an old name instead of the offered one.</summary>
		public Dictionary<string, string> NewNames { get { return m_NewNames; } }

		/// <summary>Old names whose existing references the user keeps.</summary>
		public List<string> KeepExisting { get { return m_KeepExisting; } }

		/// <summary>The events of the last prompt.</summary>
		public ArrayList Events { get { return m_Events; } }

		public bool PromptForRename(ArrayList renameEvents)
		{
			m_Events = renameEvents;
			foreach (XmlImportObjectRenameEvent e in renameEvents)
			{
				string newName;
				if (NewNames.TryGetValue(e.OldName, out newName))
					e.NewName = newName;
				e.KeepExistingReferences = KeepExisting.Contains(e.OldName);
			}
			return Answer;
		}
	}
}

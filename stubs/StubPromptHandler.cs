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
		public StubPromptHandler(bool answer)
		{
			Answer = answer;
			NewNames = new Dictionary<string, string>();
			KeepExisting = new List<string>();
		}

		/// <summary>Whether the user accepts the renames.</summary>
		public bool Answer { get; set; }

		/// <summary>Names the user types for an old name instead of the offered one.</summary>
		public Dictionary<string, string> NewNames { get; private set; }

		/// <summary>Old names whose existing references the user keeps.</summary>
		public List<string> KeepExisting { get; private set; }

		/// <summary>The events of the last prompt.</summary>
		public ArrayList Events { get; private set; }

		public bool PromptForRename(ArrayList renameEvents)
		{
			Events = renameEvents;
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

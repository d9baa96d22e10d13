/*
 * Finds an object by Locator and index, searches and replaces text, and exposes its own Locator;
 * Replace hands back an undo record and a change effect level through out parameters.
 */
using System;

namespace QuataTro.Automation
{
	public interface ILocatable
	{
		ILocatable Find(Locator loc, int index);
		bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect);
		bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results);
		Locator Location { get; }
	}
}

/*
 * Given an ArrayList of rename events, answers with a bool.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	public interface ISymbolListPromptHandler
	{
		bool PromptForRename(ArrayList renameEvents);
	}
}

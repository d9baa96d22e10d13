/*
 * Exposes a settable prompt handler of type ISymbolListPromptHandler.
 */
using System;

namespace QuataTro.Automation
{
	public interface IGlobalSymbolList
	{
		ISymbolListPromptHandler PromptHandler { get; set; }
	}
}

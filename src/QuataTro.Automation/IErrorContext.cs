/*
 * Receives reported errors with their location and type, and exposes an error count.
 */
using System;

namespace QuataTro.Automation
{
	public interface IErrorContext
	{
		void ReportError(Locator location, ErrorType errorType, string message);
		int Errors { get; }
	}
}

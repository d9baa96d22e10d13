using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	/// <summary>Collects the errors that a validation reports, each with its location and type.</summary>
	public class ErrorContext : IErrorContext
	{
		/// <summary>One reported error.</summary>
		public class ErrorEntry
		{
			private Locator m_Location;
			private ErrorType m_ErrorType;
			private string m_Message;

			public Locator Location { get { return m_Location; } set { m_Location = value; } }
			public ErrorType ErrorType { get { return m_ErrorType; } set { m_ErrorType = value; } }
			public string Message { get { return m_Message; } set { m_Message = value; } }
		}

		private readonly List<ErrorEntry> m_Entries = new List<ErrorEntry>();

		public void ReportError(Locator location, ErrorType errorType, string message)
		{
			ErrorEntry entry = new ErrorEntry();
			entry.Location = location;
			entry.ErrorType = errorType;
			entry.Message = message;
			m_Entries.Add(entry);
		}

		public int Errors
		{
			get { return m_Entries.Count; }
		}

		/// <summary>The errors in the order they were reported.</summary>
		public IList<ErrorEntry> Entries
		{
			get { return m_Entries.AsReadOnly(); }
		}
	}
}

using System;
using System.Globalization;

namespace QuataTro.Automation
{
	/// <summary>
	/// An error for the user, built from a resource format string and its arguments.
	/// ExceptionBaseText keeps the unformatted format string, so a caller can tell which error it is.
	/// </summary>
	public class GEException : Exception
	{
		private readonly string m_BaseText;

		public GEException(string format, params object[] args)
			: this(format, (Exception)null, args)
		{
		}

		public GEException(string format, Exception innerException, params object[] args)
			: base(Format(format, args), innerException)
		{
			m_BaseText = format;
		}

		public string ExceptionBaseText
		{
			get { return m_BaseText; }
		}

		public static void CheckForNullArgument(object argument, string argumentName)
		{
			if (argument == null)
				throw new ArgumentNullException(argumentName);
		}

		private static string Format(string format, object[] args)
		{
			if (format == null || args == null || args.Length == 0)
				return format;
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}

	/// <summary>An internal or programming error.</summary>
	public class GEFatalException : Exception
	{
		public GEFatalException(string message) : base(message)
		{
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;

namespace QuataTro.Util
{
	/// <summary>Writes CSV fields.</summary>
	public class CsvFileWriter
	{
		/// <summary>
		/// Quotes a field when it holds the separator, a quote, a line break or outer spaces, doubling
		/// its quotes, so that CsvFileReader.CsvSplit gives it back.
		/// </summary>
		public static string CsvFormat(string value, string separator)
		{
			if (value == null)
				return "";
			bool quote = value.Contains(separator) || value.IndexOfAny(new char[] { '"', '\r', '\n' }) >= 0
				|| value.Trim() != value;
			return quote ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
		}
	}

	/// <summary>Reads CSV fields.</summary>
	public class CsvFileReader
	{
		/// <summary>Splits a line into its fields, honouring quotes; null for a null line.</summary>
		public static string[] CsvSplit(string line, string separator)
		{
			if (line == null)
				return null;
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool inQuotes = false;
			int i = 0;
			while (i < line.Length)
			{
				char c = line[i];
				if (inQuotes)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
					{
						field.Append('"');
						i += 2;
						continue;
					}
					if (c == '"')
						inQuotes = false;
					else
						field.Append(c);
					i++;
				}
				else if (c == '"')
				{
					inQuotes = true;
					i++;
				}
				else if (string.CompareOrdinal(line, i, separator, 0, separator.Length) == 0)
				{
					fields.Add(field.ToString());
					field.Length = 0;
					i += separator.Length;
				}
				else
				{
					field.Append(c);
					i++;
				}
			}
			fields.Add(field.ToString());
			return fields.ToArray();
		}
	}
}

using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace QuataTro.Automation
{
	/// <summary>How a search text is matched against a field; matching ignores case.</summary>
	public enum HowToSearch
	{
		/// <summary>The text occurs anywhere in the field.</summary>
		Contains,
		/// <summary>The text occurs in the field as a whole word.</summary>
		WholeWord
	}

	/// <summary>What a search or replace takes in.</summary>
	[Flags]
	public enum SearchOptions
	{
		None = 0,
		/// <summary>Descriptions are searched too.</summary>
		DESCRIPTION = 1,
		/// <summary>Read-only names, descriptions and values of interface variables are skipped.</summary>
		INTERFACE_VARIABLE_PROPS = 2,
		/// <summary>Only editable fields count as a match.</summary>
		ModifiableOnly = 4,
		/// <summary>Read-only values are replaced as well.</summary>
		ReplaceReadOnly = 8
	}

	/// <summary>The objects found by a search, plus the string matching the searches use.</summary>
	public class SearchResults : ArrayList
	{
		public void Add(ILocatable found)
		{
			base.Add(found);
		}

		public static bool SearchString(string searchText, string text, HowToSearch howTo, SearchOptions options)
		{
			if (text == null || string.IsNullOrEmpty(searchText))
				return false;
			return Pattern(searchText, howTo).IsMatch(text);
		}

		/// <summary>
		/// Whether the field matches. With ModifiableOnly set, a field that is not editable
		/// (isModifiable false) never matches.
		/// </summary>
		public static bool SearchString(string searchText, string text, HowToSearch howTo, SearchOptions options, bool isModifiable)
		{
			if ((options & SearchOptions.ModifiableOnly) == SearchOptions.ModifiableOnly && !isModifiable)
				return false;
			return SearchString(searchText, text, howTo, options);
		}

		/// <summary>Replaces every match in the field; returns whether anything was replaced.</summary>
		public static bool ReplaceString(string text, out string newText, string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options)
		{
			newText = text;
			if (text == null || string.IsNullOrEmpty(toBeReplaced))
				return false;
			Regex pattern = Pattern(toBeReplaced, howTo);
			if (!pattern.IsMatch(text))
				return false;
			newText = pattern.Replace(text, (toReplaceWith ?? "").Replace("$", "$$"));
			return true;
		}

		private static Regex Pattern(string searchText, HowToSearch howTo)
		{
			string pattern = Regex.Escape(searchText);
			if (howTo == HowToSearch.WholeWord)
				pattern = @"(?<!\w)" + pattern + @"(?!\w)";
			return new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}
	}

	/// <summary>String matching for searches that can be told to stop.</summary>
	public class SearchResultsEx
	{
		/// <summary>
		/// Whether the field matches, as SearchResults.SearchString. stopSearch tells the caller to
		/// search no further at its level; no option asks for that, so it is always false.
		/// </summary>
		public static bool SearchString(string searchText, string text, HowToSearch howTo, SearchOptions options, bool isModifiable, out bool stopSearch)
		{
			stopSearch = false;
			return SearchResults.SearchString(searchText, text, howTo, options, isModifiable);
		}
	}
}

/*
 * A process-wide GlobalValueStore, reached through Global.Values, that holds objects by string
 * key.
 */
using System;
using System.Collections.Generic;

namespace QuataTro.Util
{
	/// <summary>Values shared by the whole process.</summary>
	public class Global
	{
		private static readonly GlobalValueStore s_Values = new GlobalValueStore();

		public static GlobalValueStore Values
		{
			get { return s_Values; }
		}
	}

	/// <summary>A store of named values.</summary>
	public class GlobalValueStore
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		/// <summary>
		/// Adds a value or replaces the one already stored under the key; a null key throws, as
		/// Dictionary does.
		/// </summary>
		public void SetValue(string key, object value)
		{
			m_Values[key] = value;
		}

		/// <summary>
		/// Removing a key that is absent does nothing.
		/// </summary>
		public void Remove(string key)
		{
			m_Values.Remove(key);
		}

		public bool Contains(string key)
		{
			return m_Values.ContainsKey(key);
		}
	}
}

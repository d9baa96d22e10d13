using System;
using System.Collections.Generic;

namespace QuataTro.Automation
{
	/// <summary>
	/// The path of an object as a list of "Type:Name" IDs, from the system down. Add appends in
	/// place and returns the same locator; two locators with the same IDs are equal.
	/// </summary>
	public class Locator
	{
		private readonly List<string> m_IDs = new List<string>();

		public Locator Add(string locatorId)
		{
			m_IDs.Add(locatorId);
			return this;
		}

		/// <summary>The ID at a depth, or null below the end of the path.</summary>
		public string this[int index]
		{
			get { return index >= 0 && index < m_IDs.Count ? m_IDs[index] : null; }
		}

		/// <summary>The instance part of the ID at a depth: the text after "Type:".</summary>
		public string IDInstanceName(int index)
		{
			string id = this[index];
			if (id == null)
				return null;
			int colon = id.IndexOf(':');
			return colon < 0 ? id : id.Substring(colon + 1);
		}

		/// <summary>The whole path.</summary>
		public Locator Location
		{
			get { return this; }
		}

		public override bool Equals(object obj)
		{
			Locator other = obj as Locator;
			if (other == null || other.m_IDs.Count != m_IDs.Count)
				return false;
			for (int i = 0; i < m_IDs.Count; i++)
			{
				if (m_IDs[i] != other.m_IDs[i])
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override string ToString()
		{
			return string.Join("/", m_IDs.ToArray());
		}

		public static bool operator ==(Locator a, Locator b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (ReferenceEquals(a, null))
				return false;
			return a.Equals(b);
		}

		public static bool operator !=(Locator a, Locator b)
		{
			return !(a == b);
		}
	}
}

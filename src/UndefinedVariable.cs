using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// UndefinedVariable is a variable whose type and name are defined.  However, the variable is not
	/// contained in a library because it is out-of-date.
	/// </summary>
	public class UndefinedVariable : Variable
	{
		/// <summary>
		/// The list this variable added itself to on construction; Remove takes it back out by
		/// name.
		/// </summary>
		protected FlatSymbolList m_List;

		/// <summary>Create a new UndefinedVariable with the given name and add it to the given list.</summary>
		public UndefinedVariable(string name, FlatSymbolList list) : base(name)
		{
			m_List = list;
			m_List.Add(this);
		}

		public override bool IsUndefined
		{
			get { return true; }
		}

		/// <summary>
		/// This variable has left the library, so it is no longer undefined.  Remove it from
		/// the undefined symbol list.
		/// </summary>
		public void Remove()
		{
			// Removes by iName, so the key used when the list stored this variable must match
			// iName for the removal to find it.
			m_List.Remove(iName);
		}

	#region Variable Overrides

		/// <summary>UndefinedVariables are not defined within a variable library, so they may use curly braces.</summary>
		protected override bool CurlyBracesAllowedInLibrary { get { return true; } }

		/// <summary>UndefinedVariables may use dot as a valid character.</summary>
		protected override string ValidNameCharacters { get { return base.ValidNameCharacters + "."; } }

	#endregion

	}

}

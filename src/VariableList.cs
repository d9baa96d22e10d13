/*
 * Keeps a symbol list that accepts only Variable objects, with typed lookup, copy and subset
 * helpers over the inherited case-insensitive dictionary. Export writes each variable as a
 * "Variable" element, and import turns each such element back into a variable added here.
 */
using System;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// List of `IVariable`s
	/// </summary>
    public class VariableList : SymbolList, IVariableList
    {
		/// <summary>
		/// Reads this list's dictionary directly, so a dotted name is not followed into child lists
		/// as the inherited indexer does, and a missing name gives null.
		/// </summary>
		public virtual new IVariable this[string name]
		{
			get { return (IVariable)m_List[name]; }
		}

		public override void Add(ISymbol sym)
		{
			if (!(sym is Variable))
				throw new GEFatalException("Must only add ISymbols that are derived from Variable");
			base.Add(sym);
		}
				
		public virtual void CopyTo(IVariable[] array, int index)
		{
			m_List.Values.CopyTo(array, index);
		}
		
		public virtual void CopyTo(IVariable[] array)
		{
			m_List.Values.CopyTo(array, 0);
		}
		
		public virtual IVariable[] GetSubset(string[] names)
		{
			IVariable[] subset = new IVariable[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// A name that is not found leaves null in that slot.
				subset[i] = this[names[i]];
			}
			return subset;
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			IVariable[] variables = new IVariable[Count];
			CopyTo(variables);
			Array.Sort(variables);	// Sorts by name
			foreach (IVariable var in variables)
			{
				Variable variable = (Variable)var;
				writer.Export(variable, "Variable");
			}
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (reader.Name == "Variable")
			{
				Variable variable = new Variable(this);
				reader.Import(variable);
				// Add comes after the import so the variable is stored under its imported name; a
				// duplicate name throws here.
				Add(variable);
				return true;
			}
			return false;
		}

		public override SymbolList RootList
		{
			get {
				// Climbs owner lists recursively until one has no owner.
				if (OwnerList == null)
					return this;
				else
					return OwnerList.RootList;
				}
		}
    }
}

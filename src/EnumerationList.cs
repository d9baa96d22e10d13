/*
 * Holds Enumeration symbols keyed by name and keeps itself registered in an owner list only while
 * it has entries. The first entry added puts the list into its owner, and emptying the list takes
 * it out again. Adds go through the base list, which calls back into the OnAdd and OnEmpty
 * overrides. XML export writes one sorted Enumeration element per entry, and import adds each
 * element read.
 */
using System;
using QuataTro.Config.Symbols;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	public class EnumerationList : SymbolList, IEnumerationList
	{
		#region XML element definitions
		public const string XmlElementName = "Enumerations";
		#endregion

		public EnumerationList(string name, SymbolList list) : base(name)
		{
			OwnerList = list;
		}

		public EnumerationList()
		{
		}


		public virtual IEnumeration this[string name]
		{
			get
			{
				return (IEnumeration)m_List[name];
			}
		}

		public override void Add(ISymbol sym)
		{
			if (!(sym is Enumeration))
			{
				throw new GEFatalException("Must only add ISymbols that are derived from Enumeration");
			}
			base.Add(sym); // base will callback our overrides to OnEmpty() and OnAdd()
		}


		public virtual IEnumeration Add(string name)
		{
			IEnumeration iEnumeration = new Enumeration(name);
			this.Add(iEnumeration); // calls base, which calls callbacks to Empty and Add
			return iEnumeration;
		}


		/// <summary>
		/// The entry is added before its value is set, so a value rejected by the Enumeration
		/// setter removes the entry again and rethrows, leaving no half-set entry.
		/// </summary>
		public virtual IEnumeration Add(string name, string value)
		{
			Enumeration iEnumeration = (Enumeration)Add(name);
			try
			{
				iEnumeration.iValue = value;
			}
			catch
			{
				Remove(iEnumeration);
				throw;
			}
			return iEnumeration;
		}

		protected override void OnEmpty()
		{
			base.OnEmpty();
			if (OwnerList != null)
			{
				// The owner's removal clears the link, so it is put back for OnAdd to re-join.
				SymbolList owner = OwnerList;
				OwnerList.Remove(iName);
				OwnerList = owner;
			}
		}

		protected override void OnAdd(Symbol sym)
		{
			base.OnAdd(sym);
			// Only the first entry re-registers the list, and only if the owner has nothing under
			// this name yet, using the owner link that OnEmpty kept.
			if (Count == 1 && OwnerList != null && OwnerList[iName] == null)
			{
				OwnerList.Add(this);
			}
		}

		public virtual void CopyTo(IEnumeration[] array, int index)
		{
			m_List.Values.CopyTo(array, index);
		}
		
		public virtual void CopyTo(IEnumeration[] array)
		{
			m_List.Values.CopyTo(array, 0);
		}

		/// <summary>
		/// Output slots follow the order of names one for one.
		/// </summary>
		public virtual IEnumeration[] GetSubset(string[] names)
		{
			IEnumeration[] output = new IEnumeration[names.Length];
			for(int i = 0; i < names.Length; i++)
			{
				output[i] = this[names[i]];
			}
			return output;
		}

		#region XmlSerialize

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			IEnumeration[] elements = new IEnumeration[Count];
			this.CopyTo(elements);

			// Sorting needs the entries to be comparable and gives the same file order whatever
			// order they were added in.
			Array.Sort(elements);
			
			foreach (IEnumeration element  in elements)
			{
				Enumeration sym = (Enumeration)element;
				writer.Export(sym, "Enumeration");
			}
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (reader.Name == "Enumeration")
			{
				Enumeration enumeration = new Enumeration();
				reader.Import(enumeration);
				this.Add(enumeration);
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Walks owner links upward; a list with no owner is its own root.
		/// </summary>
		public override SymbolList RootList
		{
			get
			{
				if (OwnerList == null)
				{
					return this;
				}
				return OwnerList.RootList;
			}
		}
	}
}

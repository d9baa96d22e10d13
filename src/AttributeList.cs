using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// AttributeList
	/// </summary>
	/// <remarks><para>
	/// The following <b>AttributeList</b> members are <b>non-standard</b>:
	///   - this[name]
	///   - Add(string name)
	///   - OnEmpty()
	///   - OnAdd()
	///   - CopyTo()
	///   - GetSubset()
	///   - ImportXmlElement()
	///   - ExportXmlElements()
	///   - <c>constructor with parameters for containment in owner list of initial value symbol list (AttributeList(string name, SymbolList list))</c>
	///
	/// All other members are standard.
	///
	/// An important characteristic of the AttributeList is that when the <see cref="OnAdd"/> event handler
	/// is called for the first time, the containing (parent) symbol list is contacted and
	/// invoked to add this symbol (itself) to the list.  When the last attribute is removed / deleted
	/// using <see cref="ConfigurableSymbol.DeleteStep"/>, the OnEmpty event handler is automatically
	/// invoked at which point the containing symbol list is contacted and
	/// invoked to remove this symbol (itself) from the list.
	/// 
	/// </para>
	/// </remarks>
	public class AttributeList : SymbolList, IAttributeList
	{
		#region AttributeList -- Xml

		/// <summary>
		/// Name of the XML element: <c>Attributes</c>; note: the XML name is "Attributes" and not "AttributeList"
		/// </summary>
		public new const string XmlElementName = "Attributes";

		#endregion

		#region AttributeList -- constructors

		/// <summary>
		/// default constructor
		/// </summary>
		public AttributeList() 
		{
		}
		
		/// <summary>
		/// Make a new SymbolList with a name and parent which is a symbol list in some other place.
		/// </summary>
		/// <param name="name">name for the new symbol list (e.g. "Inputs" or "ExeSet.Inputs")</param>
		/// <param name="list">the list that contains the owner of this list, which is passed for OwnerList property</param>
		/// <seealso cref="List.Add(ISymbol)"/>
		public AttributeList(string name, SymbolList list) : base(name)
		{
			// Only the owner link is set, so the list does not join the owner until OnAdd sees its
			// first item.
			OwnerList = list;
		}
		#endregion

		#region AttributeList -- properties -- 

		/// <summary>
		/// Array-accessed *LIST* indexer, indexed by string name; override base indexer because of more specific return type
		/// </summary>
		/// <value>returns a symbol (IAttribute) for name, or null if not found (case insensitively)</value>
		public virtual new IAttribute this[string name] 
		{ 
			get { return (IAttribute)m_List[name]; }
		}
		#endregion

		#region AttributeList -- methods -- Add -- specific to AttributeList
		/// <summary>
		/// Add a symbol to the list, given a symbol as the sole parameter.
		/// </summary>
		/// <param name="sym">Instance of any symbol (e.g. a symbol subclass or any class that inherits from IAttribute)</param>
		/// <seealso cref="List.Add(ISymbol)"/>
		public override void Add(ISymbol sym)
		{
			// The type check is on the concrete class, so another IAttribute implementation is
			// refused even though the indexer casts only to IAttribute.
			if (! (sym is SymAttribute))
			{
				throw new GEFatalException("Must only add ISymbols that are derived from SymAttribute");
			}
			base.Add(sym);
		}

		/// <summary>
		/// Add a new symbol to the end of the list with a given name.
		/// </summary>
		/// <param name="name">Name for the new attribute</param>
		/// <returns>An IAttribute that can be adjusted by the caller, but needs to have
		/// a value set.
		/// </returns>
		public virtual IAttribute Add(string name)
		{
			IAttribute sym = new SymAttribute(name);
			// Goes through the virtual Add so the SymAttribute check and the OnAdd hook run as for
			// any other symbol.
			Add(sym);
			return sym;
		}

		#endregion

		#region AttributeList -- OnEmpty, OnAdd callbacks

		/// <summary>
		/// When an attribute list object becomes empty, remove this list from the parent
		/// (e.g. delete the mapC subscript if mapC is a list and it becomes empty)
		/// </summary>
		protected override void OnEmpty()
		{
			// Base handling runs first; the owner is then told to drop this list by its own name.
			base.OnEmpty();
			if (OwnerList != null)
			{
				// The owner's removal clears the link, so it is put back for OnAdd to re-join.
				SymbolList owner = OwnerList;
				OwnerList.Remove(iName);
				OwnerList = owner;
			}
		}
 
		/// <summary>
		/// When an item is added to the list, perform the following (only the first time through)
		/// </summary>
		/// <param name="sym">The symbol that was added to the list</param>
		/// <remarks>
		/// When the list goes non-empty, if it is not already listed in the parent,
		/// then it is added to the parent</remarks>
		protected override void OnAdd(Symbol sym)
		{
			base.OnAdd(sym);
			// Count is 1 only for the first item after being empty, and the owner lookup keeps the
			// list from being added to the owner twice.
			if (Count == 1 && OwnerList != null && OwnerList[iName] == null)
			{
				OwnerList.Add(this);
			}
		}
		#endregion

		#region AttributeList -- methods -- functions for iterating / getting stuff out
		/// <summary>
		/// Copies the list symbols to an array.
		/// </summary>
		/// <param name="array">An array of type IAttribute; the array must have enough space reserved for at least Count attributes
		///  starting at the index.</param>
		/// <param name="index">The zero-based index of array at which to begin copying.</param>
		/// <remarks>Hint: use GetEnumerator to safely enumerate the list contents while adding/removing symbols.</remarks>
		public virtual void CopyTo(IAttribute[] array, int index)
		{
			// Copies in the inner list's order; the array must have room for Count entries from
			// index on, or the copy throws.
			m_List.Values.CopyTo(array, index);
		}
		
		/// <summary>
		/// Copies the list symbols to an array starting at the beginning of the array.
		/// </summary>
		/// <param name="array">An array of type IAttribute; the array must have enough space reserved for at least Count attributes.</param>
		/// <remarks>Hint: use GetEnumerator to safely enumerate the list contents while adding/removing symbols.</remarks>
		public virtual void CopyTo(IAttribute[] array)
		{
			m_List.Values.CopyTo(array, 0);
		}

		/// <summary>
		/// Get a subset of the attributes in this list
		/// </summary>
		/// <param name="names">array of names of attributes; see notes below...</param>
		/// <returns>
		/// Array of symbols with same number of names as indicated;
		/// If any name is not in the list, it is null in the corresponding
		/// position in the returned array.
		/// </returns>
		/// <remarks>This should be used rather than <c>CopyTo</c> because symbols may have been
		/// added or removed from the list after the size of the list was used to
		/// allocate the array.</remarks>
		public virtual IAttribute[] GetSubset(string[] names)
		{
			// The result always has one slot per name, with null where a name is absent; duplicate
			// names give the same attribute in each slot.
			IAttribute[] attrs = new IAttribute[names.Length];
			for (int i=0; i < names.Length; i++)
			{
				attrs[i] = this[names[i]];
			}
			return attrs;
		}
		#endregion

		#region AttributeList -- Xml
		
		/// <summary>
		/// Export contained symbols to a writer and prepare to export this list itself
		/// </summary>
		/// <param name="writer">Writer that handles io</param>
		/// <remarks>
        /// <para>
		/// <b>BEFORE</b> call: <c>&lt;Root&gt;...the TAG of the list (not yet written)</c>
		/// </para>
        /// <para>
		/// <b>AFTER</b> call: <c>&lt;Root&gt;...the TAG of the list</c>
        /// </para>
        /// </remarks>
		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// The array is sized from Count just before copying, so items added between the two
			// calls would not fit.
			IAttribute[] attrs = new IAttribute[Count];
			CopyTo(attrs);
			// Sorting uses each attribute's IComparable, making the written order independent of
			// insertion order; it throws if the elements do not implement it.
			Array.Sort(attrs);
			SymAttribute sym;
			foreach (IAttribute symi in attrs)
			{
				// The cast holds because Add admits only SymAttribute.
				sym = (SymAttribute)symi;
				writer.Export(sym, "Attribute");
			}
		}

		/// <summary>
		/// Conditionally import an XML element, returning false when the tag or format is not appropriate. 
		/// </summary>
		/// <param name="reader">the passed parameter</param>
		/// <returns>bool value denoting whether the reader tag was consumed and state was updated; and if it is consumed
		/// <c>State</c> will be updated accordingly.</returns>
		/// <remarks>
		/// When this function returns, pending whether the element is consumed or not,
		/// the reader is left to state TAG (the next tag of the element).
		/// <para><b>BEFORE</b> call to this function:
		/// <c>&lt;Root/&gt;...opening tag for element of interest</c>
		/// </para>
		/// <para><b>AFTER</b> call to this function:
		/// <c>&lt;Root/&gt;...opening tag for the next element after this element</c>
		/// </para>
		/// </remarks>
		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// The child tag is "Attribute", not "Attributes", which is this list's own element
			// name.
			if (reader.Name == SymAttribute.XmlElementName)
			{
				SymAttribute symb = new SymAttribute();
				reader.Import(symb);
				// Add fires OnAdd, so loading the first attribute also puts this list into its
				// owner.
				Add(symb);
				return true;
			}
			return false;
		}
		#endregion

		#region AttributeList -- RootList property

		/// <summary>
		/// Root list in which this list resides
		/// </summary>
		/// <value>root list</value>
		public override SymbolList RootList
		{
			get
			{
				if (OwnerList == null)
				{
					return this;
				}
				else
				{
					// Walks up owner lists until one has no owner; that list is the root.
					return m_OwnerList.RootList;
				}
			}
		}
		#endregion
	}
}

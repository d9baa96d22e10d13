using System;
using System.Collections;
using System.Collections.Specialized;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	/// <summary>Implements a list of symbols.</summary>
	public class FlatSymbolList : Symbol, ISymbolList
	{
		/// <summary>
		/// Case-insensitive keys, so two names differing only in case collide on Add.
		/// </summary>
		protected HybridDictionary m_List = new HybridDictionary(true);

		public FlatSymbolList() {}

		public FlatSymbolList(string name) : base(name) {}

		public FlatSymbolList(FlatSymbolList list) : base(list) {}

		ISymbolList ISymbolList.GlobalList
		{
			get { return GlobalList; }
		}

		/// <summary>Returns a shallow copy.</summary>
		public override object Clone()
		{
			return new FlatSymbolList(this);
		}

		/// <summary>Create a new list, add it as a child to this list, and return it.</summary>
		public virtual ISymbolList AddList(string name)
		{
			ISymbolList list = new FlatSymbolList(name);
			Add(list);
			return list;
		}

		/// <summary>Add the given list as a child to this list, and return it.</summary>
		public virtual ISymbolList AddList(ISymbolList list)
		{
			Add(list);
			return list;
		}
		
		/// <summary>Returns an enumerator.</summary>
		public IEnumerator GetEnumerator()
		{
			return m_List.Values.GetEnumerator();
		}
		
		public virtual int Count
		{
			get { return m_List.Count; }
		}
		
		public bool IsSynchronized
		{
			get { return m_List.IsSynchronized; }
		}
		
		public object SyncRoot
		{
			get { return m_List.SyncRoot; }
		}
		
		public virtual ISymbol this[string name]
		{
			get { return (ISymbol)m_List[name]; }
		}
		
		public ISymbolList Owner
		{
			get { return OwnerList; }
		}
		
		/// <summary>Adds the given symbol as a child of this list.</summary>
		public virtual void Add(ISymbol sym)
		{
			// Only Symbol subclasses may be stored; anything else is a fatal error, not a
			// recoverable one.
			if (!(sym is Symbol))
				throw new GEFatalException("Must only add ISymbols that are derived from Symbol");
			try
			{
				// Keyed by FullName here, unlike SymbolList which keys by Name; Remove(ISymbol)
				// follows the same key.
				m_List.Add(sym.FullName, sym);
			}
			catch (ArgumentException ex)
			{
				// A duplicate key surfaces as a name-in-use error carrying the short Name, not the
				// FullName used as the key.
				throw new GEException(ExceptionResources.AddNameInUse, ex, sym.Name);
			}
		}
		
		/// <summary>Remove all symbols from the list.</summary>
		public virtual void Clear()
		{
			m_List.Clear();
		}
		
		/// <summary>Returns true if a symbol with the given name is contained within the list.</summary>
		public virtual bool Contains(string name)
		{
			return m_List.Contains(name);
		}
		
		/// <summary>Removes the symbol with given name from the list.</summary>
		public virtual void Remove(string name)
		{
			m_List.Remove(name);
		}
		
		public virtual void Remove(ISymbol sym)
		{
			Remove(sym.FullName);
		}
		
		public virtual void CopyTo(ISymbol[] array, int index)
		{
			m_List.Values.CopyTo(array, index);
		}
		
		public virtual void CopyTo(ISymbol[] array)
		{
			m_List.Values.CopyTo(array, 0);
		}
		
		public virtual void CopyTo(Array array, int index)
		{
			m_List.Values.CopyTo(array, index);
		}

		/// <summary>Returns an array of names of the symbols in the list.</summary>
		public virtual string[] GetNames()
		{
			// Sized from Count, so Count overrides must stay equal to the dictionary size or
			// CopyTo overflows or leaves nulls.
			string[] array = new string[Count];
			m_List.Keys.CopyTo(array, 0);
			return array;
		}

		/// <summary>Returns a subset of the symbols in the list.</summary>
		public virtual ISymbol[] GetSubset(string[] names)
		{
			ISymbol[] subset = new ISymbol[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// A missing name yields a null entry rather than an exception, so the result
				// always has names.Length slots.
				subset[i] = this[names[i]];
			}
			return subset;
		}

		/// <summary>
		/// FlatList is an IEnumerable that will walk down the list tree for symbols
		/// of the given type.
		/// </summary>
		public IEnumerable FlatList(Type type)
		{
			return new SymbolListFlattener(this, type);
		}

		/// <summary>
		/// FlatList is an IEnumerable that will walk down the list tree for symbols
		/// of type Symbol.
		/// </summary>
		public IEnumerable FlatList()
		{
			return new SymbolListFlattener(this);
		}

		public override ILocatable Find(Locator loc, int index)
		{
			// The locator must name this list at this depth, otherwise the search is not on this
			// branch.
			if (LocatorID != loc[index])
				return null;
			if (Location == loc.Location)
				return this;
			// Test if the first ID of the locator is one of our children (sub-symbols),
			// and if so, recursively call the Find method on that child.
			string instName = loc.IDInstanceName(index + 1);
            ILocatable sym = this[instName] as ILocatable;
			if (sym == null)
				return null;
			// The pre-increment passes the next depth down to the child.
			return sym.Find(loc, ++index);
		}

		public ISymbolList iList
		{
			get { return this; }
		}

	}
}

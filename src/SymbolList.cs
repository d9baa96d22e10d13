using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	/// <summary>Implements a list of symbols.</summary>
	public class SymbolList : FlatSymbolList
	{
		protected FlatSymbolList m_UndefinedSymbols;

		protected SymbolList() {}

		protected SymbolList(string name) : base(name) {}

		protected SymbolList(SymbolList list) : base(list) {}

		protected override void iSetName(string value)
		{
			string origName = m_Name;
			// Only re-key in the owner when this list is actually stored there under the old name.
			if (origName != value && OwnerList != null && OwnerList[origName] != null)
			{
				SymbolList ownerList = OwnerList;
				m_Name = value;
				try
				{
					// We remove and re-add this list back into the owner list so that the name
					// the owner list uses to store this list in its dictionary is correct.
					ownerList.m_List.Remove(origName);
					ownerList.Add(this);
				}
				catch (GEException)
				{
					// Restore the original name in the owner list and pass the exception on.
					m_Name = origName;
					// Re-adds under the restored name so the owner's dictionary stays consistent
					// before rethrowing.
					ownerList.Add(this);
					throw;
				}
			}
			else
				m_Name = value;

			try
			{
				// All symbols contained ourselves, and all symbols that contain symbols,
				// must update their FullName property to reflect the new name of this list.
				SymbolListFlattener lister = new SymbolListFlattener(this, typeof (Symbol));
				foreach (Symbol sym in lister)
					sym.ListNameChanged();
			}
			catch (GEException)
			{
				// Something went wrong while updating the names, so restore the name
				// to the original, unless this already was the restore.
				if (origName != value)
					iSetName(origName);
				throw;
			}
		}

		/// <summary>Returns a shallow copy.</summary>
		public override object Clone()
		{
			return new SymbolList(this);
		}

		public override void Remove(string name)
		{
			Symbol sym = (Symbol)m_List[name];
			ISymbolList childList = sym as ISymbolList;
			// If the symbol is a list, then first remove all of its children.
			if (childList != null && childList.Count > 0)
				childList.Clear();
			m_List.Remove(name);
			// The name may not be present; only notify when a symbol was really removed.
			if (sym != null)
			    OnRemove(sym);
			if (Count == 0)
				OnEmpty();
		}
		
		public virtual void ChangeName(ISymbol sym, string OldName)
		{
		}
		
		public override void Clear()
		{
			// Snapshot taken before clearing because OnRemove must still see every removed symbol.
			Symbol[] symbols = new Symbol[m_List.Count];
			CopyTo(symbols);
			
			// Children must first clear themselves (in case they are lists).
			foreach (Symbol sym in symbols)
			{
				ISymbolList childList = sym as ISymbolList;
				if (childList != null)
					childList.Clear();
			}
			
			m_List.Clear();
			
			// Notify all removals before the empty notification.
			foreach (Symbol sym in symbols)
			    OnRemove(sym);
			OnEmpty();
		}
		
		public FlatSymbolList UndefinedSymbols
		{
			get
			{
				// Created lazily; HasUndefinedSymbols drops it again once empty.
				if (m_UndefinedSymbols == null)
					m_UndefinedSymbols = new FlatSymbolList();
				return m_UndefinedSymbols;
			}
		}
		
		/// <summary>Create a new list, add it as a child to this list, and return it.</summary>
		public override ISymbolList AddList(string name)
		{
			ISymbolList list = new SymbolList(name);
			Add(list);
			return list;
		}
		
		public bool HasUndefinedSymbols
		{
			get
			{
				// A property getter with a side effect: an empty undefined list is discarded so it
				// reads as absent.
				if (m_UndefinedSymbols != null && m_UndefinedSymbols.Count == 0)
					m_UndefinedSymbols = null;
				return m_UndefinedSymbols != null;
			}
		}
		
		/// <summary>Returns the symbol with the given name.</summary>
		public override ISymbol this[string name]
		{
			get
			{
				Symbol sym = (Symbol)m_List[name];
				if (sym == null)
				{
					// Dotted names resolve one level at a time, e.g. "a.b.c" looks up "a" here and
					// then "b.c" in that child list.
					string[] symNames = SplitName(name);
					if (symNames.Length > 1)
					{
						sym = (Symbol)m_List[symNames[0]];
						ISymbolList symList = sym as ISymbolList;
						if (symList != null)
							return symList[name.Remove(0, symNames[0].Length + 1)];
						return null;
					}
				}
				return sym;
			}
		}


		
		/// <summary>Returns the found symbol, setting depth to the number of sub-lists traversed.</summary>
		internal Symbol FindSymbolAndCountDepth(string name, ref int depth)
		{
			Symbol sym = (Symbol)m_List[name];
			if (sym != null)
			    return sym;
			int index = name.IndexOf('.');
			// No dot, or a dot with nothing after it, ends the walk with depth reset to 0.
			if (index == -1 || name.Length < index + 2)
			{
				depth = 0;
				return null;
			}
			SymbolList list = m_List[name.Substring(0, index)] as SymbolList;
			if (list == null)
			{
				depth = 0;
				return null;
			}
			// Counts each sub-list descended; depth is reset to 0 on any failure, so callers only
			// trust it when a symbol is returned.
			depth++;
			return list.FindSymbolAndCountDepth(name.Substring(index + 1), ref depth);
		}
		
		/// <summary>Adds the given symbol as a child of this list.</summary>
		public override void Add(ISymbol sym)
		{
			Symbol symbol = sym as Symbol;
			if (symbol == null)
				throw new GEFatalException("Must only add ISymbols that are derived from Symbol");
			try
			{
				// Keyed by the short Name, whereas FlatSymbolList keys by FullName.
				m_List.Add(sym.Name, sym);
			}
			catch (ArgumentException ex)
			{
				throw new GEException(ExceptionResources.AddNameInUse, ex, sym.Name);
			}

	        // Every way to modify the list must be wrapped in a try/catch statement
	        // so that the change can be undone if the derived class chokes on it.
	        try
	        {
				OnAdd(symbol);
	        }
	        catch (Exception)
	        {
				// Undo the insert and send the matching removal notification so the symbol's state
				// matches the list again.
				m_List.Remove(sym.Name);
				OnRemove(symbol);
		        throw;
	        }
		}
		
		public override void Remove(ISymbol sym)
		{
			Remove(sym.Name);
		}

		/// <summary>Called whenever a symbol is added to the list.</summary>
		protected virtual void OnAdd(Symbol sym)
		{
			sym.OnAdded(this);
		}
		
		/// <summary>Called whenever a symbol is removed from the list.</summary>
		protected virtual void OnRemove(Symbol sym)
		{
			sym.OnRemoved(this);
		}
		
		/// <summary>Called whenever the list becomes empty.</summary>
		protected virtual void OnEmpty()
		{
		}

		public override bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			bool found = base.Search(searchText, howTo, options, results);
			// Iterates a copy so searches in children cannot break enumeration if they change this
			// list.
			ArrayList myList = new ArrayList(this);
			foreach (ISymbol symbol in myList)
			{
				ILocatable locatableSymbol = symbol as ILocatable;
				if (locatableSymbol != null
				&& locatableSymbol.Search(searchText, howTo, options, results))
					found = true;
			}
			return found;
		}
		
		public override bool Replace(
		 string toBeReplaced, string toReplaceWith,
		 HowToSearch howTo, SearchOptions options, SearchResults results,
		 out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			bool found = base.Replace(toBeReplaced, toReplaceWith, howTo, options, results,
			 out undoRecord, out changeEffect);
			foreach(ISymbol symbol in new ArrayList(this))
			{
				ILocatable locatableSymbol = symbol as ILocatable;
				ChangeEffectLevel childChangeEffect;
				IUndoRecord childUndoRecord;
				if (locatableSymbol != null
				 && locatableSymbol.Replace(toBeReplaced, toReplaceWith, howTo, options, results,
				  out childUndoRecord, out childChangeEffect))
				{
					found = true;
					// Keeps the strongest effect level seen across this list and all children.
					if (childChangeEffect > changeEffect) changeEffect = childChangeEffect;
					if (childUndoRecord != null)
					{
						// Child undo records are merged: one record stays as is, several are
						// grouped into a single multi-record.
						if (undoRecord == null)
							undoRecord = childUndoRecord;
						else if (undoRecord is UndoRecord_Multiple)
							((UndoRecord_Multiple)undoRecord).UndoRecords.Add(childUndoRecord);
						else
						{
							UndoRecord_Multiple undoRec = new UndoRecord_Multiple("Replace");
							undoRec.UndoRecords.Add(undoRecord);
							undoRec.UndoRecords.Add(childUndoRecord);
							undoRecord = undoRec;
						}
					}
				}
			}
			return found;
		}
	
		/// <summary>
		/// Check if there is a collision in the global list.  If so, add a
		/// XmlImportObjectRenameEvent to the context to be handled later,
		/// and return true.
		/// </summary>
		public static bool CheckForGlobalCollision(ISymbolList list,
		 IControllerVariable variable, IXmlTextReaderEx reader)
		{
			// Collisions are only checked for global variables while importing from a string.
			if (variable.Scope == Scope.Global &&
			 reader.ContextHints.Contains("ImportFromString"))
			{
				string name;

				switch (variable.GlobalNamePrefix)
				{
					case GlobalNamePrefixType.Block:
						name = list.Name + "." + variable.Name;
						break;
					case GlobalNamePrefixType.GlobalDict:
						SymbolList nameHandle = list as SymbolList;
						// Climbs until just below the root, so nameHandle ends at the top-level
						// child of the root.
						while (nameHandle != null
							&& nameHandle.OwnerList != null
							&& nameHandle.OwnerList.OwnerList != null)
						{
							nameHandle = nameHandle.OwnerList;
						}
						// The list only gets changed if it is not already a block reference
						if (nameHandle != null && nameHandle.OwnerList != null)
						{
							name = nameHandle.iName + "." + variable.Name;
						}
						else
						{
							name = variable.Name;
						}

						break;
					case GlobalNamePrefixType.Full:
						name = list.FullName + "." + variable.FullName;
						break;
					case GlobalNamePrefixType.Parent:
						SymbolList nameHandle2 = list as SymbolList;
						SymbolList last = null;
						// Like the GlobalDict case, but keeps the list one level below the
						// top-level child as the prefix.
						while (nameHandle2 != null
							&& nameHandle2.OwnerList != null
							&& nameHandle2.OwnerList.OwnerList != null)
						{
							last = nameHandle2;
							nameHandle2 = nameHandle2.OwnerList;
						}
						// The list only gets changed if it is not already a block reference
						if (nameHandle2 != null
							&& nameHandle2.OwnerList != null
							&& last != null)
						{
							name = last.iName + "." + variable.Name;
						}
						else
						{
							name = variable.Name;
						}

						break;
					default:
						name = variable.Name;
						break;
				}

				ISymbol sym = list.GlobalList[name];

				if (sym != null)
				{
					// Appends the first free numeric suffix, e.g. "x" taken with "x_1" also taken
					// gives "x_2".
					int id = 1;
					string newName = name + "_" + id;
					while (list.GlobalList.Contains(newName))
					{
						id++;
						newName = name + "_" + id;
					}

					// The rename event is recorded before the check, so it stays in the context
					// even when the exception follows.
					XmlImportObjectRenameEvent.AddToList(reader.ContextHints, name, newName, variable);
					PropertyModifiableInfo info = variable.GetPropertyModifiableInfo("Name", false);
					// A variable whose Name cannot be modified (it is linked) cannot be renamed
					// here and fails the import.
					if (info != null && info.Modifiable == Modifiable.No)
						throw new GEException(ExceptionResources.GlobalVariableNotUniqueLinked);
					variable.Name = variable.Name + "_" + id;
					return true;
				}
			}
			return false;
		}

		/// <summary>Called by a library to update references to global variables and program blocks.</summary>
		public static void UpdateReferencesToGlobals(IDictionary context, ISymbolList list)
		{
			ArrayList events = XmlImportObjectRenameEvent.GetEvents(context);
			if (events == null || events.Count == 0)
				return;
			IGlobalSymbolList global = list.GlobalList as IGlobalSymbolList;
			// A refused prompt aborts the whole import, reported with the first clashing name.
			if (global != null && global.PromptHandler != null
			 && !global.PromptHandler.PromptForRename(events))
			{
				XmlImportObjectRenameEvent first = events[0] as XmlImportObjectRenameEvent;
				throw new GEException(ExceptionResources.GlobalVariableNotUnique, first.OldName);
			}
			foreach (XmlImportObjectRenameEvent renameEvent in events)
			{
				IVariable var = renameEvent.Target as IVariable;
				string oldName = renameEvent.OldName;
				// If a Global variable is indicated to not be renamed, then we delete the object that the 
				// renameEvent was pointing at and continue with the other events.
				if (renameEvent.KeepExistingReferences)
				{
					IVariable target = (IVariable)renameEvent.Target;
					// This is a program variable - delete it to keep our existing references.
					IProgramVariable prgVar = target as IProgramVariable;
					if (prgVar != null)
					{
						prgVar.Program.RemoveVariable(target.Name);
					}
					else
					{
						if (target is IPinVariable)
						{
							IPinVariable pin = (IPinVariable)target;
							// Only unlinked user blocks lose the pin; for other pin owners the
							// variable is left in place.
							if (pin.Block is IUserBlock
							    && !((ILinkable)pin.Block).IsLinked())
							{
								pin.Block.SymbolList.Remove(target.Name);
								pin.Block.Pins.Remove(target);
							}
						}
					}
				}
				else
				{
					// If we are renaming the link but the target has a non-empty prefix, calculate a new target and new 
					// old name with the prefix removed.
					// This saves us from having to run through every symbol checking for the old symbol name embedded inside
					// of symbol expressions / coditions / scopes.
					if (renameEvent.NewName != renameEvent.OldName)
					{
						string globalName = ((IControllerVariable)renameEvent.Target).GlobalName;
						// The prefix is the part of the global name ahead of the variable name,
						// e.g. "blk.x" with name "x" gives "blk.".
						string prefix = globalName.Substring(0, globalName.Length - var.Name.Length);
						if (prefix != "")
						{
							// If the names start with the prefix, strip it.
							if (renameEvent.NewName.StartsWith(prefix))
							{
								renameEvent.NewName = renameEvent.NewName.Substring(prefix.Length);
							}
							if (renameEvent.OldName.StartsWith(prefix))
							{
								oldName = renameEvent.OldName.Substring(prefix.Length);
							}
						}
						((IVariable)renameEvent.Target).Name = renameEvent.NewName;
					}
					// Update references in the program blocks and program variables
					Queue<ISymbolList> pending = new Queue<ISymbolList>();
					// Breadth-first walk over this list and every nested list, fed by the queue.
					for (ISymbolList lst = list; lst != null; lst = pending.Count > 0 ? pending.Dequeue() : null)
					{
						foreach (ISymbol symbol in lst)
						{
							ISymbolList childList = symbol as ISymbolList;
							if (childList != null)
								pending.Enqueue(childList);
							IVariable variable = symbol as IVariable;
							// Only exact matches of the prefix-stripped old name are rewritten.
							if (variable != null && variable.Connection == oldName)
								variable.Connection = renameEvent.NewName;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Replaces rather than extends the base set of allowed characters.
		/// </summary>
		protected override string ValidNameCharacters { get { return "_-\\%"; } }

		public void ReplaceSymbolWithSymbolList(ISymbol sym, ISymbolList symbolList)
		{
			// Swaps the entry in place without OnAdd or OnRemove notifications; the owner link is
			// set by hand.
			m_List.Remove(sym.Name);
			m_List.Add(symbolList.Name, symbolList);
			((SymbolList)symbolList).m_OwnerList = this;
		}

		public void DemoteInterfaceVariable(string name)
		{
			// No-op unless the name holds an interface list; otherwise its children are cleared
			// and the plain variable takes its slot.
			InterfaceVariableSymbolList interfaceList = m_List[name] as InterfaceVariableSymbolList;
			if (interfaceList == null)
				return;
			interfaceList.Clear();
			Variable var = interfaceList.Variable;
			m_List.Remove(name);
			m_List.Add(name, var);
		}

	}



}

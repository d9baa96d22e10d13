namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// InterfaceVariableSymbolList holds all child symbols of the variables, because a variable must be able to hold
	/// a list of child symbols, for instance, variable attributes and drop-down menu entries.
	/// </summary>
	public class InterfaceVariableSymbolList : SymbolList
	{
		protected Variable _interfaceVariable;

		public InterfaceVariableSymbolList(Variable interfaceVariable) : base(interfaceVariable.iName)
		{
			_interfaceVariable = interfaceVariable;
		}

		public Variable Variable { get { return _interfaceVariable; } }

		public override void OnAdded(SymbolList list)
		{
			// The wrapped variable is notified before the list itself, so it sees the new owner
			// first.
			_interfaceVariable.OnAdded(list);
			base.OnAdded(list);
		}

		public override void OnRemoved(SymbolList list)
		{
			_interfaceVariable.OnRemoved(list);
			base.OnRemoved(list);
		}

		public override void ListNameChanged()
		{
			// Keeps the wrapped variable's FullName in step with the list's when an ancestor is
			// renamed.
			_interfaceVariable.ListNameChanged();
			base.ListNameChanged();
		}
	}
}

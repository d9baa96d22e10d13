namespace QuataTro.Automation
{
	/// <summary>
	/// How a property may be edited now. Yes, READ_WRITE, Modifiable, SymbolDef, ModifiableEx and
	/// StandardTypeEditable are editable. IfUserHasAccess, ConditionallyModifiable, SymbolProp,
	/// OnlyAuthorized, ModExisting, StandardTypeReadOnly, ModeOnly, AssumeYes and Parameter need an
	/// access right first, which the owning class turns into an editable value when it is granted.
	/// The rest are never editable.
	/// </summary>
	public enum Modifiable
	{
		No,
		Yes,
		READ,
		READ_WRITE,
		NONE,
		ReadOnly,
		ModeOnly,
		ModeAndReadOnly,
		AssumeYes,
		AssumeNo,
		IfUserHasAccess,
		OnlyAuthorized,
		ConditionallyModifiable,
		Modifiable,
		SymbolProp,
		SymbolDef,
		ModExisting,
		ModifiableEx,
		StandardTypeReadOnly,
		StandardTypeEditable,
		Create,
		Runtime,
		Parameter
	}
}

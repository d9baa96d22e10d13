namespace QuataTro.Automation
{
	/// <summary>A right asked of IProtected.CanAccess before an edit.</summary>
	public enum AccessRight
	{
		Edit = 0,
		Engineering,
		Save,
		System,
		CHANGE_VALUE,
		Settable,
		Authorized_Write,
		USER_ADMIN
	}
}

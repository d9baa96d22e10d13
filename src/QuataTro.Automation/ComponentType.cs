namespace QuataTro.Automation
{
	/// <summary>The kind of a device of the system.</summary>
	public enum ComponentType
	{
		Controller,
		PersistentController
	}
}

namespace QuataTro.Automation
{
	/// <summary>Read/write access of a configurable symbol; ReadOnly is the default.</summary>
	public enum Access
	{
		ReadOnly = 0,
		ReadWrite = 1
	}
}

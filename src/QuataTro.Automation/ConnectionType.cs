namespace QuataTro.Automation
{
	/// <summary>The connection kind of a variable as the interface shows it.</summary>
	public enum ConnectionType
	{
		None,
		Numeric,
		Enumeration,
		UnconnectedVar,
		UndefinedGlobal,
		Local
	}

	/// <summary>The connection kind of a variable as it is stored.</summary>
	public enum ConnectionType2
	{
		None,
		Numeric,
		Enumeration,
		EGD,
		Local
	}
}

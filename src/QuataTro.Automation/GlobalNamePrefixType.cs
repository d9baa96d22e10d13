namespace QuataTro.Automation
{
	/// <summary>How the global name of an imported controller variable is prefixed.</summary>
	public enum GlobalNamePrefixType
	{
		None,
		Block,
		GlobalDict,
		Full,
		Parent
	}
}

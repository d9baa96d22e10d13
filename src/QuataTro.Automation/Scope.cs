namespace QuataTro.Automation
{
	/// <summary>The scope of a symbol; None is the default. Global and GlobalScope are one value.</summary>
	public enum Scope
	{
		None = 0,
		LocalScope = 1,
		GlobalScope = 2,
		Global = GlobalScope
	}
}

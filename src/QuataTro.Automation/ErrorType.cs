namespace QuataTro.Automation
{
	/// <summary>The severity of an error reported to an IErrorContext.</summary>
	public enum ErrorType
	{
		Error,
		Severe,
		PropertyError
	}
}

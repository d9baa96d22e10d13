/*
 * Three values; None is zero, so it is the default.
 */
namespace QuataTro.Automation
{
	public enum ControlConstant
	{
		None,
		ControlConstant,
		ControlConstantNoAccess
	}
}

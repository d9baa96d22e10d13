/*
 * EngineeringUnits is zero, the default; GlobalResources has strings named alike.
 */
namespace QuataTro.Automation
{
	public enum DeadbandDefinition
	{
		EngineeringUnits,
		PercentOfRange
	}
}

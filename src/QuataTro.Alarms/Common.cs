namespace QuataTro.Alarms
{
	public static class Common
	{
		/// <summary>The alarm and event classes every system has; their names are saved.</summary>
		public enum DefaultAlarmEventClasses
		{
			Alarm,
			Diagnostic,
			Event,
			Soe,
			Hold,
			Trip,
			System,
			OperatorSet,
			Network,
			TagOutput
		}
	}
}

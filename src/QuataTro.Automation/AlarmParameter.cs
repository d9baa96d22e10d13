namespace QuataTro.Automation
{
	/// <summary>
	/// The alarm parameters of an alarm definition (PARM_NUM_*) and the alarm states of an alarm
	/// state definition. The values are saved as numbers, so they must never be renumbered. A state
	/// shares the value of the parameter it names, so a parameter finds its state text.
	/// </summary>
	public enum AlarmParameter : ushort
	{
		PARM_NUM_BAD_QUALITY = 0,
		PARM_NUM_DEVIATION_HIGH = 1,
		PARM_NUM_DEVIATION_HIGH_SP = 2,
		PARM_NUM_COMPARE_VALUE = 3,
		PARM_NUM_DEVIATION_HIGH_DELAY = 4,
		PARM_NUM_DEVIATION_HIGH_HYST = 5,
		PARM_NUM_HIGH = 6,
		PARM_NUM_HIGH_SP = 7,
		PARM_NUM_HIGH_DELAY = 8,
		PARM_NUM_HIGH_HIGH = 9,
		PARM_NUM_HIGH_HIGH_SP = 10,
		PARM_NUM_HIGH_HIGH_DELAY = 11,
		PARM_NUM_HIGH_HIGH_HIGH = 12,
		PARM_NUM_HIGH_HIGH_HIGH_SP = 13,
		PARM_NUM_HIGH_HIGH_HIGH_DELAY = 14,
		PARM_NUM_LOW = 15,
		PARM_NUM_LOW_SP = 16,
		PARM_NUM_LOW_DELAY = 17,
		PARM_NUM_LOW_LOW = 18,
		PARM_NUM_LOW_LOW_SP = 19,
		PARM_NUM_LOW_LOW_DELAY = 20,
		PARM_NUM_LOW_LOW_LOW = 21,
		PARM_NUM_LOW_LOW_LOW_SP = 22,
		PARM_NUM_LOW_LOW_LOW_DELAY = 23,
		PARM_NUM_RATE_OF_CHANGE = 24,
		PARM_NUM_RATE_OF_CHANGE_SP = 25,
		PARM_NUM_RATE_OF_CHANGE_HYST = 26,
		PARM_NUM_RATE_OF_CHANGE_DELAY = 27,
		PARM_NUM_ALARM_HYST = 28,
		PARM_NUM_ALM_INIHIBIT = 29,

		BadQpv = PARM_NUM_BAD_QUALITY,
		HiHiHi = PARM_NUM_HIGH_HIGH_HIGH,
		LowLowLow = PARM_NUM_LOW_LOW_LOW,
		HiHi = PARM_NUM_HIGH_HIGH,
		LowLow = PARM_NUM_LOW_LOW,
		HighLimit = PARM_NUM_HIGH,
		Low = PARM_NUM_LOW,
		ROCHi = PARM_NUM_RATE_OF_CHANGE,
		DeviationHi = PARM_NUM_DEVIATION_HIGH,
		Normal = 30,
		Alarm = 31,
		Locked = 32
	}
}

/*
 * Declares an alarm class's settable name, priority, descriptions, sound reference and colour
 * pairs for normal, alarm, acknowledged and blink display; IsIntrinsic is read-only.
 */
using System;
using System.Drawing;

namespace QuataTro.Automation
{
	public interface IAlarmClass
	{
		Color AckBackgroundColor { get; set; }
		Color AckForegroundColor { get; set; }
		Color AlarmBackgroundColor { get; set; }
		Color AlarmForegroundColor { get; set; }
		Color BlinkBackgroundColor { get; set; }
		bool BlinkEnabled { get; set; }
		Color BlinkForegroundColor { get; set; }
		string Description { get; set; }
		string DescriptionAlt { get; set; }
		bool IsIntrinsic { get; }
		string Name { get; set; }
		Color NormalBackgroundColor { get; set; }
		Color NormalForegroundColor { get; set; }
		int Priority { get; set; }
		/// <summary>
		/// Holds a sound's name as text rather than a sound object, as Program sets "Horn".
		/// </summary>
		string SoundReference { get; set; }
	}
}

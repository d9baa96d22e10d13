using System.Drawing;
using System.IO;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	public class AlarmClassesTests
	{
		[Fact]
		public void NewListHoldsTheTenIntrinsicClassesWithTheirResourceDescriptions()
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			AlarmClasses classes = (AlarmClasses)sys.AlarmClasses;

			Assert.Equal(10, classes.Count);
			AlarmClass alarm = (AlarmClass)classes["alarm"];
			Assert.True(((IAlarmClass)alarm).IsIntrinsic);
			Assert.Equal(SymbolConfigResources.AlarmClassDescAlarm, alarm.iDescription);
			Assert.Equal("Alarm", alarm.iDescription);
			Assert.Equal(Color.Red, ((IAlarmClass)alarm).AlarmBackgroundColor);
		}
	}
}

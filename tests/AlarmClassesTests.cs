/*
 * Tests the alarm class list that a StubSystem creates. They cover the ten intrinsic classes
 * present from the start, name lookup that ignores case, adding, renaming and removing through
 * IAlarmClasses, the errors for taken names and for priorities out of range, the Save right, and
 * the choices offered for SoundReference. Each test builds its own StubSystem, so no list is
 * shared between tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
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

			// A list fresh from the system already holds ten classes, and later tests count from
			// that base (11 after one Add).
			Assert.Equal(10, classes.Count);
			AlarmClass alarm = (AlarmClass)classes["alarm"];
			Assert.True(((IAlarmClass)alarm).IsIntrinsic);
			Assert.Equal(SymbolConfigResources.AlarmClassDescAlarm, alarm.iDescription);
			// Pins the resource text itself too, so changing the resource string fails this test.
			Assert.Equal("Alarm", alarm.iDescription);
			Assert.Equal(Color.Red, ((IAlarmClass)alarm).AlarmBackgroundColor);
			Assert.Equal(Color.Teal, classes["System"].AlarmBackgroundColor);
			Assert.Equal(Color.Yellow, classes["Event"].AlarmBackgroundColor);
		}

		[Fact]
		public void ClassesAreAddedRenamedLookedUpAndRemovedThroughTheInterface()
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			IAlarmClasses iclasses = sys.AlarmClasses;
			AlarmClasses classes = (AlarmClasses)iclasses;

			IAlarmClass boiler = iclasses.Add("Boiler");
			// An upper-case lookup finds the same instance, so the list matches names without
			// regard to case.
			Assert.Same(boiler, classes["BOILER"]);
			boiler.Name = "Furnace";
			boiler.Priority = 5;

			// Renaming through the class moves its entry in the list: the old name stops matching
			// and the new name matches in any case.
			Assert.False(classes.Contains("Boiler"));
			Assert.Same(boiler, classes["furnace"]);
			Assert.Equal(5, classes["Furnace"].Priority);
			Assert.Contains("Furnace", classes.AlarmClassNames);
			iclasses.Remove("FURNACE");
			Assert.Equal(10, classes.Count);
			// Count and the Classes collection are both checked, so a removal must take the entry
			// out of both.
			Assert.Equal(10, classes.Classes.Count);
		}

		[Fact]
		public void AddOfATakenNameInAnyCaseThrowsAddNameInUse()
		{
			AlarmClasses classes = new AlarmClasses(new StubSystem("Sys", Path.GetTempPath()));

			// "alarm" collides with the intrinsic "Alarm" class; Add throws and the list keeps its
			// ten classes.
			GEException e = Assert.Throws<GEException>(() => classes.Add("alarm"));
			Assert.Equal(ExceptionResources.AddNameInUse, e.ExceptionBaseText);
			Assert.Equal(10, classes.Count);
		}

		[Fact]
		public void RenameOntoATakenNameThrowsAndKeepsTheClassUnderItsOldName()
		{
			AlarmClasses classes = new AlarmClasses(new StubSystem("Sys", Path.GetTempPath()));
			IAlarmClass boiler = classes.Add("Boiler");

			// "trip" matches the intrinsic Trip class used later in this file, so the rename is
			// refused.
			Assert.Throws<GEException>(() => boiler.Name = "trip");

			Assert.Equal("Boiler", boiler.Name);
			Assert.Same(boiler, classes["Boiler"]);
			// Eleven in both counts shows that the failed rename neither dropped the entry nor
			// added a second one.
			Assert.Equal(11, classes.Count);
			Assert.Equal(11, classes.Classes.Count);
		}

		[Theory]
		[InlineData(0, false)]
		[InlineData(1, true)]
		[InlineData(99, true)]
		[InlineData(100, false)]
		public void PriorityIsKeptInOneToNinetyNine(int priority, bool accepted)
		{
			AlarmClass boiler = (AlarmClass)new AlarmClasses(new StubSystem("Sys", Path.GetTempPath())).Add("Boiler");

			Exception e = Record.Exception(() => ((IAlarmClass)boiler).Priority = priority);

			if (accepted)
			{
				Assert.Null(e);
				Assert.Equal(priority, boiler.Priority);
			}
			else
			{
				Assert.Equal(ExceptionResources.AlarmClassPriorityOutOfRange, Assert.IsType<GEException>(e).ExceptionBaseText);
				// A refused value leaves the priority at 99, which is what a newly added class
				// starts with; 1 and 99 are the accepted ends of the range.
				Assert.Equal(99, boiler.Priority);
			}
		}

		[Fact]
		public void InterfaceAddAndRemoveAreRefusedWithoutTheSaveRight()
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			IAlarmClasses classes = sys.AlarmClasses;
			classes.Add("Boiler");
			// Save is taken away only after Boiler exists, so the Remove below has something to
			// refuse.
			sys.GrantedRights.Remove(AccessRight.Save);

			// Without the right, the interface Add returns null instead of throwing, and the
			// interface Remove leaves the class in place without an error.
			Assert.Null(classes.Add("Furnace"));
			classes.Remove("Boiler");

			Assert.False(classes.Contains("Furnace"));
			Assert.True(classes.Contains("Boiler"));
		}

		[Fact]
		public void SoundReferenceChoicesAreBlankThenTheSystemsSounds()
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			SoundListContainer sounds = (SoundListContainer)sys.SoundListContainer;
			foreach (string name in new[] { "Horn", "Bell", "Chime" })
			{
				ISoundDefinition snd = sounds.Create();
				snd.Name = name;
				sounds.SoundList.Add(name, snd);
			}
			AlarmClass trip = (AlarmClass)((AlarmClasses)sys.AlarmClasses)["Trip"];

			PropertyModifiableInfo info = trip.GetPropertyModifiableInfo("SoundReference", false);

			string[] choices = info.CustomTypeConverter.GetStandardValues(null).Cast<string>().ToArray();
			// A blank choice comes first, then the sounds in the order they were added to
			// SoundList.
			Assert.Equal(new[] { "", "Horn", "Bell", "Chime" }, choices);
			Assert.Equal(Modifiable.SymbolDef, info.Modifiable);
		}
	}
}

/*
 * Tests the system-level lists (alarm and alarm-state definitions, alarm inhibit groups, sounds,
 * format specification sets, plant areas and HMI resources) by building them on a StubSystem
 * rooted in the temp folder and checking what each list stores, refuses, re-keys and reports. Most
 * tests first reach a list through the system's interface property and then cast it to its
 * concrete class to get at members the interface lacks. Rights checks work by removing entries
 * from the stub's GrantedRights before the call under test. Validation tests collect errors in an
 * ErrorContext and read back each entry's message and location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	/// <summary>
	/// Each test builds its own system, so no list state is shared between tests.
	/// </summary>
	public class SystemListsTests
	{
		/// <summary>
		/// The stub system is named "Sys", which is why validation messages and locations in these
		/// tests contain that name.
		/// </summary>
		private static StubSystem NewSystem()
		{
			return new StubSystem("Sys", Path.GetTempPath());
		}

		// ---- alarm definitions and alarm-state definitions ----

		private static AlarmDefinitionItem Item(AlarmDefinition definition, AlarmParameter parameter)
		{
			// The dictionary holds the interface type, so the cast is needed to read the item's
			// AlarmClassName and SecondAlarmState.
			return (AlarmDefinitionItem)definition.AlarmParameterDictionary[parameter];
		}

		/// <summary>
		/// An alarm definition's items are created when the definition is added. Each item reads
		/// its state text from the default alarm-state definition at the moment it is read, which
		/// is why changing HiHi on the defaults shows up on the analog item afterwards.
		/// </summary>
		[Fact]
		public void NewAlarmDefinitionGetsItsItemsWhoseStatesComeFromTheDefaultStateDefinition()
		{
			StubSystem sys = NewSystem();
			AlarmStateDefinitionsList states = (AlarmStateDefinitionsList)sys.AlarmStateDefinitions;
			// The default state definition has to exist before the alarm definition is added, so
			// the analog items have states to read.
			IAlarmStateDefinition defaults = states.Add(AlarmStateDefinitionsList.DefaultAlarmStateDefinitionName);
			AlarmDefinition analog = (AlarmDefinition)((AlarmDefinitionsList)sys.AlarmDefinitions).Add("Analog1");

			// The 12 state parameters and the 30 analog items use different enumeration members,
			// such as HiHi versus PARM_NUM_HIGH_HIGH.
			Assert.Equal(12, defaults.AlarmParameterDictionary.Count);
			Assert.Equal("LOCKED", defaults.AlarmParameterDictionary[AlarmParameter.Locked].AlarmState);
			Assert.Equal(30, analog.AlarmParameterDictionary.Count);
			AlarmDefinitionItem high = Item(analog, AlarmParameter.PARM_NUM_HIGH);
			Assert.Equal("$Desc Hi", high.AlarmDescription);
			Assert.Equal("LVL_5", high.AlarmClassName);
			// A setpoint parameter has no alarm class, unlike the level it belongs to.
			Assert.Equal("", Item(analog, AlarmParameter.PARM_NUM_HIGH_SP).AlarmClassName);
			Assert.Equal("HI HI", Item(analog, AlarmParameter.PARM_NUM_HIGH_HIGH).AlarmState);
			Assert.Equal("", Item(analog, AlarmParameter.PARM_NUM_HIGH_HIGH).SecondAlarmState);

			((AlarmStateDefinitionItem)defaults.AlarmParameterDictionary[AlarmParameter.HiHi]).AlarmState = "VERY HIGH";
			Assert.Equal("VERY HIGH", Item(analog, AlarmParameter.PARM_NUM_HIGH_HIGH).AlarmState);
		}

		/// <summary>
		/// A bad-quality item has state text, while a setpoint item has none and reads as empty.
		/// </summary>
		[Theory]
		[InlineData(AlarmParameter.PARM_NUM_BAD_QUALITY, "BAD QLTY")]
		[InlineData(AlarmParameter.PARM_NUM_HIGH_SP, "")]
		public void AlarmDefinitionItemReadsTheStateTextOfItsParameter(AlarmParameter parameter, string state)
		{
			StubSystem sys = NewSystem();
			((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).Add(AlarmStateDefinitionsList.DefaultAlarmStateDefinitionName);
			// Calling the constructor directly with the system builds the same items without
			// adding the definition to any list.
			AlarmDefinition analog = new AlarmDefinition("Analog1", sys);

			Assert.Equal(state, Item(analog, parameter).AlarmState);
		}

		/// <summary>
		/// Only the definition with the reserved default name supplies state text. Any other name
		/// leaves every item's AlarmState blank rather than null.
		/// </summary>
		[Fact]
		public void AlarmStateIsBlankWithoutTheDefaultStateDefinition()
		{
			StubSystem sys = NewSystem();
			((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).Add("Other");
			AlarmDefinition analog = new AlarmDefinition("Analog1", sys);

			Assert.Equal("", Item(analog, AlarmParameter.PARM_NUM_HIGH).AlarmState);
		}

		/// <summary>
		/// Adding a name that is already taken returns null instead of throwing. Enumerating a list
		/// and calling ToArray on it both give the definitions in the order they were added.
		/// </summary>
		[Fact]
		public void DefinitionListsRefuseATakenNameAndCopyOutTheirDefinitions()
		{
			StubSystem sys = NewSystem();
			AlarmStateDefinitionsList states = (AlarmStateDefinitionsList)sys.AlarmStateDefinitions;
			IAlarmStateDefinition first = states.Add("A");
			IAlarmStateDefinition second = states.Add("B");
			AlarmDefinitionsList defs = (AlarmDefinitionsList)sys.AlarmDefinitions;
			IAlarmDefinition analog = defs.Add("Analog1");

			Assert.Null(states.Add("A"));
			Assert.Null(defs.Add("Analog1"));
			Assert.Equal(new[] { first, second }, new List<IAlarmStateDefinition>(states));
			Assert.Equal(new[] { first, second }, states.ToArray());
			Assert.Equal(new[] { analog }, defs.ToArray());
		}

		// ---- alarm inhibit groups ----

		[Fact]
		public void InhibitGroupsLiveInOneContainerPerControllerAndFollowTheDevices()
		{
			StubSystem sys = NewSystem();
			sys.AddDevice("Ctrl1");
			AlarmInhibitGroupList list = sys.CreateAlarmInhibitGroupList();
			list.Add("Gone");
			list.UpdateGroupContainers();
			IAlarmInhibitGroup g1 = list.AddAlarmInhibitGroupToContainer("Ctrl1", "G1");
			sys.AddDevice("Ctrl2");
			list.UpdateGroupContainers();

			// Container order is not asserted, so both sides are sorted before they are compared.
			Assert.Equal(new[] { "Ctrl1", "Ctrl2" }, list.AlarmInhibitGroupContainerNames.OrderBy(n => n).ToArray());
			Assert.Same(g1, list["Ctrl1"].AlarmInhibitGroupDictionary["G1"]);
			Assert.Empty(list["Ctrl2"].AlarmInhibitGroupDictionary);
			Assert.Equal(new[] { "Ctrl1", "Ctrl2" }, list.ToArray().Select(c => c.Name).OrderBy(n => n).ToArray());

			list.RemoveAlarmInhibitGroupFromContainer("Ctrl1", g1);
			Assert.Empty(list["Ctrl1"].AlarmInhibitGroupDictionary);
		}

		/// <summary>
		/// Renaming a group re-keys its container's dictionary. The test takes the dictionary
		/// reference before the rename and sees the new key through it, so the rename changes that
		/// same instance.
		/// </summary>
		[Fact]
		public void InhibitGroupRenameReKeysItsContainer()
		{
			StubSystem sys = NewSystem();
			sys.AddDevice("Ctrl1");
			AlarmInhibitGroupList list = sys.CreateAlarmInhibitGroupList();
			list.UpdateGroupContainers();
			AlarmInhibitGroup startup = (AlarmInhibitGroup)list.AddAlarmInhibitGroupToContainer("Ctrl1", "Startup");
			IDictionary<string, IAlarmInhibitGroup> groups = list["Ctrl1"].AlarmInhibitGroupDictionary;

			startup.Name = "Warmup";

			Assert.Same(startup, groups.Single(g => g.Key == "Warmup").Value);
			// The new name is taken, so adding it throws. The old name "Startup" is free again and
			// can be added.
			Assert.Throws<GEException>(() => list.AddAlarmInhibitGroupToContainer("Ctrl1", "Warmup"));
			list.AddAlarmInhibitGroupToContainer("Ctrl1", "Startup");
			list.RemoveAlarmInhibitGroupFromContainer("Ctrl1", startup);
			// After the renamed group is removed, only the second "Startup" group is left in the
			// container.
			Assert.Equal(new[] { "Startup" }, groups.Keys);
		}

		/// <summary>
		/// Rows cover a taken name, a name with a space, and an empty name. Each is refused with a
		/// GEException, and the container still holds only G1.
		/// </summary>
		[Theory]
		[InlineData("G1")]
		[InlineData("bad name")]
		[InlineData("")]
		public void InhibitGroupNameThatIsTakenOrInvalidIsRefused(string name)
		{
			StubSystem sys = NewSystem();
			sys.AddDevice("Ctrl1");
			AlarmInhibitGroupList list = sys.CreateAlarmInhibitGroupList();
			list.UpdateGroupContainers();
			list.AddAlarmInhibitGroupToContainer("Ctrl1", "G1");

			Assert.Throws<GEException>(() => list.AddAlarmInhibitGroupToContainer("Ctrl1", name));

			Assert.Single(list["Ctrl1"].AlarmInhibitGroupDictionary);
		}

		/// <summary>
		/// With no devices there are no containers, so both overloads fail quietly. The name
		/// overload returns null and the object overload returns false.
		/// </summary>
		[Fact]
		public void InhibitGroupForAnUnknownContainerIsNotAdded()
		{
			AlarmInhibitGroupList list = NewSystem().CreateAlarmInhibitGroupList();

			Assert.Null(list.AddAlarmInhibitGroupToContainer("Nope", "G1"));
			Assert.False(list.AddAlarmInhibitGroupToContainer("Nope", new AlarmInhibitGroup("G2", "", null)));
		}

		// ---- access through the interfaces ----

		[Theory]
		[InlineData(AccessRight.System, "AlarmDefinitions")]
		[InlineData(AccessRight.Engineering, "AlarmStateDefinitions")]
		[InlineData(AccessRight.Engineering, "AlarmInhibitGroups")]
		[InlineData(AccessRight.USER_ADMIN, "HmiResources")]
		[InlineData(AccessRight.Authorized_Write, "FormatSpecificationSets")]
		public void InterfaceAddIsRefusedWithoutTheListsRightAndGrantedWithIt(AccessRight right, string list)
		{
			StubSystem sys = NewSystem();
			Func<string, object> add;
			switch (list)
			{
				case "AlarmDefinitions": add = n => sys.AlarmDefinitions.Add(n); break;
				case "AlarmStateDefinitions": add = n => sys.AlarmStateDefinitions.Add(n); break;
				// The inhibit-group list is created once, outside the lambda, so both calls go to
				// the same list.
				case "AlarmInhibitGroups": IAlarmInhibitGroupList groups = sys.CreateAlarmInhibitGroupList(); add = n => groups.Add(n); break;
				case "HmiResources": add = n => sys.HmiResources.Add(n); break;
				default: add = n => sys.FormatSpecificationSets.Add(n); break;
			}

			// The first add has every right, which shows that removing only that one right is what
			// refuses the second add.
			Assert.NotNull(add("Granted"));
			sys.GrantedRights.Remove(right);
			Assert.Null(add("Refused"));
		}

		/// <summary>
		/// After GrantedRights is cleared, every Remove is silently ignored: no exception, and
		/// every entry is still present.
		/// </summary>
		[Fact]
		public void InterfaceRemoveIsRefusedWithoutTheListsRight()
		{
			StubSystem sys = NewSystem();
			sys.AlarmDefinitions.Add("Def");
			sys.AlarmStateDefinitions.Add("State");
			sys.HmiResources.Add("Res");
			IAlarmInhibitGroupList groups = sys.CreateAlarmInhibitGroupList();
			groups.Add("Ctrl");
			sys.GrantedRights.Clear();

			sys.AlarmDefinitions.Remove("Def");
			sys.AlarmStateDefinitions.Remove("State");
			sys.HmiResources.Remove("Res");
			groups.Remove("Ctrl");

			Assert.True(((AlarmDefinitionsList)sys.AlarmDefinitions).Contains("Def"));
			Assert.True(((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).Contains("State"));
			Assert.True(sys.HmiResources.Contains("Res"));
			Assert.Single(groups);
		}

		// ---- sounds ----

		private static ISoundDefinition AddSound(StubSystem sys, string name)
		{
			// Create makes a definition without listing it. The caller names it and adds it under
			// that name, so its key and Name match from the start.
			SoundListContainer sounds = (SoundListContainer)sys.SoundListContainer;
			ISoundDefinition snd = sounds.Create();
			snd.Name = name;
			sounds.SoundList.Add(name, snd);
			return snd;
		}

		/// <summary>
		/// A definition whose SoundType is never set keeps its wave file. Reading a field that does
		/// not belong to a sound's type gives the default for that type, such as Frequency 0 for a
		/// wave sound or an empty WaveFile for a tone. Renaming Horn to Siren moves its key in
		/// SoundList.
		/// </summary>
		[Fact]
		public void SoundsOfEachTypeShowOnlyTheirFieldsAndARenameReKeysTheList()
		{
			StubSystem sys = NewSystem();
			ISoundDefinition horn = AddSound(sys, "Horn");
			ISoundDefinition beep = AddSound(sys, "Beep");
			ISoundDefinition voice = AddSound(sys, "Voice");
			horn.WaveFile = "horn.wav";
			beep.SoundType = SoundType.Tone;
			beep.Frequency = 440;
			beep.RepeatQty = 3;
			voice.SoundType = SoundType.TextToSpeech;

			horn.Name = "Siren";

			SoundListContainer sounds = (SoundListContainer)sys.SoundListContainer;
			Assert.Equal(new[] { "Beep", "Siren", "Voice" }, sounds.SoundReferences.OrderBy(n => n).ToArray());
			Assert.Same(horn, sounds.SoundList["Siren"]);
			Assert.Equal("horn.wav", horn.WaveFile);
			Assert.Equal(0, horn.Frequency);
			Assert.Equal("", beep.WaveFile);
			Assert.Equal(440, beep.Frequency);
			Assert.Equal(3, beep.RepeatQty);
			Assert.Equal(0, voice.Duration);
		}

		/// <summary>
		/// The first row fails because the name is taken. The second fails because the Edit right
		/// is removed. Both throw a GEException with the named resource text and leave the name and
		/// keys as they were.
		/// </summary>
		[Theory]
		[InlineData("Bell", "AddNameInUse")]
		[InlineData("Klaxon", "PropertyNotModifiable")]
		public void SoundRenameOntoATakenNameOrWithoutTheEditRightThrowsAndChangesNothing(string name, string resource)
		{
			StubSystem sys = NewSystem();
			ISoundDefinition horn = AddSound(sys, "Horn");
			AddSound(sys, "Bell");
			if (name == "Klaxon")
				sys.GrantedRights.Remove(AccessRight.Edit);

			GEException e = Assert.Throws<GEException>(() => horn.Name = name);

			Assert.Equal(ExceptionResources.ResourceManager.GetString(resource), e.ExceptionBaseText);
			Assert.Equal("Horn", horn.Name);
			Assert.Equal(new[] { "Bell", "Horn" }, ((SoundListContainer)sys.SoundListContainer).SoundReferences.OrderBy(n => n).ToArray());
		}

		/// <summary>
		/// Accepted bounds, as the rows show: Frequency from 100 to 5000, Duration and Delay from
		/// 100 to 10000, RepeatQty at least 1.
		/// </summary>
		[Theory]
		[InlineData("Frequency", 99, false)]
		[InlineData("Frequency", 100, true)]
		[InlineData("Frequency", 5000, true)]
		[InlineData("Frequency", 5001, false)]
		[InlineData("Duration", 99, false)]
		[InlineData("Duration", 10000, true)]
		[InlineData("Duration", 10001, false)]
		[InlineData("Delay", 99, false)]
		[InlineData("Delay", 10000, true)]
		[InlineData("Delay", 10001, false)]
		[InlineData("RepeatQty", 0, false)]
		[InlineData("RepeatQty", 1, true)]
		public void ToneSettingsOutsideTheirRangeAreRefused(string property, int value, bool accepted)
		{
			ISoundDefinition beep = AddSound(NewSystem(), "Beep");
			beep.SoundType = SoundType.Tone;

			// Setting through reflection wraps the setter's exception in a
			// TargetInvocationException, which is why the refused rows check InnerException.
			Exception e = Record.Exception(() => typeof(ISoundDefinition).GetProperty(property).SetValue(beep, value));

			if (accepted)
			{
				Assert.Null(e);
				Assert.Equal(value, typeof(ISoundDefinition).GetProperty(property).GetValue(beep));
			}
			else
			{
				Assert.IsType<GEException>(e.InnerException);
				// A refused value is not stored, so the property keeps a value other than the
				// rejected one.
				Assert.NotEqual(value, typeof(ISoundDefinition).GetProperty(property).GetValue(beep));
			}
		}

		/// <summary>
		/// The three errors are Horn's blank wave file and two for Beep, one for its Frequency of
		/// 50 and one for its Delay of 20000. Voice adds none. Location index 1 names the sound
		/// list with the system, and index 2 names the definition.
		/// </summary>
		[Fact]
		public void ValidateReportsEachBadSoundAtItsLocation()
		{
			StubSystem sys = NewSystem();
			AddSound(sys, "Horn");
			SoundDefinition beep = (SoundDefinition)AddSound(sys, "Beep");
			beep.SoundType = SoundType.Tone;
			beep.Frequency = 50;
			beep.Delay = 20000;
			AddSound(sys, "Voice").SoundType = SoundType.TextToSpeech;
			IErrorContext context = new ErrorContext();

			Assert.False(((SoundListContainer)sys.SoundListContainer).Validate(ref context));

			ErrorContext.ErrorEntry[] errors = ((ErrorContext)context).Entries.ToArray();
			Assert.Equal(3, errors.Length);
			ErrorContext.ErrorEntry wave = errors.Single(e => e.Message == SymbolConfigResources.SoundDefinitionWaveFileCannotBeBlank);
			Assert.Equal("Sounds:Sys", wave.Location[1]);
			Assert.Equal("SoundDefinition:Horn", wave.Location[2]);
			Assert.Equal(2, errors.Count(e => e.Location[2] == "SoundDefinition:Beep"));
		}

		// ---- format specification sets ----

		private static FormatSpecificationSetList TemperatureSpecs(StubSystem sys, out IFormatSpecification tc, out IFormatSpecification tf)
		{
			// Returns the concrete list with one set "Temperature" holding T_C (Metric, 0 to 100,
			// precision 1) and T_F (English, 32 to 212, precision 0). The tests build on these
			// ranges.
			FormatSpecificationSetList list = (FormatSpecificationSetList)sys.FormatSpecificationSets;
			FormatSpecificationSet set = (FormatSpecificationSet)list.Add("Temperature");
			tc = set.Add("T_C", "Metric", "degC", 0, 100, 1);
			tf = set.Add("T_F", "English", "degF", 32, 212, 0);
			return list;
		}

		/// <summary>
		/// The factors map one spec's min/max onto the other's. m = (212-32)/(100-0) = 1.8 and b =
		/// 32 - 1.8*0 = 32, so 50 becomes 1.8*50+32 = 122 and 100 becomes 212.
		/// </summary>
		[Fact]
		public void SpecsConvertBetweenTheMeasurementSystemsOfASet()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			Variable temp = new Variable("Temp", DataType.Parse("REAL"));
			// The lowercase "t_c" still finds T_C, so lookup by spec name ignores case.
			temp.iFormatSpecification = "t_c";

			double m, b;
			Assert.True(list.GetConversionFactors(tc, tf, out m, out b));
			Assert.Equal(1.8, m, 10);
			Assert.Equal(32, b, 10);
			Assert.Equal(122, list.ConvertValue(temp, 50, tf), 10);
			Assert.Equal(212, list.ConvertValue(temp, 100, tf), 10);
			Assert.Same(tc, list.GetFormatSpecification("T_C"));
		}

		/// <summary>
		/// A spec with a NaN minimum has no range to map from, so GetConversionFactors returns
		/// false and sets both factors to NaN. A variable naming an unknown spec converts to NaN
		/// instead of throwing.
		/// </summary>
		[Fact]
		public void ConversionWithoutARangeOrAKnownSpecGivesNaN()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			IFormatSpecification open = ((FormatSpecificationSet)list["Temperature"]).Add("T_K", "Kelvin", "K", double.NaN, 373, 1);
			Variable temp = new Variable("Temp", DataType.Parse("REAL"));
			temp.iFormatSpecification = "Unknown";

			double m, b;
			Assert.False(list.GetConversionFactors(open, tf, out m, out b));
			Assert.True(double.IsNaN(m) && double.IsNaN(b));
			Assert.True(double.IsNaN(list.ConvertValue(temp, 50, tf)));
		}

		[Fact]
		public void SetsAndSpecsAreRenamedAndMovedBetweenSets()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			// A set's Description is its key in the list, and a spec's MeasurementSystem is its
			// key within its set.
			FormatSpecificationSet temperature = (FormatSpecificationSet)list["Temperature"];
			// Moves re-key through the sets' own members, which need no Authorized_Write.
			sys.GrantedRights.Remove(AccessRight.Authorized_Write);

			temperature.Description = "Heat";
			// Naming a set that does not exist yet moves tf into a new "Fahrenheit" set.
			tf.FormatSpecificationSetName = "Fahrenheit";
			tc.MeasurementSystem = "SI";

			Assert.Null(list["Temperature"]);
			Assert.Same(temperature, list["heat"]);
			Assert.Same(tc, temperature["si"]);
			Assert.Null(temperature["Metric"]);
			// After tf moves out, only tc is left in the renamed set.
			Assert.Single(temperature);
			Assert.Same(tf, ((FormatSpecificationSet)list["Fahrenheit"])["English"]);
			Assert.Equal("Fahrenheit", tf.FormatSpecificationSetName);

			((FormatSpecification)tc).FormatSpecificationSetName = "Fahrenheit";
			Assert.Null(list["Heat"]);
			Assert.Same(tc, ((FormatSpecificationSet)list["Fahrenheit"])["SI"]);
			Assert.Same(tc, list.GetFormatSpecification("T_C"));
		}

		/// <summary>
		/// A measurement name only has to be unique within its set, and the check ignores case, so
		/// "metric" clashes. A spec name has to be unique across all sets, so "t_c" in Pressure
		/// clashes with T_C. Blank spec names, blank measurement names and blank set names are
		/// refused, and the counts show that nothing was added.
		/// </summary>
		[Fact]
		public void SpecsAndSetsRefuseTakenAndBlankNames()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			FormatSpecificationSet temperature = (FormatSpecificationSet)list["Temperature"];
			FormatSpecificationSet pressure = (FormatSpecificationSet)list.Add("Pressure");

			Assert.Equal(ExceptionResources.FormatSpecMeasNameAddNameInUse, Assert.Throws<GEException>(() => temperature.Add("T_X", "metric", "", 0, 1, 0)).ExceptionBaseText);
			Assert.Equal(ExceptionResources.AddNameInUse, Assert.Throws<GEException>(() => pressure.Add("t_c", "Metric", "", 0, 1, 0)).ExceptionBaseText);
			Assert.Empty(pressure);
			Assert.Throws<GEException>(() => pressure.Add("", "Metric", "", 0, 1, 0));
			Assert.Throws<GEException>(() => pressure.Add("P", "", "", 0, 1, 0));
			Assert.Equal(ExceptionResources.NameInUse, Assert.Throws<GEException>(() => pressure.Description = "Temperature").ExceptionBaseText);
			Assert.Equal(ExceptionResources.FormatSpecSetNameInvalid, Assert.Throws<GEException>(() => ((FormatSpecification)tc).FormatSpecificationSetName = "").ExceptionBaseText);
			Assert.Equal(2, temperature.Count);
		}

		[Fact]
		public void CopyToCopiesTheSetsTheListCounts()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			FormatSpecificationSet flow = (FormatSpecificationSet)list.Add("Flow");
			flow.Add("F_L", "Metric", "l/s", 0, 5, 1);
			flow.Add("F_G", "English", "gal/s", 0, 2, 1);

			// ArrayList's constructor sizes itself from Count and fills through CopyTo, so this
			// checks that both agree on the two sets.
			ArrayList copy = new ArrayList(list);

			Assert.Equal(2, copy.Count);
			Assert.Contains(flow, copy.ToArray());
			Assert.Contains(list["Temperature"], copy.ToArray());
		}

		/// <summary>
		/// With a null system the metric spec's values are used, and with "English" the matching
		/// spec in the same set is used. A precision of -1 counts as unset. Units and precision set
		/// on the variable win over the spec, including when the variable has no spec at all. A
		/// null variable throws ArgumentNullException.
		/// </summary>
		[Fact]
		public void ArbritrateTakesTheVariablesSettingsAndFallsBackToTheSpecOfTheAskedSystem()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			Variable temp = new Variable("Temp", DataType.Parse("REAL"));
			temp.iFormatSpecification = "T_C";
			temp.iPrecision = -1;
			FormatSpecGetVarSettingsFlags all = FormatSpecGetVarSettingsFlags.Units | FormatSpecGetVarSettingsFlags.DisplayHighLow | FormatSpecGetVarSettingsFlags.Precision;

			FormatSpecGetVarSettingsResults metric = list.Arbritrate(temp, all, null);
			FormatSpecGetVarSettingsResults english = list.Arbritrate(temp, all, "English");
			temp.iUnits = "K";
			temp.iPrecision = 3;
			FormatSpecGetVarSettingsResults own = list.Arbritrate(temp, all, "English");

			Assert.Equal("degC", metric.Units);
			Assert.Equal(1, metric.Precision);
			Assert.Equal(100, metric.DisplayHigh);
			Assert.Equal("degF", english.Units);
			Assert.Equal(32, english.DisplayLow);
			Assert.Equal(0, english.Precision);
			Assert.Equal("K", own.Units);
			Assert.Equal(3, own.Precision);
			temp.iFormatSpecification = null;
			Assert.Equal("K", list.Arbritrate(temp, all, "English").Units);
			Assert.Throws<ArgumentNullException>(() => list.Arbritrate(null, all, null));
		}

		/// <summary>
		/// Equal min and max (5 and 5) give FormatSpecInvalid with one value. A min above the max
		/// (10 and 5) gives FormatSpecInvalidMinMax with both values. The two temperature specs add
		/// no errors, so there are exactly 2 messages.
		/// </summary>
		[Fact]
		public void ValidateReportsSpecsWhoseMinIsNotBelowTheirMax()
		{
			StubSystem sys = NewSystem();
			IFormatSpecification tc, tf;
			FormatSpecificationSetList list = TemperatureSpecs(sys, out tc, out tf);
			FormatSpecificationSet flow = (FormatSpecificationSet)list.Add("Flow");
			flow.Add("F_Same", "Metric", "l/s", 5, 5, 1);
			flow.Add("F_Reversed", "English", "gal/s", 10, 5, 1);
			IErrorContext context = new ErrorContext();

			Assert.False(list.Validate(ref context));

			string[] messages = ((ErrorContext)context).Entries.Select(e => e.Message).ToArray();
			Assert.Equal(2, messages.Length);
			// ToString is called on the numbers here so the expected text follows the same culture
			// formatting as the code under test.
			Assert.Contains(string.Format(SymbolConfigResources.FormatSpecInvalid, "F_Same", 5.ToString()), messages);
			Assert.Contains(string.Format(SymbolConfigResources.FormatSpecInvalidMinMax, "F_Reversed", 10.ToString(), 5.ToString()), messages);
		}

		// ---- plant areas and HMI resources ----

		[Fact]
		public void PlantAreaTreeGivesItsFullPathsAndContainsOnlyFullPaths()
		{
			PlantAreas areas = (PlantAreas)NewSystem().PlantAreas;
			IPlantAreaCollection top = areas.Areas;
			IPlantArea plant = top.Add("Plant", null);
			IPlantArea hall = plant.Areas.Add("Hall", plant);
			IPlantArea line = hall.Areas.Add("Line1", hall);
			plant.Areas.Add("Yard", plant);

			Assert.Equal(new[] { "Plant", "Plant.Hall", "Plant.Hall.Line1", "Plant.Yard" }, areas.AreaArray());
			Assert.Equal("Plant.Hall.Line1", ((PlantArea)line).FullPath());
			Assert.True(areas.Contains("plant.HALL"));
			Assert.False(areas.Contains("Hall"));
			Assert.Same(hall, ((PlantAreaCollection)plant.Areas).Find("hall"));

			plant.Areas.Remove(hall);
			Assert.Equal(new[] { "Plant", "Plant.Yard" }, areas.AreaArray());
		}

		/// <summary>
		/// Names come back sorted ("Alarm" before "Main") whatever order they were added in. The
		/// indexer, Add's duplicate check and Remove all ignore case.
		/// </summary>
		[Fact]
		public void HmiResourcesAreAddedLookedUpAndRemovedIgnoringCase()
		{
			StubSystem sys = NewSystem();
			HmiResources resources = (HmiResources)sys.HmiResources;
			IHmiResource main = sys.HmiResources.Add("Main");
			sys.HmiResources.Add("Alarm");

			Assert.Same(main, resources["MAIN"]);
			Assert.Equal(new[] { "Alarm", "Main" }, resources.HmiResourceNames);
			Assert.Equal(ExceptionResources.AddNameInUse, Assert.Throws<GEException>(() => resources.Add("alarm")).ExceptionBaseText);

			sys.HmiResources.Remove("main");
			Assert.False(resources.Contains("Main"));
			Assert.Equal(1, resources.Count);
			Assert.Single(resources.Resources);
		}

		/// <summary>
		/// A rename that clashes with another name, ignoring case, throws and leaves both the name
		/// and the keys unchanged. A free name re-keys the resource, so the indexer finds it under
		/// the new name.
		/// </summary>
		[Fact]
		public void HmiResourceRenameOntoATakenNameThrowsAndChangesNothing()
		{
			StubSystem sys = NewSystem();
			HmiResources resources = (HmiResources)sys.HmiResources;
			IHmiResource screen1 = sys.HmiResources.Add("Screen1");
			IHmiResource screen2 = sys.HmiResources.Add("Screen2");

			Assert.Equal(ExceptionResources.AddNameInUse, Assert.Throws<GEException>(() => screen2.Name = "screen1").ExceptionBaseText);

			Assert.Equal("Screen2", screen2.Name);
			Assert.Equal(new[] { "Screen1", "Screen2" }, resources.HmiResourceNames);
			screen2.Name = "Screen3";
			Assert.Same(screen1, resources["Screen1"]);
			Assert.Same(screen2, resources["Screen3"]);
		}
	}
}

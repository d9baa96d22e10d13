/*
 * Tests that the symbol configuration survives XML persistence. One group saves each configuration
 * list of a system, reopens it into a new system on the same directory and compares the values.
 * Other tests cover opening when no file exists, malformed and legacy input, and how alarm-class
 * colours are parsed. The rest export a variable list to a string and import it back, and check
 * how a global imported from a string is renamed when its name is taken. xUnit creates a new
 * instance for each test, so every test gets its own directory, which Dispose removes afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	/// <summary>
	/// Implements IDisposable so that xUnit calls Dispose after each test and the temporary tree is
	/// deleted.
	/// </summary>
	public class XmlTests : IDisposable
	{
		// A working directory that does not exist yet; each Save must create it.
		private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "XmlTests_" + Guid.NewGuid().ToString("N"), "Work");

		public void Dispose()
		{
			// Deletes the GUID-named parent rather than just "Work", so the whole tree goes. The
			// existence check is needed because tests that only open never create the directory,
			// and Directory.Delete would throw on a missing path.
			string root = Path.GetDirectoryName(m_Dir);
			if (Directory.Exists(root))
				Directory.Delete(root, true);
		}

		[Fact]
		public void EverySystemFileSavedThenOpenedIntoAFreshSystemGivesBackItsContent()
		{
			// The device "Ctrl1" is needed because alarm inhibit groups are stored in per-device
			// containers, and the group below is added under that device name.
			StubSystem sys = new StubSystem("S", m_Dir);
			sys.AddDevice("Ctrl1");

			AlarmClasses classes = (AlarmClasses)sys.AlarmClasses;
			AlarmClass pump = (AlarmClass)classes.Add("Pump");
			pump.Priority = 5;
			pump.iDescription = "Pump trips";
			pump.SoundReference = "Horn";
			pump.AlarmBackgroundColor = Color.FromArgb(255, 1, 2, 3);
			pump.BlinkEnabled = true;
			pump.BlinkForegroundColor = Color.Lime;

			// Adds the definition "Tank" and changes only the description of its PARM_NUM_HIGH
			// item, so the other items keep the values a new definition starts with.
			AlarmDefinitionsList defs = (AlarmDefinitionsList)sys.AlarmDefinitions;
			((AlarmDefinitionItem)((AlarmDefinition)defs.Add("Tank")).AlarmParameterDictionary[AlarmParameter.PARM_NUM_HIGH]).AlarmDescription = "Tank high";

			AlarmStateDefinitionsList states = (AlarmStateDefinitionsList)sys.AlarmStateDefinitions;
			((AlarmStateDefinitionItem)states.Add("Mine").AlarmParameterDictionary[AlarmParameter.HiHi]).AlarmState = "VERY HIGH";

			// The list comes from a factory method and is opened before adding. With no file, Open
			// yields a container for "Ctrl1" (the defaults test checks this), and
			// AddAlarmInhibitGroupToContainer puts the group into that container.
			AlarmInhibitGroupList inhibits = sys.CreateAlarmInhibitGroupList();
			inhibits.Open();
			((AlarmInhibitGroup)inhibits.AddAlarmInhibitGroupToContainer("Ctrl1", "G1")).Description = "Group one";

			FormatSpecificationSetList formats = (FormatSpecificationSetList)sys.FormatSpecificationSets;
			((FormatSpecificationSet)formats.Add("Temperature")).Add("T_C", "Metric", "degC", 0, 100, 1);
			formats.SdbMeasurementSystem1 = "Metric";
			// A fixed UTC revision; the reopened list must return exactly this value.
			formats.Revision = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);

			HmiResources hmi = (HmiResources)sys.HmiResources;
			hmi.Add("Main").Description = "Main screen";

			PlantAreas areas = (PlantAreas)sys.PlantAreas;
			// The root area has a null parent. Adding "Hall" with plant as its parent makes the
			// dotted path "Plant.Hall" in AreaArray.
			IPlantArea plant = areas.Areas.Add("Plant", null);
			plant.Areas.Add("Hall", plant);

			SoundListContainer sounds = (SoundListContainer)sys.SoundListContainer;
			// Sounds come from Create but are only stored once they are added to SoundList under
			// their Name. "Wave" sets nothing but its WaveFile.
			SoundDefinition beep = (SoundDefinition)sounds.Create();
			beep.Name = "Beep";
			beep.SoundType = SoundType.Tone;
			beep.Frequency = 440;
			beep.Duration = 200;
			beep.RepeatQty = 3;
			beep.Delay = 300;
			sounds.SoundList.Add(beep.Name, beep);
			SoundDefinition wave = (SoundDefinition)sounds.Create();
			wave.Name = "Wave";
			wave.WaveFile = "horn.wav";
			sounds.SoundList.Add(wave.Name, wave);

			// Each list writes its own file. m_Dir did not exist before this point, so the check
			// below also shows that Save creates the directory.
			classes.Save();
			defs.Save();
			states.Save();
			inhibits.Save();
			formats.Save();
			hmi.Save();
			areas.Save();
			sounds.Save();
			foreach (string file in new[] { "AlarmClasses.xml", "AlarmDefinitions.xml", "AlarmStateDefinitions.xml", "AlarmInhibitGroups.xml",
				"FormatSpecifications.xml", "HmiResources.xml", "PlantAreas.xml", "SoundDefinitions.xml" })
				Assert.True(File.Exists(Path.Combine(m_Dir, file)), file);

			// A second system over the same directory reads everything back. It needs the same
			// device, because inhibit groups are looked up by device container.
			StubSystem back = new StubSystem("S", m_Dir);
			back.AddDevice("Ctrl1");

			AlarmClasses classes2 = (AlarmClasses)back.AlarmClasses;
			classes2.Open();
			AlarmClass pump2 = (AlarmClass)classes2["Pump"];
			// Eleven classes: ten intrinsic ones plus "Pump". The defaults test shows ten, since
			// removing "Trip" and opening with no file leaves nine.
			Assert.Equal(11, classes2.Count);
			Assert.Equal(5, pump2.Priority);
			Assert.Equal("Pump trips", pump2.iDescription);
			Assert.Equal("Horn", pump2.SoundReference);
			// Compared as ARGB ints because Color equality also compares whether a colour is
			// named, and FromArgb gives an unnamed colour.
			Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), pump2.AlarmBackgroundColor.ToArgb());
			// Compared with Color directly, so the colour read back must be the named Lime, not
			// just the same ARGB value.
			Assert.Equal(Color.Lime, pump2.BlinkForegroundColor);
			Assert.True(pump2.BlinkEnabled);
			Assert.False(pump2.IsIntrinsic);
			// "Trip" was never set up here; it is one of the intrinsic classes that every list
			// has.
			Assert.True(((AlarmClass)classes2["Trip"]).IsIntrinsic);

			AlarmDefinitionsList defs2 = (AlarmDefinitionsList)back.AlarmDefinitions;
			defs2.Open();
			// The names are sorted because their order is not specified. The default definition
			// "AnalogAlarmDefault" is kept next to the one added.
			Assert.Equal(new[] { "AnalogAlarmDefault", "Tank" }, defs2.AlarmDefinitionNames.OrderBy(n => n).ToArray());
			AlarmDefinition tank = (AlarmDefinition)defs2["Tank"];
			AlarmDefinitionItem high = (AlarmDefinitionItem)tank.AlarmParameterDictionary[AlarmParameter.PARM_NUM_HIGH];
			Assert.Equal("Tank high", high.AlarmDescription);
			// The class name was never set, so "LVL_5" is the value the new definition's high item
			// started with, carried through save and open.
			Assert.Equal("LVL_5", high.AlarmClassName);
			// A definition holds 30 alarm parameters, not only the one that was changed.
			Assert.Equal(30, tank.AlarmParameterDictionary.Count);

			AlarmStateDefinitionsList states2 = (AlarmStateDefinitionsList)back.AlarmStateDefinitions;
			states2.Open();
			Assert.Equal("VERY HIGH", states2["Mine"].AlarmParameterDictionary[AlarmParameter.HiHi].AlarmState);
			// HiHiHi was not changed, so its starting text "HI HI HI" must come back next to the
			// changed HiHi text.
			Assert.Equal("HI HI HI", states2["Mine"].AlarmParameterDictionary[AlarmParameter.HiHiHi].AlarmState);
			Assert.Equal(12, states2.DefaultAlarmStateDefinition.AlarmParameterDictionary.Count);

			AlarmInhibitGroupList inhibits2 = back.CreateAlarmInhibitGroupList();
			inhibits2.Open();
			// Groups are found by device container first, then by group name.
			AlarmInhibitGroup g1 = (AlarmInhibitGroup)inhibits2["Ctrl1"].AlarmInhibitGroupDictionary["G1"];
			Assert.Equal("Group one", g1.Description);

			FormatSpecificationSetList formats2 = (FormatSpecificationSetList)back.FormatSpecificationSets;
			formats2.Open();
			// The specification is found by its own name across all sets. It remembers the set it
			// belongs to, which is checked below.
			FormatSpecification tc = (FormatSpecification)formats2.GetFormatSpecification("T_C");
			Assert.Equal("Metric", tc.MeasurementSystem);
			Assert.Equal("degC", tc.UnitsDisplayString);
			Assert.Equal(100.0, tc.EngineeringMax);
			Assert.Equal(1, tc.Precision);
			Assert.Equal("Temperature", tc.FormatSpecificationSetName);
			Assert.Equal("Metric", formats2.SdbMeasurementSystem1);
			Assert.Equal(formats.Revision, formats2.Revision);

			HmiResources hmi2 = (HmiResources)back.HmiResources;
			hmi2.Open();
			Assert.Equal("Main screen", hmi2["Main"].Description);

			PlantAreas areas2 = (PlantAreas)back.PlantAreas;
			areas2.Open();
			Assert.Equal(new[] { "Plant", "Plant.Hall" }, areas2.AreaArray());

			SoundListContainer sounds2 = (SoundListContainer)back.SoundListContainer;
			sounds2.Open();
			SoundDefinition beep2 = (SoundDefinition)sounds2.SoundList["Beep"];
			// Five fields are packed into object arrays so one assertion compares them in order:
			// type, frequency, duration, repeat count and delay.
			Assert.Equal(new object[] { SoundType.Tone, 440, 200, 3, 300 }, new object[] { beep2.SoundType, beep2.Frequency, beep2.Duration, beep2.RepeatQty, beep2.Delay });
			Assert.Equal("horn.wav", ((SoundDefinition)sounds2.SoundList["Wave"]).WaveFile);
		}

		[Fact]
		public void SaveLeavesTheFileClosedWhetherWrittenDirectlyOrThroughATemporaryFile()
		{
			// Nothing is added, so each Save writes a list holding only its defaults.
			StubSystem sys = new StubSystem("S", m_Dir);
			((AlarmClasses)sys.AlarmClasses).Save();    // XmlOptions.Direct
			((HmiResources)sys.HmiResources).Save();    // XmlOptions.DEFAULT, written to a .tmp and moved
			((HmiResources)sys.HmiResources).Save();    // replaces the file it wrote before

			// Opening with FileShare.None throws an IOException if any handle to the file is still
			// open, so the empty using block shows that both Save paths released their file.
			foreach (string file in new[] { AlarmClasses.FileName, HmiResources.FileName })
				using (new FileStream(Path.Combine(m_Dir, file), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
			// Exactly two files means no .tmp file is left behind, and the second HmiResources
			// save replaced the first instead of adding a file.
			Assert.Equal(2, Directory.GetFiles(m_Dir).Length);
		}

		[Fact]
		public void OpenWithNoFileKeepsTheDocumentedDefaults()
		{
			StubSystem sys = new StubSystem("S", m_Dir);
			sys.AddDevice("Ctrl1");
			AlarmClasses classes = (AlarmClasses)sys.AlarmClasses;
			// "Trip" is removed before Open. The count of nine below shows that opening with no
			// file does not add intrinsic classes back.
			classes.Remove("Trip");
			classes.Open();
			((AlarmDefinitionsList)sys.AlarmDefinitions).Open();
			((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).Open();
			AlarmInhibitGroupList inhibits = sys.CreateAlarmInhibitGroupList();
			inhibits.Open();
			((FormatSpecificationSetList)sys.FormatSpecificationSets).Open();
			((HmiResources)sys.HmiResources).Open();
			((PlantAreas)sys.PlantAreas).Open();
			((SoundListContainer)sys.SoundListContainer).Open();

			Assert.Equal(9, classes.Count);
			Assert.Equal(new[] { "AnalogAlarmDefault" }, sys.AlarmDefinitions.AlarmDefinitionNames);
			Assert.Equal(new[] { "DefaultAlarmStateDef" }, ((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).AlarmStateDefinitionNames);
			// Even with no file, the inhibit list has an empty container for each device added to
			// the system.
			Assert.Equal(new[] { "Ctrl1" }, inhibits.AlarmInhibitGroupContainerNames);
			Assert.Empty(inhibits["Ctrl1"].AlarmInhibitGroupDictionary);
			Assert.Empty(((FormatSpecificationSetList)sys.FormatSpecificationSets).FormatSpecificationSetNames);
			Assert.Equal(0, ((HmiResources)sys.HmiResources).Count);
			Assert.Equal(new[] { "Plant" }, ((PlantAreas)sys.PlantAreas).AreaArray());
			// After an Open with no file, the root "Plant" exists and accepts children. A new
			// child's Location[3] is "PlantArea:Hall".
			IPlantArea plant = ((PlantAreaCollection)((PlantAreas)sys.PlantAreas).Areas).Find("Plant");
			Assert.Equal("PlantArea:Hall", ((PlantArea)plant.Areas.Add("Hall", plant)).Location[3]);
			Assert.Empty(((SoundListContainer)sys.SoundListContainer).SoundList);
			// None of the Opens created the working directory; opening only reads.
			Assert.False(Directory.Exists(m_Dir));
		}

		[Fact]
		public void MalformedFileThrowsOnOpenExceptForPlantAreasWhichFallBackToPlant()
		{
			Directory.CreateDirectory(m_Dir);
			// The AlarmClass element is never closed, so the XML is not well-formed.
			File.WriteAllText(Path.Combine(m_Dir, AlarmClasses.FileName), "<AlarmClasses><AlarmClass Name=\"A\"></AlarmClasses>");
			// A truncated file; PlantAreas catches the parse failure, while AlarmClasses lets it
			// through.
			File.WriteAllText(Path.Combine(m_Dir, PlantAreas.FileName), "<PlantAreas><PlantAreaPath Path=\"Hall\">");
			StubSystem sys = new StubSystem("S", m_Dir);

			Assert.Throws<System.Xml.XmlException>(() => ((AlarmClasses)sys.AlarmClasses).Open());
			((PlantAreas)sys.PlantAreas).Open();
			Assert.Equal(new[] { "Plant" }, ((PlantAreas)sys.PlantAreas).AreaArray());
		}

		[Fact]
		public void LegacyNoAccessAndDottedPlantPathAreReadInTheirNewForms()
		{
			VariableList list = new VariableList();
			// A legacy Access value of "NoAccess" is read as ReadOnly, and its ControlConstant as
			// ControlConstantNoAccess.
			new XmlTextReaderEx(new StringReader("<Variables><Variable Name=\"a\" DataType=\"INT\" Access=\"NoAccess\" ControlConstant=\"true\" /></Variables>"), null).Import(list);
			// The reader also records "SymbolHasNoAccess" in Global.Values, a static collection
			// shared by every test in the process.
			Assert.True(Global.Values.Contains("SymbolHasNoAccess"));
			Variable a = (Variable)list["a"];
			Assert.Equal(Access.ReadOnly, a.iAccess);
			Assert.Equal(ControlConstant.ControlConstantNoAccess, a.iControlConstant);

			Directory.CreateDirectory(m_Dir);
			// A path with a leading dot is read without the dot, giving "Plant" and its child
			// "Plant.Hall".
			File.WriteAllText(Path.Combine(m_Dir, PlantAreas.FileName), "<PlantAreas><PlantAreaPath Path=\".Plant.Hall\" /></PlantAreas>");
			PlantAreas areas = (PlantAreas)new StubSystem("S", m_Dir).PlantAreas;
			areas.Open();
			Assert.Equal(new[] { "Plant", "Plant.Hall" }, areas.AreaArray());
		}

		[Theory]
		[InlineData("Teal", 0xFF008080)]
		[InlineData("#FF102030", 0xFF102030)]
		[InlineData("rOsE", 0xFFFF0080)]   // special colours, in any case
		public void AlarmClassColourIsReadByNameArgbOrSpecialName(string text, uint argb)
		{
			Directory.CreateDirectory(m_Dir);
			// Writes one class whose background colour is given by the text from each row.
			File.WriteAllText(Path.Combine(m_Dir, AlarmClasses.FileName), "<AlarmClasses><AlarmClass Name=\"C\" AlarmBackgroundColor=\"" + text + "\" /></AlarmClasses>");
			AlarmClasses classes = (AlarmClasses)new StubSystem("S", m_Dir).AlarmClasses;
			classes.Open();
			// The uint is cast to int to match ToArgb. The parameter is not a constant, so the
			// cast wraps: 0xFF008080 (4278222976) becomes 4278222976 − 4294967296 = −16744320.
			Assert.Equal((int)argb, ((AlarmClass)classes["C"]).AlarmBackgroundColor.ToArgb());
		}

		[Fact]
		public void UnknownColourNameAbortsTheOpen()
		{
			Directory.CreateDirectory(m_Dir);
			File.WriteAllText(Path.Combine(m_Dir, AlarmClasses.FileName), "<AlarmClasses><AlarmClass Name=\"C\" AlarmBackgroundColor=\"Pinkish\" /></AlarmClasses>");
			// An unknown colour name makes the whole Open throw a FormatException instead of
			// falling back to a default.
			Assert.Throws<FormatException>(() => ((AlarmClasses)new StubSystem("S", m_Dir).AlarmClasses).Open());
		}

		[Fact]
		public void SymbolListExportedToAStringAndImportedBackKeepsVariablesEnumerationsAndAttributes()
		{
			VariableList list = new VariableList();
			// The third argument is the initial value, read back as iValue "1.5".
			Variable speed = new Variable("Speed", DataType.REAL, "1.5");
			speed.iDescription = "Motor speed";
			speed.iScope = Scope.Global;
			speed.iAccess = Access.ReadWrite;
			speed.iEntryLowLimit = -2.5;
			speed.iEntryHighLimit = 100;
			speed.iUnits = "rpm";
			speed.iDisplayHigh = 120;
			speed.iEgdStatusVariable = true;
			SymAttribute max = (SymAttribute)((AttributeList)speed.Attributes).Add("Max");
			max.iDataType = DataType.INT;
			max.iValue = "7";
			list.Add(speed);
			Variable mode = new Variable("Mode", DataType.INT);
			((EnumerationList)mode.iEnumerations).Add("Off", "0");
			((EnumerationList)mode.iEnumerations).Add("On", "1");
			list.Add(mode);
			Variable arr = new Variable("Arr", DataType.DINT);
			arr.iArrayLength = 3;
			// The value of an array is one comma-separated string, with three elements to match
			// iArrayLength.
			arr.iValue = "1,2,3";
			list.Add(arr);
			list.Add(new Variable("Plain", DataType.BOOL));

			StringWriter text = new StringWriter();
			// The XML is only read after the using block has ended the writer, so all of the
			// output is in the StringWriter.
			using (XmlTextWriterEx writer = new XmlTextWriterEx(text, true))
				writer.Export(list, "Variables");
			string xml = text.ToString();
			// A variable with only a name and a type is written as a self-closing element with
			// just those two attributes, so default values are not written out.
			Assert.Contains("<Variable Name=\"Plain\" DataType=\"BOOL\" />", xml);
			// Variables were added as Speed, Mode, Arr, Plain but are written as Arr, Mode, Plain,
			// Speed, which is sorted by name.
			Assert.True(xml.IndexOf("\"Arr\"") < xml.IndexOf("\"Mode\"") && xml.IndexOf("\"Mode\"") < xml.IndexOf("\"Plain\"")
				&& xml.IndexOf("\"Plain\"") < xml.IndexOf("\"Speed\""));
			// Enumerations keep the order they were added in.
			Assert.True(xml.IndexOf("\"Off\"") < xml.IndexOf("\"On\""));

			VariableList back = new VariableList();
			new XmlTextReaderEx(new StringReader(xml), null).Import(back);
			Variable speed2 = (Variable)back["Speed"];
			Assert.Equal(4, back.Count);
			Assert.Equal("1.5", speed2.iValue);
			Assert.Equal("Motor speed", speed2.iDescription);
			Assert.Equal(Scope.Global, speed2.iScope);
			Assert.Equal(DataType.REAL, speed2.iDataType);
			Assert.Equal(Access.ReadWrite, speed2.iAccess);
			Assert.Equal(-2.5, speed2.iEntryLowLimit);
			Assert.Equal(100.0, speed2.iEntryHighLimit);
			Assert.Equal("rpm", speed2.iUnits);
			Assert.Equal(120.0, speed2.iDisplayHigh);
			Assert.True(speed2.iEgdStatusVariable);
			SymAttribute max2 = (SymAttribute)speed2.Attributes["Max"];
			Assert.Equal(DataType.INT, max2.iDataType);
			Assert.Equal("7", max2.iValue);
			Variable mode2 = (Variable)back["Mode"];
			Assert.Equal("1", mode2.iEnumerations["On"].Value);
			Assert.Equal(2, mode2.iEnumerations.Count);
			Variable arr2 = (Variable)back["Arr"];
			Assert.Equal(3, arr2.iArrayLength);
			Assert.Equal("1,2,3", arr2.iValue);
			// Access was never set on "Plain", so it reads back as ReadOnly with no entry low
			// limit flagged.
			Assert.Equal(Access.ReadOnly, ((Variable)back["Plain"]).iAccess);
			Assert.False(((Variable)back["Plain"]).iHasEntryLowLimit);
		}

		// A controller with globals "x" and "x_1", a block list "Blk" under its root, and the
		// given prompt on the root list.
		private static VariableList BlockUnderRootWithGlobals(StubPromptHandler prompt)
		{
			// The temp path is only a system directory; nothing here is saved.
			StubDevice device = new StubSystem("S", Path.GetTempPath()).AddDevice("C1");
			((IGlobalSymbolList)device.RootList).PromptHandler = prompt;
			Variable x = new Variable("x", DataType.INT);
			// Only "x" is global, but "x_1" still occupies that name, so a rename of "x" goes on
			// to "x_2".
			x.iScope = Scope.Global;
			device.RootList.Add(x);
			device.RootList.Add(new Variable("x_1", DataType.INT));
			VariableList block = new VariableList();
			block.iName = "Blk";
			device.RootList.Add(block);
			return block;
		}

		private static XmlTextReaderEx StringReaderOn(string xml, bool fromString)
		{
			// Only when the "ImportFromString" hint is set does CheckForGlobalCollision check the
			// name; the theory below shows a file import is not checked.
			Hashtable hints = new Hashtable();
			if (fromString)
				hints["ImportFromString"] = true;
			return new XmlTextReaderEx(new StringReader(xml), hints);
		}

		[Fact]
		public void GlobalImportedFromAStringUnderATakenNameIsRenamedAndItsConnectionsFollow()
		{
			// The handler accepts the prompt, so the rename goes ahead.
			StubPromptHandler prompt = new StubPromptHandler(true);
			VariableList block = BlockUnderRootWithGlobals(prompt);
			Variable user = new Variable("user", DataType.INT);
			block.Add(user);
			((IVariable)user).Connection = "x";
			XmlTextReaderEx reader = StringReaderOn("<Variable Name=\"x\" Scope=\"Global\" DataType=\"INT\" />", true);
			// Created under the name "tmp"; Import replaces it with "x" from the XML, which
			// clashes with the root's global.
			StubControllerVariable imported = new StubControllerVariable("tmp", DataType.INT);
			reader.Import(imported);

			// Returns true because it renamed the variable: "x" and "x_1" are taken, so it becomes
			// "x_2".
			Assert.True(SymbolList.CheckForGlobalCollision(block, imported, reader));
			Assert.Equal("x_2", imported.iName);
			block.Add(imported);
			// Uses the rename events kept in the reader's ContextHints to point connections in the
			// block at the new name.
			SymbolList.UpdateReferencesToGlobals(reader.ContextHints, block);

			// Exactly one rename event reached the handler, holding the old name, the new name and
			// the variable renamed.
			XmlImportObjectRenameEvent renamed = (XmlImportObjectRenameEvent)prompt.Events.Cast<object>().Single();
			Assert.Equal(new object[] { "x", "x_2", imported }, new[] { renamed.OldName, renamed.NewName, renamed.Target });
			Assert.Equal("x_2", ((IVariable)user).Connection);
			Assert.Equal("x_2", imported.iName);
		}

		// A global whose name in the global list has its block as prefix keeps its own name plus the suffix.
		[Fact]
		public void PrefixedGlobalImportedFromAStringUnderATakenNameGetsItsOwnNameWithTheSuffix()
		{
			VariableList block = BlockUnderRootWithGlobals(new StubPromptHandler(true));
			Variable temp = new Variable("Temp", DataType.INT);
			temp.iScope = Scope.Global;
			// A global "Temp" already in the block makes the imported "Temp" collide.
			block.Add(temp);
			XmlTextReaderEx reader = StringReaderOn("<Variable Name=\"Temp\" Scope=\"Global\" DataType=\"INT\" />", true);
			StubControllerVariable imported = new StubControllerVariable("tmp", DataType.INT);
			// With GlobalDict prefixing, the name in the global list is "Blk.Temp"; the event uses
			// that form while the variable itself becomes "Temp_1".
			imported.GlobalNamePrefix = GlobalNamePrefixType.GlobalDict;
			reader.Import(imported);

			Assert.True(SymbolList.CheckForGlobalCollision(block, imported, reader));

			Assert.Equal("Temp_1", imported.iName);
			// The same events are also kept in the reader's ContextHints.
			XmlImportObjectRenameEvent renamed = (XmlImportObjectRenameEvent)XmlImportObjectRenameEvent.GetEvents(reader.ContextHints)[0];
			Assert.Equal(new[] { "Blk.Temp", "Blk.Temp_1" }, new[] { renamed.OldName, renamed.NewName });
		}

		[Fact]
		public void RefusedRenamePromptAbortsTheImportWithGlobalVariableNotUnique()
		{
			// This handler refuses the rename prompt.
			VariableList block = BlockUnderRootWithGlobals(new StubPromptHandler(false));
			XmlTextReaderEx reader = StringReaderOn("<Variable Name=\"x\" Scope=\"Global\" DataType=\"INT\" />", true);
			StubControllerVariable imported = new StubControllerVariable("tmp", DataType.INT);
			reader.Import(imported);
			// The result is ignored. The refusal is not thrown here; it is reported only by the
			// next step.
			SymbolList.CheckForGlobalCollision(block, imported, reader);

			// UpdateReferencesToGlobals throws GlobalVariableNotUnique with the original name "x"
			// put into the message.
			GEException ex = Assert.Throws<GEException>(() => SymbolList.UpdateReferencesToGlobals(reader.ContextHints, block));
			Assert.Equal(string.Format(ExceptionResources.GlobalVariableNotUnique, "x"), ex.Message);
		}

		[Theory]
		[InlineData("Global", "x", true, "x_2")]    // collision while importing from a string
		[InlineData("Global", "x", false, "x")]     // a file import is not checked
		[InlineData("LocalScope", "x", true, "x")]  // only globals collide
		[InlineData("Global", "free", true, "free")] // no collision
		public void OnlyAGlobalImportedFromAStringWhoseNameIsTakenIsRenamed(string scope, string name, bool fromString, string expected)
		{
			VariableList block = BlockUnderRootWithGlobals(new StubPromptHandler(true));
			XmlTextReaderEx reader = StringReaderOn("<Variable Name=\"" + name + "\" Scope=\"" + scope + "\" DataType=\"INT\" />", fromString);
			StubControllerVariable imported = new StubControllerVariable("tmp", DataType.INT);
			reader.Import(imported);

			// The method returns true exactly when the name was changed, and GetEvents returns
			// null unless a rename was recorded.
			Assert.Equal(expected != name, SymbolList.CheckForGlobalCollision(block, imported, reader));
			Assert.Equal(expected, imported.iName);
			Assert.Equal(expected != name, XmlImportObjectRenameEvent.GetEvents(reader.ContextHints) != null);
		}

		[Fact]
		public void ImportedGlobalWhoseNameCannotBeModifiedFailsAsLinked()
		{
			VariableList block = BlockUnderRootWithGlobals(new StubPromptHandler(true));
			XmlTextReaderEx reader = StringReaderOn("<Variable Name=\"x\" Scope=\"Global\" DataType=\"INT\" />", true);
			LinkedControllerVariable imported = new LinkedControllerVariable();
			reader.Import(imported);

			// When the name cannot be changed, the check throws at once with the linked message
			// and leaves the name as "x".
			GEException ex = Assert.Throws<GEException>(() => SymbolList.CheckForGlobalCollision(block, imported, reader));
			Assert.Equal(ExceptionResources.GlobalVariableNotUniqueLinked, ex.Message);
			Assert.Equal("x", imported.iName);
		}

		/// <summary>A controller variable whose Name is fixed, as a linked one's is.</summary>
		private class LinkedControllerVariable : StubControllerVariable
		{
			public LinkedControllerVariable() : base("tmp", DataType.INT) { }

			public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
			{
				// The base result is taken first so that every property other than Name keeps its
				// usual modifiable state.
				PropertyModifiableInfo info = base.GetPropertyModifiableInfo(propName, authorizeModify);
				if (propName == "Name")
					return new PropertyModifiableInfo(propName, Modifiable.No);
				return info;
			}
		}
	}
}

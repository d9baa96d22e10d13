/*
 * Tests for search, replace and find-by-location, run on a device's symbol tree and on each
 * system-level list of a stub system. Each test adds its objects to the device's root list or to a
 * system list, then calls Search, Replace or Find and checks the result. Found wraps Search so
 * that every search also checks that the boolean it returns agrees with whether any results were
 * collected. Replace tests read the returned undo record through Changes, which turns each
 * property change into a (property, old, new, level) tuple that Assert.Equal can compare in order.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	public class SearchTests
	{
		/// <summary>
		/// xUnit builds a new instance of the test class for each test, so every test gets its own
		/// stub system, rooted in the temp directory. Objects added by one test never appear in
		/// another test's search.
		/// </summary>
		private readonly StubSystem m_Sys = new StubSystem("S", Path.GetTempPath());
		/// <summary>
		/// Assigned in the constructor because it comes from m_Sys, which must exist first.
		/// </summary>
		private readonly StubDevice m_Device;

		public SearchTests()
		{
			// Most tests work under this one device;
			// FindGivesNothingForAnotherDevicesPathOrARenamedSymbol adds a second device with the
			// same tree to show that paths include the device.
			m_Device = m_Sys.AddDevice("D");
		}

		/// <summary>A symbol with a description and a value, added to a list.</summary>
		private static Symbol AddSymbol(object list, string name, string description, string value)
		{
			// The list parameter is typed object so that both an ISymbolList from AddList and a
			// RootSymbolList can be passed. It is cast to SymbolList before Add, so any other type
			// throws InvalidCastException.
			Symbol sym = new Symbol(name, value);
			sym.iDescription = description;
			((SymbolList)list).Add(sym);
			return sym;
		}

		/// <summary>The objects a search of target for text finds.</summary>
		private static object[] Found(ILocatable target, string text, SearchOptions options)
		{
			SearchResults results = new SearchResults();
			// Every search in these tests uses HowToSearch.Contains, so a match is a substring.
			// The cases below show that case is ignored: "pump" finds "Pump1" and "PUMP" finds
			// "PumpSpeed".
			bool found = target.Search(text, HowToSearch.Contains, options, results);
			// Checks that Search returns true exactly when it added at least one result.
			Assert.Equal(results.Count > 0, found);
			return results.ToArray();
		}

		private static void AssertFound(object[] expected, object[] actual)
		{
			// The length check together with one Contains per expected object makes this an
			// order-free set comparison, given that expected has no duplicates. Without the length
			// check, extra matches would go unnoticed.
			Assert.Equal(expected.Length, actual.Length);
			foreach (object o in expected)
				Assert.Contains(o, actual);
		}

		// Search a symbol tree and each system list.
		[Fact]
		public void SearchFindsExactlyTheMatchingObjectsOfTheTreeAndOfEachSystemList()
		{
			RootSymbolList root = m_Device.RootList;
			ISymbolList area = root.AddList("Area");
			Symbol pump = AddSymbol(area, "Pump1", "", "0");
			Symbol fan = AddSymbol(area, "Fan", "drives the pump", "0");
			AddSymbol(root, "Valve", "", "0");
			Variable speed = new Variable("PumpSpeed", DataType.INT, "0");
			root.Add(speed);
			Symbol heater = AddSymbol(root, "Heater", "", "Pump");
			Variable flow = new Variable("Flow", DataType.INT, "0");
			// PlantArea is set after Add, so the match on "PumpHouse" can come only from the
			// variable's own field.
			root.Add(flow);
			((IVariable)flow).PlantArea = "PumpHouse";

			// Trace for "pump" without options: pump matches by name "Pump1", speed by
			// "PumpSpeed", heater by its value "Pump" and flow by its plant area. fan matches only
			// in its description, and Valve and Area do not match at all.
			AssertFound(new object[] { pump, speed, heater, flow }, Found(root, "pump", SearchOptions.None));
			// With DESCRIPTION, fan's "drives the pump" also counts. The upper-case text finds the
			// same four objects, so matching ignores case.
			AssertFound(new object[] { pump, fan, speed, heater, flow }, Found(root, "PUMP", SearchOptions.DESCRIPTION));

			AlarmClasses classes = (AlarmClasses)m_Sys.AlarmClasses;
			IAlarmClass trip = classes.Add("PumpTrip");
			// The system list is searched as an ILocatable; only "PumpTrip" contains the text.
			AssertFound(new object[] { trip }, Found((ILocatable)m_Sys.AlarmClasses, "pump", SearchOptions.None));

			FormatSpecificationSetList sets = (FormatSpecificationSetList)m_Sys.FormatSpecificationSets;
			IFormatSpecificationSet set = sets.Add("Pump units");
			IFormatSpecification pumpFlow = set.Add("PumpFlow", "Metric", "l/s", 0, 100, 1);
			set.Add("Level", "English", "ft", 0, 30, 1);
			// The set is found by its name "Pump units" and pumpFlow by its own name. "Level"
			// matches neither by name nor by "English" or "ft", so a matching set does not bring
			// in all of its specifications.
			AssertFound(new object[] { set, pumpFlow }, Found((ILocatable)m_Sys.FormatSpecificationSets, "pump", SearchOptions.None));

			PlantAreas areas = (PlantAreas)m_Sys.PlantAreas;
			IPlantArea plant = areas.Areas.Add("Plant", null);
			IPlantArea house = plant.Areas.Add("PumpHouse", plant);
			// "Plant" does not match, yet its child "PumpHouse" is found, so the search descends
			// into nested areas.
			AssertFound(new object[] { house }, Found((ILocatable)m_Sys.PlantAreas, "pump", SearchOptions.None));

			HmiResources resources = (HmiResources)m_Sys.HmiResources;
			IHmiResource panel = resources.Add(new HmiResource(resources, "PumpPanel"));
			resources.Add(new HmiResource(resources, "Overview"));
			// Passed without a cast because the HmiResources property is already usable as an
			// ILocatable here.
			AssertFound(new object[] { panel }, Found(m_Sys.HmiResources, "pump", SearchOptions.None));

			SoundListContainer sounds = (SoundListContainer)m_Sys.SoundListContainer;
			ISoundDefinition horn = AddSound(sounds, "PumpHorn");
			AddSound(sounds, "Bell");
			AssertFound(new object[] { horn }, Found((ILocatable)m_Sys.SoundListContainer, "pump", SearchOptions.None));
		}

		private static ISoundDefinition AddSound(SoundListContainer sounds, string name)
		{
			// Create only builds the definition; it joins the container when it is added to
			// SoundList under its name. The rename test later checks that this key follows a
			// replaced name.
			SoundDefinition def = (SoundDefinition)sounds.Create();
			def.Name = name;
			sounds.SoundList.Add(name, def);
			return def;
		}

		private static Tuple<string, object, object, ChangeEffectLevel> Change(string property, object oldValue, object newValue, ChangeEffectLevel level)
		{
			// Tuple equality compares its items, so arrays of these tuples compare element by
			// element in Assert.Equal.
			return Tuple.Create(property, oldValue, newValue, level);
		}

		/// <summary>The (property, old, new, level) entries of an undo record.</summary>
		private static Tuple<string, object, object, ChangeEffectLevel>[] Changes(IUndoRecord record)
		{
			// The cast requires a single property-change record; an UndoRecord_Multiple would
			// throw here. ChangedValues is read in order, and the tests assert that order.
			return ((UndoRecord_PropertyChange)record).ChangedValues
				.Select(c => Change(c.PropertyName, c.OldValue, c.NewValue, c.ChangeLevel)).ToArray();
		}

		// Replace in a symbol tree, with the undo record and the change level.
		[Fact]
		public void ReplaceChangesNamesDescriptionsAndValuesAndRecordsEachChange()
		{
			RootSymbolList root = m_Device.RootList;
			ISymbolList area = root.AddList("Area");
			Symbol pump = AddSymbol(area, "Pump1", "Pump motor", "Pump");
			Symbol pump2 = AddSymbol(area, "Pump2", "", "");

			IUndoRecord undo;
			ChangeEffectLevel level;
			// With DESCRIPTION, names, descriptions and values are all replaced. pump has "Pump"
			// in all three fields, while pump2 has it only in its name.
			Assert.True(root.Replace("pump", "Fan", HowToSearch.Contains, SearchOptions.DESCRIPTION, new SearchResults(), out undo, out level));

			// The list is re-keyed under the new names and the old key reads as null.
			Assert.Same(pump, area["Fan1"]);
			Assert.Same(pump2, area["Fan2"]);
			Assert.Null(area["Pump1"]);
			Assert.Equal("Fan motor", pump.iDescription);
			Assert.Equal("Fan", pump.iValue);
			// The value change has level DOWNLOAD and the name changes have PROJECT; the overall
			// level is DOWNLOAD.
			Assert.Equal(ChangeEffectLevel.DOWNLOAD, level);

			// Two symbols changed, so their records come back wrapped in one UndoRecord_Multiple.
			// Compare ReplaceSkipsANameTheDeviceRefuses, where one changed symbol gives a bare
			// record.
			UndoRecord_Multiple all = Assert.IsType<UndoRecord_Multiple>(undo);
			// Single also proves that each target has exactly one record, even with three changed
			// fields.
			UndoRecord_PropertyChange first = all.UndoRecords.Cast<UndoRecord_PropertyChange>().Single(r => r.Target == pump);
			Assert.Equal(new[]
			{
				Change("Name", "Pump1", "Fan1", ChangeEffectLevel.PROJECT),
				Change("Description", "Pump motor", "Fan motor", ChangeEffectLevel.PROJECT),
				Change("Value", "Pump", "Fan", ChangeEffectLevel.DOWNLOAD)
			}, Changes(first));
			UndoRecord_PropertyChange second = all.UndoRecords.Cast<UndoRecord_PropertyChange>().Single(r => r.Target == pump2);
			Assert.Equal(new[] { Change("Name", "Pump2", "Fan2", ChangeEffectLevel.PROJECT) }, Changes(second));
			// A replace that changes only a name needs a project save.
			Assert.True(pump2.Replace("Fan2", "Fan3", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));
			// pump2 is named "Fan2" by now, so this replace touches only its name.
			Assert.Equal(ChangeEffectLevel.PROJECT, level);
		}

		// An object's Location, handed to Find on its container, gives back the object.
		[Fact]
		public void FindByLocationGivesBackTheObjectInTreesAndSystemLists()
		{
			RootSymbolList root = m_Device.RootList;
			// The symbols sit two lists below the root, so Find must follow the path through more
			// than one level.
			SymbolList inner = (SymbolList)((SymbolList)root.AddList("Area")).AddList("Line");
			Symbol pump = AddSymbol(inner, "Pump1", "", "");
			Variable speed = new Variable("Speed", DataType.INT, "0");
			inner.Add(speed);
			Assert.Same(pump, root.Find(pump.Location, 2));
			Assert.Same(speed, root.Find(speed.Location, 2));
			// A list can be found by its own location, just like a leaf symbol.
			Assert.Same(inner, root.Find(inner.Location, 2));

			AlarmClass trip = (AlarmClass)((AlarmClasses)m_Sys.AlarmClasses).Add("Interlock");
			Assert.Same(trip, ((AlarmClasses)m_Sys.AlarmClasses).Find(trip.Location, 2));

			FormatSpecificationSetList sets = (FormatSpecificationSetList)m_Sys.FormatSpecificationSets;
			FormatSpecificationSet set = (FormatSpecificationSet)sets.Add("Units");
			Assert.Same(set, sets.Find(set.Location, 2));
			FormatSpecification spec = (FormatSpecification)set.Add("T_C", "SI", "degC", 0, 100, 1);
			// A specification is looked up on its own set rather than on the set list.
			Assert.Same(spec, set.Find(spec.Location, 3));

			PlantAreas areas = (PlantAreas)m_Sys.PlantAreas;
			PlantArea plant = (PlantArea)areas.Areas.Add("Plant", null);
			// The top-level area gets its RootContainer set before its location is used. The child
			// "Hall" below is found without this step.
			plant.RootContainer = areas;
			Assert.Same(plant, areas.Find(plant.Location, 2));
			PlantArea hall = (PlantArea)plant.Areas.Add("Hall", plant);
			Assert.Same(hall, areas.Find(hall.Location, 2));

			HmiResources resources = (HmiResources)m_Sys.HmiResources;
			HmiResource panel = (HmiResource)resources.Add(new HmiResource(resources, "Panel"));
			Assert.Same(panel, resources.Find(panel.Location, 2));

			SoundListContainer sounds = (SoundListContainer)m_Sys.SoundListContainer;
			SoundDefinition horn = (SoundDefinition)AddSound(sounds, "Horn");
			Assert.Same(horn, sounds.Find(horn.Location, 2));
		}

		// A name the device refuses is skipped quietly; the other fields are still replaced.
		[Fact]
		public void ReplaceSkipsANameTheDeviceRefusesAndStillReplacesTheValue()
		{
			// Without Edit, the device refuses renames; the value can still be changed.
			m_Device.GrantedRights.Remove(AccessRight.Edit);
			SymbolList area = (SymbolList)m_Device.RootList.AddList("Area");
			Symbol pump = AddSymbol(area, "Pump1", "", "Pump");
			AddSymbol(area, "Pump2", "", "");

			IUndoRecord undo;
			ChangeEffectLevel level;
			// Replace still returns true because pump's value changed, even though neither name
			// did.
			Assert.True(area.Replace("Pump", "Fan", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			// Both names are unchanged. Sorting makes the check independent of the order GetNames
			// returns.
			Assert.Equal(new[] { "Pump1", "Pump2" }, area.GetNames().OrderBy(n => n));
			Assert.Equal("Fan", pump.iValue);
			// Pump2 has an empty value, so nothing about it changes and it contributes no undo
			// record.
			Assert.Equal(ChangeEffectLevel.DOWNLOAD, level);
			// Only the symbol whose value changed hands back a record, and it is not wrapped.
			Assert.Same(pump, Assert.IsType<UndoRecord_PropertyChange>(undo).Target);
		}

		[Fact]
		public void AlarmClassReplaceRecordsTheOldSoundReference()
		{
			AlarmClass interlock = (AlarmClass)((AlarmClasses)m_Sys.AlarmClasses).Add("Interlock");
			interlock.SoundReference = "Horn1";

			IUndoRecord undo;
			ChangeEffectLevel level;
			// Replace on an alarm class also covers its SoundReference field.
			Assert.True(interlock.Replace("Horn", "Siren", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			Assert.Equal("Siren1", interlock.SoundReference);
			// "Horn1" becomes "Siren1", and this change is recorded with level Graphics.
			Assert.Equal(new[] { Change("SoundReference", "Horn1", "Siren1", ChangeEffectLevel.Graphics) }, Changes(undo));
			Assert.Equal(ChangeEffectLevel.Graphics, level);
		}

		// Symbol.Search passes its full name as a field that is not editable, so with
		// ModifiableOnly a symbol matched only through its list's name is not found.
		[Theory]
		[InlineData(SearchOptions.None, 2)]
		[InlineData(SearchOptions.ModifiableOnly, 1)]
		public void AListWhoseNameMatchesIsFoundItselfAndItsChildrenOnlyThroughTheirFullName(SearchOptions options, int expected)
		{
			SymbolList area = (SymbolList)m_Device.RootList.AddList("PumpArea");
			AddSymbol(area, "Motor", "", "");

			// The search starts from the root, so the list "PumpArea" itself is a candidate.
			object[] found = Found(m_Device.RootList, "pump", options);

			// Trace: without options, the list matches by name and "Motor" matches through its
			// full name "PumpArea.Motor", giving 2. With ModifiableOnly, only the list is found,
			// giving 1.
			Assert.Equal(expected, found.Length);
			Assert.Contains(area, found);
		}

		[Theory]
		[InlineData("BOOL", false)]
		[InlineData("INT", true)]
		public void ValuesAreSearchedExceptBoolValues(string type, bool expected)
		{
			// The type arrives as a string because attribute arguments must be constants; it is
			// parsed here. The name "V" cannot contain "1", so only the value can match.
			Variable flag = new Variable("V", DataType.Parse(type), "1");
			m_Device.RootList.Add(flag);

			// "1" is found in an INT value but not in a BOOL value.
			Assert.Equal(expected, Found(m_Device.RootList, "1", SearchOptions.None).Contains(flag));
		}

		// Each Location getter hands out a new locator, so asking a child for its location does
		// not grow its container's.
		[Fact]
		public void LocationsAreFreshAndEndInTheObjectsOwnId()
		{
			SymbolList area = (SymbolList)m_Device.RootList.AddList("Area");
			Symbol pump = AddSymbol(area, "Pump1", "", "");
			// Captured before any child location is read.
			Locator before = area.Location;

			// The symbol's locator ends in its own type and name, and reading one entry past the
			// end gives null.
			Assert.Equal("Symbol:Pump1", pump.Location[4]);
			Assert.Null(pump.Location[5]);
			// A locator read after the child's Location was used still equals the one captured
			// first, so reading the child did not change the container's.
			Assert.True(area.Location == before);
			// The area's locator is one entry shorter than its child's.
			Assert.Null(area.Location[4]);
		}

		// Find compares the whole path: the same IDs under another device, or a name no longer
		// in the list, give nothing back.
		[Fact]
		public void FindGivesNothingForAnotherDevicesPathOrARenamedSymbol()
		{
			StubDevice other = m_Sys.AddDevice("E");
			Symbol mine = AddSymbol(m_Device.RootList.AddList("Area"), "Pump1", "", "");
			Symbol theirs = AddSymbol(other.RootList.AddList("Area"), "Pump1", "", "");
			Locator old = mine.Location;

			// The symbol under device E has the same list and symbol names, but D's root does not
			// find it because the device is part of the path.
			Assert.Null(m_Device.RootList.Find(theirs.Location, 2));
			Assert.Same(theirs, other.RootList.Find(theirs.Location, 2));
			((ISymbol)mine).Name = "Fan1";
			// The old locator still holds "Pump1"; after the rename that key is gone, so Find
			// gives null.
			Assert.Null(m_Device.RootList.Find(old, 2));
		}

		// A sound rename re-keys the container; a name already taken, or a name the user may not
		// modify, is skipped.
		[Theory]
		[InlineData(false, true)]
		[InlineData(true, true)]
		[InlineData(false, false)]
		public void SoundReplaceRenamesAndReKeysUnlessTheNameIsTakenOrNotModifiable(bool taken, bool granted)
		{
			SoundListContainer sounds = (SoundListContainer)m_Sys.SoundListContainer;
			SoundDefinition horn = (SoundDefinition)AddSound(sounds, "Horn1");
			if (taken)
				AddSound(sounds, "Siren1");
			// Clearing every right on the system covers the case where the user may not modify the
			// sound.
			if (!granted)
				m_Sys.GrantedRights.Clear();

			IUndoRecord undo;
			ChangeEffectLevel level;
			// Three cases: free name with rights renames; a taken "Siren1" is skipped; no rights
			// is skipped. Only the first returns true.
			bool renamed = !taken && granted;
			Assert.Equal(renamed, horn.Replace("Horn", "Siren", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			Assert.Equal(renamed ? "Siren1" : "Horn1", horn.Name);
			// The container key matches the name in every case: re-keyed after a rename, untouched
			// after a skip.
			Assert.Same(horn, sounds.SoundList[horn.Name]);
			if (renamed)
				Assert.Equal(new[] { Change("Name", "Horn1", "Siren1", ChangeEffectLevel.PreValidate) }, Changes(undo));
			else
				Assert.Null(undo);
		}

		[Fact]
		public void FormatSpecificationReplaceReKeysItsMeasurementSystem()
		{
			IFormatSpecificationSet set = ((FormatSpecificationSetList)m_Sys.FormatSpecificationSets).Add("Temperature");
			FormatSpecification spec = (FormatSpecification)set.Add("T_C", "Metric", "degC", 0, 100, 1);

			IUndoRecord undo;
			ChangeEffectLevel level;
			// The measurement system "Metric" contains the search text, so it is the field
			// replaced.
			Assert.True(spec.Replace("Metric", "SI", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			// The set is indexed by measurement system, and the spec is now found under "SI".
			Assert.Same(spec, ((FormatSpecificationSet)set)["SI"]);
			Assert.Equal(new[] { Change("MeasurementSystem", "Metric", "SI", ChangeEffectLevel.InvalidateDisplay) }, Changes(undo));
			Assert.Equal(ChangeEffectLevel.InvalidateDisplay, level);
		}

		[Fact]
		public void PlantAreaReplaceRefusesANameASiblingHas()
		{
			IPlantArea plant = ((PlantAreas)m_Sys.PlantAreas).Areas.Add("Plant", null);
			PlantArea pump = (PlantArea)plant.Areas.Add("PumpHouse", plant);
			plant.Areas.Add("FanHouse", plant);

			IUndoRecord undo;
			ChangeEffectLevel level;
			// "PumpHouse" would become "fanHouse", which differs from its sibling "FanHouse" only
			// in case. Unlike the sound case, which is skipped, this throws.
			GEException ex = Assert.Throws<GEException>(() => pump.Replace("Pump", "fan", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			Assert.Equal(ExceptionResources.AddNameInUse, ex.ExceptionBaseText);
			// The name stays unchanged after the refusal.
			Assert.Equal("PumpHouse", pump.Name);
		}

		// A variable's own fields are replaced as well, into the same undo record as its name.
		[Fact]
		public void VariableReplaceMergesItsOwnFieldsIntoOneUndoRecord()
		{
			Variable speed = new Variable("PumpSpeed", DataType.INT, "0");
			m_Device.RootList.Add(speed);
			IVariable v = speed;
			v.PlantArea = "PumpHouse";
			v.HmiResource = "PumpPanel";

			IUndoRecord undo;
			ChangeEffectLevel level;
			Assert.True(m_Device.RootList.Replace("Pump", "Fan", HowToSearch.Contains, SearchOptions.None, new SearchResults(), out undo, out level));

			// The variable is re-keyed in the root list under "FanSpeed".
			Assert.Same(speed, m_Device.RootList["FanSpeed"]);
			Assert.Equal("FanHouse", v.PlantArea);
			Assert.Equal("FanPanel", v.HmiResource);
			// Changes is applied to undo directly, so the name, plant area and HMI resource
			// changes share one record, in this order. A Multiple record would fail the cast.
			Assert.Equal(new[] { "Name", "PlantArea", "HmiResource" }, Changes(undo).Select(c => c.Item1));
			// No value changed, so the level stays PROJECT.
			Assert.Equal(ChangeEffectLevel.PROJECT, level);
		}
	}
}

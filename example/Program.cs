/*
 * Builds a system through StubSystem with one device, Ctrl1, and fills its alarm classes, sounds,
 * format specification sets, plant areas and HMI resources. It adds three variables to the
 * device's root list, validates them into one ErrorContext and prints each error. It then saves
 * every system list and the inhibit groups into the folder and opens them into a second StubSystem
 * on the same folder. Each Save must come before the matching Open, since the second system reads
 * only what is on disk. Last, it prints the reopened names and converts 50 from the "TempC"
 * specification to "TempF".
 */
using System;
using System.IO;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;

namespace QuataTro.Config.Symbols.Example
{
	/// <summary>
	/// Sets up a system through the host stand-ins, validates a device's variables, saves the
	/// system lists, opens them into a second system and converts a value between two measurement
	/// systems.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// The first argument names the folder; without one, a new folder under the temp path
			// is used, named with a GUID in "N" form (32 hex digits, no dashes), so each run
			// starts empty.
			string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SymbolsExample-" + Guid.NewGuid().ToString("N"));
			// CreateDirectory does nothing when the folder already exists, so a folder given as an
			// argument may be reused.
			Directory.CreateDirectory(folder);
			Console.WriteLine("Folder: " + folder);

			StubSystem sys = new StubSystem("Plant1", folder);
			StubDevice ctrl = sys.AddDevice("Ctrl1");

			// The system lists.
			IAlarmClass process = sys.AlarmClasses.Add("Process");
			process.Priority = 10;
			SoundListContainer sounds = (SoundListContainer)sys.SoundListContainer;
			ISoundDefinition horn = sounds.Create();
			horn.Name = "Horn";
			// Horn goes into SoundList under the name set just above, and that key is what the
			// class's SoundReference "Horn" names.
			sounds.SoundList.Add(horn.Name, horn);
			horn.SoundType = SoundType.Tone;
			horn.Frequency = 440;
			process.SoundReference = "Horn";
			IFormatSpecificationSet temperature = sys.FormatSpecificationSets.Add("Temperature");
			// Both specifications sit in the set "Temperature" but differ in measurement system:
			// "Metric" with 0 to 100 degC and "English" with 32 to 212 degF, each with precision
			// 1.
			IFormatSpecification celsius = temperature.Add("TempC", "Metric", "degC", 0, 100, 1);
			IFormatSpecification fahrenheit = temperature.Add("TempF", "English", "degF", 32, 212, 1);
			IPlantArea plant = ((PlantAreas)sys.PlantAreas).Areas.Add("Boilers", null);
			// Boiler1 is added with plant as its parent, and Level refers to it below as
			// "Boilers.Boiler1".
			plant.Areas.Add("Boiler1", plant);
			sys.HmiResources.Add("Operator");

			// A device symbol list.
			Variable level = new Variable("Level", DataType.REAL, "50");
			ctrl.RootList.Add(level);
			((ISymbol)level).Scope = Scope.GlobalScope;
			IVariable ilevel = level;
			// The variable refers to list entries only by name: "TempC", the plant area path and
			// the alarm class "Process".
			ilevel.FormatSpecification = "TempC";
			ilevel.PlantArea = "Boilers.Boiler1";
			ilevel.IsAlarm = true;
			ilevel.AlarmClass = "Process";
			Variable levelCopy = new Variable("LevelCopy", DataType.REAL);
			// LevelCopy has no initial value, and the next line connects it to Level by name.
			ctrl.RootList.Add(levelCopy);
			((IVariable)levelCopy).Connection = "Level";
			Variable flow = new Variable("Flow", DataType.DINT, "12");
			// The next line gives Flow the HMI resource "Missing", which is not among the added
			// resources; only "Operator" was added.
			ctrl.RootList.Add(flow);
			((IVariable)flow).HmiResource = "Missing";

			// All three variables report into this one context, so Errors is their total and
			// Entries keeps the order of reporting.
			ErrorContext errors = new ErrorContext();
			foreach (Variable v in new Variable[] { level, levelCopy, flow })
				v.Validate(errors);
			Console.WriteLine("Validation: {0} error(s)", errors.Errors);
			foreach (ErrorContext.ErrorEntry e in errors.Entries)
				Console.WriteLine("  {0} at {1}: {2}", e.ErrorType, e.Location, e.Message);

			// Save every system list, then open them into a second system on the same folder.
			AlarmInhibitGroupList groups = sys.CreateAlarmInhibitGroupList();
			groups.UpdateGroupContainers();
			groups.AddAlarmInhibitGroupToContainer("Ctrl1", "Startup");
			((AlarmClasses)sys.AlarmClasses).Save();
			((AlarmDefinitionsList)sys.AlarmDefinitions).Save();
			((AlarmStateDefinitionsList)sys.AlarmStateDefinitions).Save();
			((FormatSpecificationSetList)sys.FormatSpecificationSets).Save();
			((HmiResources)sys.HmiResources).Save();
			((PlantAreas)sys.PlantAreas).Save();
			((SoundListContainer)sys.SoundListContainer).Save();
			// Every list is saved here, before any Open below reads the same folder.
			groups.Save();

			StubSystem reopened = new StubSystem("Plant1", folder);
			// The reopened system gets the same device name, because the inhibit groups are read
			// back below under the container "Ctrl1".
			reopened.AddDevice("Ctrl1");
			((AlarmClasses)reopened.AlarmClasses).Open();
			((AlarmDefinitionsList)reopened.AlarmDefinitions).Open();
			((AlarmStateDefinitionsList)reopened.AlarmStateDefinitions).Open();
			((FormatSpecificationSetList)reopened.FormatSpecificationSets).Open();
			((HmiResources)reopened.HmiResources).Open();
			((PlantAreas)reopened.PlantAreas).Open();
			((SoundListContainer)reopened.SoundListContainer).Open();
			AlarmInhibitGroupList reopenedGroups = reopened.CreateAlarmInhibitGroupList();
			reopenedGroups.Open();

			Console.WriteLine("Reopened:");
			Console.WriteLine("  Alarm classes: " + string.Join(", ", reopened.AlarmClasses.AlarmClassNames));
			Console.WriteLine("  Sounds: " + string.Join(", ", reopened.SoundListContainer.SoundReferences));
			Console.WriteLine("  Format specifications: " + string.Join(", ", reopened.FormatSpecificationSets.FlatFormatSpecificationNames));
			Console.WriteLine("  Plant areas: " + string.Join(", ", reopened.PlantAreas.AreaArray()));
			Console.WriteLine("  HMI resources: " + string.Join(", ", reopened.HmiResources.HmiResourceNames));
			// The container's group names are copied from the dictionary keys into an array for
			// string.Join.
			Console.WriteLine("  Inhibit groups of Ctrl1: " + string.Join(", ", new System.Collections.Generic.List<string>(reopenedGroups["Ctrl1"].AlarmInhibitGroupDictionary.Keys).ToArray()));

			// Convert the variable's value from its measurement system into the other one.
			FormatSpecificationSetList specs = (FormatSpecificationSetList)reopened.FormatSpecificationSets;
			// Level still names "TempC", and the target is looked up in the reopened list, so the
			// conversion uses the specifications read back from the folder.
			double converted = specs.ConvertValue(ilevel, 50, specs.GetFormatSpecification("TempF"));
			Console.WriteLine("Level 50 degC = {0} degF", converted);
			// Returns 0 however many validation errors were printed.
			return 0;
		}
	}
}

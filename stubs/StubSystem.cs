// Stand-in for the host configuration tool: the system object (ISystem) that the tool hands the
// library. It is not the tool; it holds only what the library calls.
using System;
using System.Collections;
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols.Stubs
{
	/// <summary>
	/// A system with a working folder, a set of granted rights (all of them unless its user takes
	/// some away), its devices, and its system-level lists as the library's own classes.
	/// </summary>
	public class StubSystem : ISystem
	{
		private readonly string m_Name;
		private readonly string m_WorkingDirectory;
		private readonly List<StubDevice> m_Devices = new List<StubDevice>();
		private readonly HashSet<AccessRight> m_GrantedRights;
		private bool m_SdbEnable;
		private readonly IAlarmClasses m_AlarmClasses;
		private readonly IAlarmDefinitionsList m_AlarmDefinitions;
		private readonly IAlarmStateDefinitionsList m_AlarmStateDefinitions;
		private readonly IFormatSpecificationSetList m_FormatSpecificationSets;
		private readonly IHmiResources m_HmiResources;
		private readonly IPlantAreas m_PlantAreas;
		private readonly ISoundListContainer m_SoundListContainer;

		public StubSystem(string name, string workingDirectory)
		{
			m_Name = name;
			m_WorkingDirectory = workingDirectory;
			m_GrantedRights = new HashSet<AccessRight>((AccessRight[])Enum.GetValues(typeof(AccessRight)));
			SdbEnable = true;
			m_AlarmClasses = new AlarmClasses(this);
			m_AlarmDefinitions = new AlarmDefinitionsList(this);
			m_AlarmStateDefinitions = new AlarmStateDefinitionsList(this);
			m_FormatSpecificationSets = new FormatSpecificationSetList(this);
			m_HmiResources = new HmiResources(this);
			m_PlantAreas = new PlantAreas(this);
			m_SoundListContainer = new SoundListContainer(this);
		}

		/// <summary>The rights the user has now; CanAccess answers from them.</summary>
		public HashSet<AccessRight> GrantedRights { get { return m_GrantedRights; } }

		/// <summary>Adds a controller device to the system.</summary>
		public StubDevice AddDevice(string name)
		{
			StubDevice device = new StubDevice(this, name);
			m_Devices.Add(device);
			return device;
		}

		/// <summary>An inhibit-group list over the system's controller devices.</summary>
		public AlarmInhibitGroupList CreateAlarmInhibitGroupList()
		{
			return new AlarmInhibitGroupList(this);
		}

		public string Name { get { return m_Name; } }
		public string WorkingDirectory { get { return m_WorkingDirectory; } }
		public IEnumerable Devices { get { return m_Devices; } }
		public bool SdbEnable { get { return m_SdbEnable; } set { m_SdbEnable = value; } }
		public object Protection { get { return GrantedRights; } }

		public IAlarmClasses AlarmClasses { get { return m_AlarmClasses; } }
		public IAlarmDefinitionsList AlarmDefinitions { get { return m_AlarmDefinitions; } }
		public IAlarmStateDefinitionsList AlarmStateDefinitions { get { return m_AlarmStateDefinitions; } }
		public IFormatSpecificationSetList FormatSpecificationSets { get { return m_FormatSpecificationSets; } }
		public IHmiResources HmiResources { get { return m_HmiResources; } }
		public IPlantAreas PlantAreas { get { return m_PlantAreas; } }
		public ISoundListContainer SoundListContainer { get { return m_SoundListContainer; } }

		public bool CanAccess(AccessRight right, bool authorize)
		{
			return GrantedRights.Contains(right);
		}

		public Locator Location
		{
			get { return new Locator().Add("System:" + m_Name); }
		}

		// The system itself is not searched, replaced or found; its lists are.
		public ILocatable Find(Locator loc, int index)
		{
			return loc[index] == "System:" + m_Name ? this : null;
		}

		public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			return false;
		}

		public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			undoRecord = null;
			changeEffect = ChangeEffectLevel.None;
			return false;
		}
	}
}

// Stand-in for the host configuration tool: a controller device (IDevice) of the system, with its
// root symbol list. It is not the tool; it holds only what the library calls.
using System;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Config.Symbols.Stubs
{
	/// <summary>A controller with its own granted rights, EGD pages and root symbol list.</summary>
	public class StubDevice : IDevice, ISystemComponent, IDeviceInfo, IEgdConfig, IDeviceInternal
	{
		private readonly StubSystem m_System;
		private readonly string m_Name;
		private readonly HashSet<AccessRight> m_GrantedRights;
		private readonly List<string> m_ProducedPages;
		private bool m_SupportsAnalogAlarms;
		private readonly RootSymbolList m_RootList;

		public StubDevice(StubSystem system, string name)
		{
			m_System = system;
			m_Name = name;
			m_GrantedRights = new HashSet<AccessRight>((AccessRight[])Enum.GetValues(typeof(AccessRight)));
			m_ProducedPages = new List<string>();
			m_RootList = new DeviceRootSymbolList(this);
			SupportsAnalogAlarms = true;
		}

		/// <summary>The rights the user has on this device now; CanAccess answers from them.</summary>
		public HashSet<AccessRight> GrantedRights { get { return m_GrantedRights; } }

		/// <summary>The EGD pages this controller produces.</summary>
		public List<string> ProducedPages { get { return m_ProducedPages; } }

		/// <summary>Whether the controller has analog alarms; it has unless its user says not.</summary>
		public bool SupportsAnalogAlarms { get { return m_SupportsAnalogAlarms; } set { m_SupportsAnalogAlarms = value; } }

		/// <summary>The device's root symbol list.</summary>
		public RootSymbolList RootList { get { return m_RootList; } }

		public string Name { get { return m_Name; } }
		public ComponentType DeviceType { get { return ComponentType.Controller; } }
		public ISystem TheSystem { get { return m_System; } }
		public IEgdConfig EgdConfig { get { return this; } }
		public string[] ProducedPageNames { get { return ProducedPages.ToArray(); } }

		public Locator Location
		{
			get { return m_System.Location.Add("Device:" + m_Name); }
		}

		public bool CanAccess(AccessRight right, bool authorize)
		{
			return GrantedRights.Contains(right);
		}

		/// <summary>Nothing of this device is demand-loaded, so there is nothing to load.</summary>
		public void LoadAllDemandLoadObjects(ref bool loaded)
		{
		}

		/// <summary>The root symbol list of a controller: it knows its device and system.</summary>
		private class DeviceRootSymbolList : RootSymbolList, IControllerRootSymbolListInternal
		{
			private readonly StubDevice m_Device;

			public DeviceRootSymbolList(StubDevice device)
			{
				m_Device = device;
			}

			public override IDevice iDevice
			{
				get { return m_Device; }
			}

			public ISystem TheSystem
			{
				get { return m_Device.TheSystem; }
			}
		}
	}
}

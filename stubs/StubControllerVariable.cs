// Stand-in for the host configuration tool: a controller variable of one of the tool's own
// libraries (IControllerVariable), as an import hands it to the library. It is not the tool.
using QuataTro.Automation;

namespace QuataTro.Config.Symbols.Stubs
{
	/// <summary>A Variable whose global name is its prefix, as its user sets it, and its name.</summary>
	public class StubControllerVariable : Variable, IControllerVariable
	{
		private string m_Prefix;
		private GlobalNamePrefixType m_GlobalNamePrefix;

		public StubControllerVariable(string name, DataType type) : base(name, type)
		{
			Prefix = "";
		}

		/// <summary>The text ahead of the name in the global name, e.g. "blk.".</summary>
		public string Prefix { get { return m_Prefix; } set { m_Prefix = value; } }

		public GlobalNamePrefixType GlobalNamePrefix { get { return m_GlobalNamePrefix; } set { m_GlobalNamePrefix = value; } }

		public string GlobalName
		{
			get { return Prefix + iName; }
		}

		/// <summary>The tool's controller variables accept every kind of connection, array elements too.</summary>
		protected override bool OnConnect(ConnectionType2 connectionType, bool arrayElement)
		{
			return true;
		}
	}
}

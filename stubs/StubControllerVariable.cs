// Stand-in for the host configuration tool: a controller variable of one of the tool's own
// libraries (IControllerVariable), as an import hands it to the library. It is not the tool.
using QuataTro.Automation;

namespace QuataTro.Config.Symbols.Stubs
{
	/// <summary>A Variable whose global name is its prefix, as its user sets it, and its name.</summary>
	public class StubControllerVariable : Variable, IControllerVariable
	{
		public StubControllerVariable(string name, DataType type) : base(name, type)
		{
			Prefix = "";
		}

		/// <summary>The text ahead of the name in the global name, e.g. "blk.".</summary>
		public string Prefix { get; set; }

		public GlobalNamePrefixType GlobalNamePrefix { get; set; }

		public string GlobalName
		{
			get { return Prefix + iName; }
		}
	}
}

/*
 * Exposes four strings of the GlobalResources resource set as static properties, each read by its
 * own name through one ResourceManager created on first read.
 */
namespace QuataTro.Automation
{
	/// <summary>The strings of GlobalResources.resx, looked up in the current UI culture.</summary>
	public class GlobalResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal GlobalResources()
		{
		}

		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must match the embedded resource in this assembly, or
					// GetString throws MissingManifestResourceException.
					resourceMan = new global::System.Resources.ResourceManager("QuataTro.Automation.GlobalResources", typeof(GlobalResources).Assembly);
				}
				return resourceMan;
			}
		}

		public static string Description
		{
			get { return ResourceManager.GetString("Description"); }
		}

		public static string EngineeringUnits
		{
			get { return ResourceManager.GetString("EngineeringUnits"); }
		}

		public static string PercentOfRange
		{
			get { return ResourceManager.GetString("PercentOfRange"); }
		}

		/// <summary>
		/// The key "xDescription" is distinct from "Description"; each property reads only its own
		/// key.
		/// </summary>
		public static string xDescription
		{
			get { return ResourceManager.GetString("xDescription"); }
		}
	}
}

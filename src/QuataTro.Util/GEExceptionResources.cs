/*
 * Reads named strings from the embedded GEExceptionResources resources through one shared
 * ResourceManager, which each string property uses to look up its own key.
 */
namespace QuataTro.Util
{
	/// <summary>The strings of GEExceptionResources.resx, looked up in the current UI culture.</summary>
	public class GEExceptionResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// The constructor is internal, so code outside the assembly uses only the static members.
		/// </summary>
		internal GEExceptionResources()
		{
		}

		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The manager is built on first use from this class's assembly and is then kept in
				// the static field for all later lookups.
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("QuataTro.Util.GEExceptionResources", typeof(GEExceptionResources).Assembly);
				}
				return resourceMan;
			}
		}

		public static string InvalidBlankFormatSpecSetName
		{
			// ResourceManager.GetString returns null when the key is missing from the resources.
			get { return ResourceManager.GetString("InvalidBlankFormatSpecSetName"); }
		}

		public static string InvalidBlankMeasurementSystem
		{
			get { return ResourceManager.GetString("InvalidBlankMeasurementSystem"); }
		}
	}
}

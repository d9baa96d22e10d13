/*
 * Exposes the message strings of the ExceptionResources resource set as static properties. Each
 * property looks up its own name through one shared ResourceManager that is created on first use.
 * A property reads the string again on every call, so the text follows the current UI culture at
 * that moment.
 */
namespace QuataTro.Automation
{
	/// <summary>The strings of ExceptionResources.resx, looked up in the current UI culture.</summary>
	public class ExceptionResources
	{
		/// <summary>
		/// Stays null until ResourceManager is first read, then holds that one manager for every
		/// later lookup.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// The constructor is internal and every member is static, so no instance is needed to read
		/// a string.
		/// </summary>
		internal ExceptionResources()
		{
		}

		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The manager is created lazily, on the first property read, rather than when the
				// type loads.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must match the embedded resource's name in this assembly, or
					// each GetString throws MissingManifestResourceException.
					resourceMan = new global::System.Resources.ResourceManager("QuataTro.Automation.ExceptionResources", typeof(ExceptionResources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// The properties below all follow one pattern, so a new message needs a resx entry and a
		/// property whose GetString key matches that entry exactly.
		/// </summary>
		public static string AddNameInUse
		{
			// The key equals the property name; GetString returns null for a key that the resource
			// set lacks.
			get { return ResourceManager.GetString("AddNameInUse"); }
		}

		public static string AlarmClassPriorityOutOfRange
		{
			get { return ResourceManager.GetString("AlarmClassPriorityOutOfRange"); }
		}

		public static string AttributeNotBool
		{
			get { return ResourceManager.GetString("AttributeNotBool"); }
		}

		public static string BlankName
		{
			get { return ResourceManager.GetString("BlankName"); }
		}

		public static string EntryHighLimitExceeded
		{
			get { return ResourceManager.GetString("EntryHighLimitExceeded"); }
		}

		public static string EntryLowLimitExceeded
		{
			get { return ResourceManager.GetString("EntryLowLimitExceeded"); }
		}

		public static string EnumValueWhereNameLooksLikeNumber
		{
			get { return ResourceManager.GetString("EnumValueWhereNameLooksLikeNumber"); }
		}

		public static string FormatSpecMeasNameAddNameInUse
		{
			get { return ResourceManager.GetString("FormatSpecMeasNameAddNameInUse"); }
		}

		public static string FormatSpecSetNameInvalid
		{
			get { return ResourceManager.GetString("FormatSpecSetNameInvalid"); }
		}

		public static string GlobalVariableNotUnique
		{
			get { return ResourceManager.GetString("GlobalVariableNotUnique"); }
		}

		public static string GlobalVariableNotUniqueLinked
		{
			get { return ResourceManager.GetString("GlobalVariableNotUniqueLinked"); }
		}

		public static string IllegalConnectionType
		{
			get { return ResourceManager.GetString("IllegalConnectionType"); }
		}

		public static string InvalidArrayLength
		{
			get { return ResourceManager.GetString("InvalidArrayLength"); }
		}

		public static string InvalidBoolVariableDeadBand
		{
			get { return ResourceManager.GetString("InvalidBoolVariableDeadBand"); }
		}

		public static string InvalidCharacter
		{
			get { return ResourceManager.GetString("InvalidCharacter"); }
		}

		public static string InvalidCharacterInName
		{
			get { return ResourceManager.GetString("InvalidCharacterInName"); }
		}

		public static string InvalidConnectionType
		{
			get { return ResourceManager.GetString("InvalidConnectionType"); }
		}

		public static string InvalidElementReference
		{
			get { return ResourceManager.GetString("InvalidElementReference"); }
		}

		public static string InvalidValueForBoolAttribute
		{
			get { return ResourceManager.GetString("InvalidValueForBoolAttribute"); }
		}

		public static string LocalConnectionLevel
		{
			get { return ResourceManager.GetString("LocalConnectionLevel"); }
		}

		public static string NameInUse
		{
			get { return ResourceManager.GetString("NameInUse"); }
		}

		public static string NameNotNumber
		{
			get { return ResourceManager.GetString("NameNotNumber"); }
		}

		public static string OpcSeverityValueOutOfRange
		{
			get { return ResourceManager.GetString("OpcSeverityValueOutOfRange"); }
		}

		public static string PropertyNotModifiable
		{
			get { return ResourceManager.GetString("PropertyNotModifiable"); }
		}

		public static string RecursiveConnection
		{
			get { return ResourceManager.GetString("RecursiveConnection"); }
		}

		public static string SoundDefinitionDelayBadValue
		{
			get { return ResourceManager.GetString("SoundDefinitionDelayBadValue"); }
		}

		public static string SoundDefinitionDurationBadValue
		{
			get { return ResourceManager.GetString("SoundDefinitionDurationBadValue"); }
		}

		public static string SoundDefinitionFrequencyBadValue
		{
			get { return ResourceManager.GetString("SoundDefinitionFrequencyBadValue"); }
		}

		public static string SoundDefinitionRepeatQtyBadValue
		{
			get { return ResourceManager.GetString("SoundDefinitionRepeatQtyBadValue"); }
		}
	}
}

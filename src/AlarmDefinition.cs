/*
 * Holds one named alarm definition: a map from each alarm parameter to an item carrying its
 * description and alarm class, tied to a system object that is used for access checks, alarm-state
 * lookup, class names and location. Both constructors seed the map with a default item for each
 * listed parameter, so a new definition is complete before any XML is read. XML import then
 * replaces seeded items one element at a time, keyed by the parameter each imported item reports,
 * and export writes every item back as its own element. Items call back into this class to resolve
 * their alarm states from the system's default alarm state definition.
 */
using System;
using System.Collections.Generic;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	public class AlarmDefinition : IAlarmDefinition, IXmlSerialize, IXmlSerializable, ILocatable
	{
		public const String XmlElementName="AlarmDefinition";

		#region Implementation Stuff

		/// <summary>
		/// System this definition belongs to; it may be null, in which case CanAccess reports
		/// false, but GetAlarmStates, SystemAlarmClasses and Location dereference it directly.
		/// </summary>
		ISystem m_Sys;
		string m_AlarmDefName = "";
		/// <summary>
		/// One item per parameter; keys stay unique, so importing an item for a seeded parameter
		/// overwrites that entry rather than adding a second one.
		/// </summary>
		IDictionary<AlarmParameter, IAlarmDefinitionItem> m_AlarmParamDataDict = new Dictionary<AlarmParameter, IAlarmDefinitionItem>();

		#endregion

		#region Ctor

		/// <summary>
		/// Leaves the name empty; used before XML import, which sets the name from the
		/// AlarmDefinitionName attribute if it is present.
		/// </summary>
		public AlarmDefinition(ISystem sys)
		{
			m_Sys = sys;

			// set up default parameter dictionary
			InitializeParameterData();

		}

		public AlarmDefinition(string name, ISystem sys)
		{
			AlarmDefinitionName = name;
			m_Sys = sys;

			// set up default parameter dictionary
			InitializeParameterData();
		}

		#endregion

		#region IAlarmDefinition implementation
		/// <summary>
		/// Gets or set the alarm definition name
		/// </summary>
		public string AlarmDefinitionName
		{
			get { return m_AlarmDefName; }
			set { m_AlarmDefName = value; }
		}
		/// <summary>
		/// Adds an item only for a parameter not yet in the map. The constructors seed every listed
		/// parameter, so a call for one of those keeps the existing item and ignores alarmDefData.
		/// </summary>
		public void SetAlarmParameterValues(AlarmParameter alrmParameter, IAlarmDefinitionItem alarmDefData)
		{
			if (!m_AlarmParamDataDict.ContainsKey(alrmParameter))
				m_AlarmParamDataDict[alrmParameter] = alarmDefData;
		}
		#endregion

		#region IProtected Implementation
		/// <summary>
		/// Determines whether the user has the given access rights
		/// </summary>
		public bool CanAccess(AccessRight right, bool authorize)
		{
			// Denies every right when no system is attached; otherwise the check and any
			// authorization prompt are left to the system.
			return m_Sys != null &&
				m_Sys.CanAccess(right, authorize);
		}
		#endregion IProtected Implementation
		
		#region IAlarmDefinition implementation
		/// <summary>
		/// Gets the alarm parameter dictionary
		/// </summary>
		public IDictionary<AlarmParameter, IAlarmDefinitionItem> AlarmParameterDictionary
		{
			// Returns the live map, not a copy, so changes made by callers show up in what is
			// exported.
			get { return m_AlarmParamDataDict; }
		}

		#endregion

		#region IXmlSerialize implementation
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
			// A missing attribute leaves the current name, which is empty after the system-only
			// constructor.
			if (reader.HasAttribute("AlarmDefinitionName"))
				AlarmDefinitionName = reader.AttrToString();
        }

		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// The item is built with this definition as parent but no parameter, so its key is
			// known only after import reads ParameterName. If that attribute is missing, the key
			// stays at the item's default PARM_NUM_BAD_QUALITY and the seeded bad-quality entry is
			// overwritten.
			AlarmDefinitionItem itm = new AlarmDefinitionItem(this);

			reader.Import(itm);
			// NOTE: must be handled in this order, because ctor must be called before populating
			m_AlarmParamDataDict[itm.AlarmParameterName] = itm;
			
			return true;
		}

		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("AlarmDefinitionName", AlarmDefinitionName);
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// The loop casts each value to AlarmDefinitionItem, so every entry, including any
			// added through SetAlarmParameterValues, must be that concrete type or the export
			// throws InvalidCastException.
			foreach (AlarmDefinitionItem itm in m_AlarmParamDataDict.Values)
			{
				writer.WriteStartElement("AlarmDefinitionItem");

				writer.Export(itm);

				writer.WriteEndElement();	// end the element here, or end element will end the whole assyiciation list
			}
		}
		#endregion

		/// <summary>
		/// Empties the map, seeded defaults included; a later import restores only the parameters
		/// present in the XML.
		/// </summary>
		public void Clear()
		{
			m_AlarmParamDataDict.Clear();
		}

		#region Private Methods
		/// <summary>
		/// Creates one default item per listed parameter, and each item's constructor fills its
		/// description and class from that parameter. Dictionary.Add throws on a repeated key, so
		/// this must run on an empty map, as it does from the constructors.
		/// </summary>
		private void InitializeParameterData()
		{
			AlarmDefinitionItem itmBQ = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_BAD_QUALITY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_BAD_QUALITY, itmBQ);
			AlarmDefinitionItem itmDevHi = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_DEVIATION_HIGH, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_DEVIATION_HIGH, itmDevHi);
			AlarmDefinitionItem itmDevHiSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_DEVIATION_HIGH_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_DEVIATION_HIGH_SP, itmDevHiSP);
			AlarmDefinitionItem itmCmpVal = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_COMPARE_VALUE, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_COMPARE_VALUE, itmCmpVal);
			AlarmDefinitionItem itmDevHiDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_DEVIATION_HIGH_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_DEVIATION_HIGH_DELAY, itmDevHiDelay);
			AlarmDefinitionItem itmDevHiHyst = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_DEVIATION_HIGH_HYST, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_DEVIATION_HIGH_HYST, itmDevHiHyst);
			AlarmDefinitionItem itmHi = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH, itmHi);
			AlarmDefinitionItem itmHiSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_SP, itmHiSP);
			AlarmDefinitionItem itmHiDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_DELAY, itmHiDelay);
			AlarmDefinitionItem itmHiHi = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH, itmHiHi);
			AlarmDefinitionItem itmHiHiSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH_SP, itmHiHiSP);
			AlarmDefinitionItem itmHiHiDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH_DELAY, itmHiHiDelay);
			AlarmDefinitionItem itmHiHiHi = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH, itmHiHiHi);
			AlarmDefinitionItem itmHiHiHiSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_SP, itmHiHiHiSP);
			AlarmDefinitionItem itmHiHiHiDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_DELAY, itmHiHiHiDelay);
			AlarmDefinitionItem itmLo = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW, itmLo);
			AlarmDefinitionItem itmLoSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_SP, itmLoSP);
			AlarmDefinitionItem itmLoDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_DELAY, itmLoDelay);
			AlarmDefinitionItem itmLoLo = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW, itmLoLo);
			AlarmDefinitionItem itmLoLoSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW_SP, itmLoLoSP);
			AlarmDefinitionItem itmLoLoDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW_DELAY, itmLoLoDelay);
			AlarmDefinitionItem itmLoLoLo = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW_LOW, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW_LOW, itmLoLoLo);
			AlarmDefinitionItem itmLoLoLoSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW_LOW_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW_LOW_SP, itmLoLoLoSP);
			AlarmDefinitionItem itmLoLoLoDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_LOW_LOW_LOW_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_LOW_LOW_LOW_DELAY, itmLoLoLoDelay);
			AlarmDefinitionItem itmROCAlarmHi = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_RATE_OF_CHANGE, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_RATE_OF_CHANGE, itmROCAlarmHi);
			AlarmDefinitionItem itmROCAlarmHiSP = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_SP, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_SP, itmROCAlarmHiSP);
			AlarmDefinitionItem itmROCAlarmHiHyst = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_HYST, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_HYST, itmROCAlarmHiHyst);
			AlarmDefinitionItem itmROCAlarmHiDelay = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_DELAY, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_RATE_OF_CHANGE_DELAY, itmROCAlarmHiDelay);
			AlarmDefinitionItem itmAlmHyst = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_ALARM_HYST, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_ALARM_HYST, itmAlmHyst);
			AlarmDefinitionItem itmAlmInhibit = new AlarmDefinitionItem(AlarmParameter.PARM_NUM_ALM_INIHIBIT, this);
			m_AlarmParamDataDict.Add(AlarmParameter.PARM_NUM_ALM_INIHIBIT, itmAlmInhibit);
		}
		#endregion

		#region IAlarmDefinition Members


		/// <summary>
		/// Looks the parameter up in the system's alarm state definition named
		/// "DefaultAlarmStateDef" and copies both state strings into the ref arguments. It returns
		/// false and leaves the arguments as passed when that definition is missing, has no entry
		/// for the parameter, or the entry is null. Items pass empty strings, so in those cases
		/// they read empty states.
		/// </summary>
		public bool GetAlarmStates(AlarmParameter alrmParameter, ref string alarmState, ref string secondAlarmState)
		{
			IAlarmStateDefinition alrmStateDef = m_Sys.AlarmStateDefinitions["DefaultAlarmStateDef"];
			if (alrmStateDef != null)
			{
				if (!alrmStateDef.AlarmParameterDictionary.ContainsKey(alrmParameter))
					return false;

				IAlarmStateDefinitionItem alrmStateItem = alrmStateDef.AlarmParameterDictionary[alrmParameter];
				if (alrmStateItem != null)
				{
					alarmState = alrmStateItem.AlarmState;
					secondAlarmState = alrmStateItem.SecondAlarmState;
				}
				else
					return false;
			}
			else
				return false;

			return true;
		}

		public string[] SystemAlarmClasses
		{
			// Class names are fetched from the system on every read, so a class picker built from
			// them reflects the system's current classes.
			get { return m_Sys.AlarmClasses.AlarmClassNames; }
		}

		#endregion

		#region ILocatable Members

		public string LocatorID
		{
			// For example, a definition named AnalogAlarmDefault gets the ID
			// "AlarmDefinition:AnalogAlarmDefault", and items append their own IDs to the
			// resulting location.
			get { return "AlarmDefinition:" + AlarmDefinitionName; }
		}

		public Locator Location
		{
			get { return m_Sys.Location.Add(LocatorID); }
		}

		/// <summary>
		/// Location lookup, search and replace are not supported here: they report nothing found
		/// and no change, and Replace sets its outputs to no undo record and no effect.
		/// </summary>
		public ILocatable Find(Locator loc, int index)
		{
			return null;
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

		#endregion
	}
}

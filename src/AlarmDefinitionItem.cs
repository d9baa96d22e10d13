/*
 * Represents one alarm parameter inside an alarm definition: its description, an optional
 * customer-language description and an alarm class name. When built with a parameter, it takes its
 * default text and class from a switch; when built with only a parent, it waits for XML import to
 * set the parameter and strings. Its two alarm-state properties are not stored but resolved
 * through the parent definition on each read. Editing rules come from a lazily built list shared
 * by all items, and an entry is cloned per call when the parent grants access or when a class
 * picker is attached.
 */
using System;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	public class AlarmDefinitionItem : IAlarmDefinitionItem, IModifiable, IXmlSerialize, IXmlSerializable, ILocatable
	{
		public const String XmlElementName="AlarmDefinitionItem";

		#region Implemenation Stuff
		/// <summary>
		/// Member variables
		/// </summary>
		string m_AlarmDescription = "";
		string m_CustLangAlarmDescription = "";
		string m_AlarmClass = "";
		/// <summary>
		/// Default key for items built without a parameter; it stays in effect if imported XML has
		/// no ParameterName attribute.
		/// </summary>
		AlarmParameter m_AlarmParam = AlarmParameter.PARM_NUM_BAD_QUALITY;
		/// <summary>
		/// Parent definition, used for alarm-state lookups, access checks, class names and
		/// location; it may be null except where Location is read.
		/// </summary>
		AlarmDefinition m_ParentAlarmDef;
		#endregion

		#region Ctor
		/// <summary>
		/// Seeds the description and class from the parameter, so a new item is usable without any
		/// import.
		/// </summary>
		public AlarmDefinitionItem(AlarmParameter alarmParam, AlarmDefinition parentAlarmDef)
		{
			m_AlarmParam = alarmParam;
			m_ParentAlarmDef = parentAlarmDef;
			
			InitializeDefaultValues(alarmParam);
		}

		/// <summary>
		/// Leaves the parameter at its default and all strings empty; AlarmDefinition uses this
		/// constructor before importing attributes.
		/// </summary>
		public AlarmDefinitionItem(AlarmDefinition parentAlarmDef)
		{
			m_ParentAlarmDef = parentAlarmDef;
		}

		/// <summary>
		/// Only the main alarm parameters (bad quality, deviation high, rate of change and each
		/// high and low level) get an alarm class. Setpoint, delay, hysteresis, compare value and
		/// inhibit parameters get just a description and keep an empty class. Any parameter not
		/// listed keeps empty strings.
		/// </summary>
		private void InitializeDefaultValues(AlarmParameter alrmParam)
		{
			switch (alrmParam)
			{
				case AlarmParameter.PARM_NUM_BAD_QUALITY:
					m_AlarmDescription = "$Desc Bad Qlty";
					m_AlarmClass = "LVL_4";
					break;
				case AlarmParameter.PARM_NUM_DEVIATION_HIGH:
					m_AlarmDescription = "$Desc Deviation Hi";
					m_AlarmClass = "LVL_2";
					break;
				case AlarmParameter.PARM_NUM_DEVIATION_HIGH_SP:
					m_AlarmDescription = "$Desc Deviation Hi SP";
					break;
				case AlarmParameter.PARM_NUM_COMPARE_VALUE:
					m_AlarmDescription = "$Desc Compare Value";
					break;
				case AlarmParameter.PARM_NUM_DEVIATION_HIGH_DELAY:
					m_AlarmDescription = "$Desc Deviation Hi Delay";
					break;
				case AlarmParameter.PARM_NUM_DEVIATION_HIGH_HYST:
					m_AlarmDescription = "$Desc Deviation Hi Hysteresis";
					break;
				case AlarmParameter.PARM_NUM_RATE_OF_CHANGE:
					m_AlarmDescription = "$Desc Rate Of Change Hi";
					m_AlarmClass = "LVL_3";
					break;
				case AlarmParameter.PARM_NUM_RATE_OF_CHANGE_SP:
					m_AlarmDescription = "$Desc Rate Of Change SP";
					break;
				case AlarmParameter.PARM_NUM_RATE_OF_CHANGE_DELAY:
					m_AlarmDescription = "$Desc Rate Of Change Delay";
					break;
				case AlarmParameter.PARM_NUM_RATE_OF_CHANGE_HYST:
					m_AlarmDescription = "$Desc Rate Of Change Hysteresis";
					break;
				case AlarmParameter.PARM_NUM_ALARM_HYST:
					m_AlarmDescription = "$Desc Alarm Hysteresis";
					break;
				case AlarmParameter.PARM_NUM_ALM_INIHIBIT:
					m_AlarmDescription = "$Desc Alarm Inhibit";
					break;
				case AlarmParameter.PARM_NUM_HIGH:
					m_AlarmDescription = "$Desc Hi";
					m_AlarmClass = "LVL_5";
					break;
				case AlarmParameter.PARM_NUM_HIGH_SP:
					m_AlarmDescription = "$Desc Hi SP";
					break;
				case AlarmParameter.PARM_NUM_HIGH_DELAY:
					m_AlarmDescription = "$Desc Hi Delay";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH:
					m_AlarmDescription = "$Desc Hi Hi";
					m_AlarmClass = "LVL_5";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH_SP:
					m_AlarmDescription = "$Desc Hi Hi SP";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH_DELAY:
					m_AlarmDescription = "$Desc Hi Hi Delay";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH:
					m_AlarmDescription = "$Desc Hi Hi Hi";
					m_AlarmClass = "LVL_1";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_SP:
					m_AlarmDescription = "$Desc Hi Hi Hi SP";
					break;
				case AlarmParameter.PARM_NUM_HIGH_HIGH_HIGH_DELAY:
					m_AlarmDescription = "$Desc Hi Hi Hi Delay";
					break;
				case AlarmParameter.PARM_NUM_LOW:
					m_AlarmDescription = "$Desc Low";
					m_AlarmClass = "LVL_5";
					break;
				case AlarmParameter.PARM_NUM_LOW_SP:
					m_AlarmDescription = "$Desc Low SP";
					break;
				case AlarmParameter.PARM_NUM_LOW_DELAY:
					m_AlarmDescription = "$Desc Low Delay";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW:
					m_AlarmDescription = "$Desc Low Low";
					m_AlarmClass = "LVL_5";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW_SP:
					m_AlarmDescription = "$Desc Low Low SP";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW_DELAY:
					m_AlarmDescription = "$Desc Low Low Delay";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW_LOW:
					m_AlarmDescription = "$Desc Low Low Low";
					m_AlarmClass = "LVL_1";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW_LOW_SP:
					m_AlarmDescription = "$Desc Low Low Low SP";
					break;
				case AlarmParameter.PARM_NUM_LOW_LOW_LOW_DELAY:
					m_AlarmDescription = "$Desc Low Low Low Delay";
					break;
				default:
					break;

			}
		}
		#endregion

		#region IAlarmDefinitionItem implementation
		public AlarmParameter AlarmParameterName
		{
			get { return m_AlarmParam;}
		}

		public string AlarmState
		{
			// Each read asks the parent again, so the value follows later changes to the system's
			// alarm state definition. Without a parent, or when the lookup fails, the result is an
			// empty string.
			get 
			{
				string alrmState = "";
				string secAlrmState = "";
				
				if (m_ParentAlarmDef != null)
					m_ParentAlarmDef.GetAlarmStates(m_AlarmParam, ref alrmState, ref secAlrmState);

				return alrmState;
			}
		}

		public string SecondAlarmState
		{
			// Uses the same lookup as AlarmState but returns the second state string, so each of
			// the two properties does a full lookup per read.
			get 
			{
				string alrmState = "";
				string secAlrmState = "";

				if (m_ParentAlarmDef != null)
					m_ParentAlarmDef.GetAlarmStates(m_AlarmParam, ref alrmState, ref secAlrmState);

				return secAlrmState;
			}
		}
		public string AlarmDescription
		{
			get { return m_AlarmDescription; }
			set { m_AlarmDescription = value; }
		}

		public string CustomerLangAlarmDescription
		{
			get { return m_CustLangAlarmDescription; }
			set { m_CustLangAlarmDescription = value; }
		}

		public string AlarmClassName
		{
			get { return m_AlarmClass; }
			set { m_AlarmClass = value; }
		}

		#endregion IAlarmDefinitionItem implementation

		#region IXmlSerialize implementation
		public void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// The parameter is carried as a UInt16 number, matching the export below. Each missing
			// attribute leaves the current value, so constructor defaults survive a partial
			// element.
			if(reader.HasAttribute("ParameterName"))
				m_AlarmParam = (AlarmParameter)reader.AttrToUInt16();
			if (reader.HasAttribute("AlarmDescription"))
				AlarmDescription = reader.AttrToString();
			if (reader.HasAttribute("CustomerLangAlarmDescription"))
				CustomerLangAlarmDescription = reader.AttrToString();
			if (reader.HasAttribute("AlarmClassName"))
				AlarmClassName = reader.AttrToString();
		}

		/// <summary>
		/// Items have no child elements; returning true reports any element as handled.
		/// </summary>
		public bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return true;
		}

		public void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			// Every attribute is always written, including empty strings, so a later import sets
			// each field explicitly.
			writer.WriteAttr("ParameterName", (UInt16)AlarmParameterName);
			writer.WriteAttr("AlarmDescription", AlarmDescription);
			writer.WriteAttr("CustomerLangAlarmDescription", CustomerLangAlarmDescription);
			writer.WriteAttr("AlarmClassName", AlarmClassName);
		}

		public void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// no elements
		}
		#endregion

		// Member variables
		private static PropertyModifiableInfoList m_PropertyInfoList;

		/// <summary>
		/// Builds the shared info list on first call, then returns the entry for propName, or null
		/// for an unknown property. Shared entries are never changed; every adjustment is made on a
		/// clone. Example: for AlarmClassName with a parent that grants access, the OnlyAuthorized
		/// entry is cloned and set to Yes, then cloned again to attach a picker over the system's
		/// alarm class names.
		/// </summary>
		public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
		{
			if (m_PropertyInfoList == null)
			{
				m_PropertyInfoList = new PropertyModifiableInfoList();
				
				m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmParameterName"
					, Modifiable.No
					, ChangeEffectLevel.Cosmetic));

				m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmState"
					, Modifiable.No));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("SecondAlarmState"
					, Modifiable.No));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmDescription"
					, Modifiable.OnlyAuthorized
					, ChangeEffectLevel.Cosmetic));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("CustomerLangAlarmDescription"
					, Modifiable.OnlyAuthorized
					, ChangeEffectLevel.Cosmetic));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmClassName"
					, Modifiable.OnlyAuthorized
					, ChangeEffectLevel.Cosmetic));
			}
			// get our internal info
			PropertyModifiableInfo modInfo = m_PropertyInfoList[propName];
			if (modInfo == null)
				return null;

			// if it's not modifiable, but our parent area is, then make it editable
			if (modInfo.Modifiable == Modifiable.OnlyAuthorized &&
				m_ParentAlarmDef != null &&
				m_ParentAlarmDef.CanAccess(modInfo.Access, authorizeModify))
			{
				modInfo = modInfo.Clone();
				modInfo.Modifiable = Modifiable.Yes;
			}

			// Without a parent this gets no class picker. With one, the picker is set on a clone,
			// so the shared entry keeps no parent's class list.
			if (propName == "AlarmClassName" && m_ParentAlarmDef != null)
			{
				modInfo = modInfo.Clone();
				modInfo.CustomTypeConverter = new StringSelectConverter(m_ParentAlarmDef.SystemAlarmClasses, true);
			}


			return modInfo;

		}

		#region ILocatable Members

		/// <summary>
		/// For example, PARM_NUM_HIGH yields "AlarmDefinitionItem:PARM_NUM_HIGH", since enum
		/// ToString gives the member name.
		/// </summary>
		public string LocatorID
		{
			get { return "AlarmDefinitionItem:" + AlarmParameterName.ToString(); }
		}

		public Locator Location
		{
			// Requires a parent: the item's location is the parent's location extended by this ID.
			get { return m_ParentAlarmDef.Location.Add(LocatorID); }
		}

		/// <summary>
		/// No search or replace support: nothing is found and nothing changes.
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

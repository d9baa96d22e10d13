/*
 * Holds the display text and a second text for one alarm parameter within its parent
 * AlarmStateDefinition. The constructor that takes a parameter sets a default text through a
 * switch. The constructor that takes only the parent serves XML import, where the attributes
 * supply the parameter and the texts. The item also reports which of its properties may be edited,
 * using a list shared by all instances and built on the first request.
 */
using System;

using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
    public class AlarmStateDefinitionItem : IAlarmStateDefinitionItem
    {
        string m_AlarmState = "";
        string m_SecondAlarmState = "";
        /// <summary>
        /// Remains BadQpv when an item is imported without a ParameterName attribute.
        /// </summary>
        AlarmParameter m_AlarmParam = AlarmParameter.BadQpv;
        AlarmStateDefinition m_ParentStateDef;
        static PropertyModifiableInfoList m_PropertyInfoList;
        #region XMLNodeNames

        public const string XmlElementName = "AlarmStateDefinitionItem";

        #endregion


        public AlarmParameter AlarmParameterName { get { return this.m_AlarmParam; } }
        public string AlarmState { get { return this.m_AlarmState; } set { m_AlarmState = value; } }

        public string SecondAlarmState { get { return this.m_SecondAlarmState; } set { m_SecondAlarmState = value; } }

        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // The parameter is stored as a number, and the cast does not check for a defined enum
            // member, so unknown numbers are kept as they are.
            if (reader.HasAttribute("ParameterName"))
                this.m_AlarmParam = (AlarmParameter) reader.AttrToUInt16();
            if (reader.HasAttribute("AlarmState"))
                 AlarmState = reader.AttrToString();
            if (reader.HasAttribute("SecondAlarmState"))
                 SecondAlarmState = reader.AttrToString();


        }
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return true;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Written as its numeric enum value to match the import, so renumbering the enum
            // members would change the meaning of saved files.
            writer.WriteAttr("ParameterName", (UInt16) this.AlarmParameterName);
            writer.WriteAttr("AlarmState", this.AlarmState);
            writer.WriteAttr("SecondAlarmState", this.SecondAlarmState);
        }
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {

        }

        #endregion
        #region Constructors
        public AlarmStateDefinitionItem(AlarmParameter alarmParam,AlarmStateDefinition parentStateDef)
        {
            this.m_AlarmParam = alarmParam;
            this.m_ParentStateDef = parentStateDef;
            this.InitializeDefaultValues(alarmParam);
        }
     
        /// <summary>
        /// The parameter stays BadQpv and the texts stay empty until the attributes are imported.
        /// </summary>
        public AlarmStateDefinitionItem(AlarmStateDefinition parentStateDef)
        {
            this.m_ParentStateDef = parentStateDef;
        }      
        /// <summary>
        /// Only the first text gets a default, and SecondAlarmState stays empty. A parameter not
        /// listed in the switch leaves the text empty.
        /// </summary>
        private void InitializeDefaultValues(AlarmParameter alrmParam)
        {
            switch (alrmParam)
            {
                case AlarmParameter.HiHiHi:
                    m_AlarmState = "HI HI HI";
                    break;
                case AlarmParameter.HiHi:
                    m_AlarmState = "HI HI";
                    break;
                case AlarmParameter.HighLimit:
                    m_AlarmState = "HI";
                    break;
                case AlarmParameter.Low:
                    m_AlarmState = "LOW";
                    break;
                case AlarmParameter.LowLow:
                    m_AlarmState = "LOW LOW";
                    break;
                case AlarmParameter.LowLowLow:
                    m_AlarmState = "LOW LOW LOW";
                    break;
                case AlarmParameter.BadQpv:
                    m_AlarmState = "BAD QLTY";
                    break;
                case AlarmParameter.DeviationHi:
                    m_AlarmState = "DEVIATION HI";
                    break;
                case AlarmParameter.ROCHi:
                     m_AlarmState = "ROC HI";
                    break;
              
                case AlarmParameter.Alarm:
                   m_AlarmState = "ALARMED";
                    break;
                case AlarmParameter.Normal:
                    m_AlarmState = "NORMAL";
                    break;
                case AlarmParameter.Locked:
                    m_AlarmState = "LOCKED";
                    break;
                
            }
        }
        #endregion


        #region ILocatable Members


        /// <summary>
        /// Uses the enum's name, for example "AlarmStateDefinitionItem:HiHi"; an undefined numeric
        /// value appears as digits.
        /// </summary>
        public string LocatorID { get { return "AlarmStateDefinitionItem:" + this.AlarmParameterName; } }

        public Locator Location
        {
            // Needs a parent; this is the parent's location extended by this ID.
            get { return m_ParentStateDef.Location.Add(LocatorID); }
        }


        public ILocatable Find(Locator loc, int index)
        {
            return null;    // no child objects
        }


        public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            return false;	// no searchable values
        }

       
        public bool Replace(string toBeReplaced, string toReplaceWith,
                        HowToSearch howTo, SearchOptions options, SearchResults results,
                        out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;
            return false;	// no searchable strings
        }
        #endregion

        #region IModifiable Members

        /// <summary>
        /// Returns null for property names not in the list. AlarmParameterName is always read-only.
        /// The two texts are upgraded from ModExisting to ModifiableEx only when a parent exists
        /// and grants the entry's access right.
        /// </summary>
        public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            if (m_PropertyInfoList == null)
            {
                 m_PropertyInfoList = new PropertyModifiableInfoList();

                m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmParameterName",
                    Modifiable.ReadOnly, ChangeEffectLevel.Db));
               


                m_PropertyInfoList.Add(new PropertyModifiableInfo("AlarmState",
                    Modifiable.ModExisting, ChangeEffectLevel.Db));

                m_PropertyInfoList.Add(new PropertyModifiableInfo("SecondAlarmState",
                    Modifiable.ModExisting, ChangeEffectLevel.Db));


            }


            PropertyModifiableInfo info = m_PropertyInfoList[propName];
            if (info == null)
                return null;

            // if is property implemented by composed C# object (not locatable);
            //    authorize if this parent locatable can be modified
            if (info.Modifiable == Modifiable.ModExisting
                && m_ParentStateDef != null
                && m_ParentStateDef.CanAccess(info.Access, authorizeModify))
            {
                // The entry belongs to the static list shared by all items, so it is cloned;
                // changing it in place would keep the upgrade for every later call whatever the
                // access.
                info = info.Clone();
                info.Modifiable = Modifiable.ModifiableEx;
            }

            return info;
        }

        #endregion
    }
}

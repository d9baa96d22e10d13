/*
 * Represents a named set of alarm-state texts, one item for each AlarmParameter, that can be
 * written to and read from XML. Both constructors pre-fill twelve items with default texts. An
 * imported definition therefore starts complete, each imported element replaces the item for its
 * parameter, and parameters missing from the file keep their defaults. For locator purposes it
 * sits under the system's location and reports no children and nothing searchable.
 */
using System.Collections.Generic;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
   public class AlarmStateDefinition : IAlarmStateDefinition
    {
    

        string m_AlarmStateDefName = "";
        /// <summary>
        /// Holds at most one item per parameter.
        /// </summary>
        IDictionary<AlarmParameter, IAlarmStateDefinitionItem> m_AlarmParamDataDict = new Dictionary<AlarmParameter, IAlarmStateDefinitionItem>();
        ISystem m_Sys;

        #region XMLNodeNames

        public const string XmlElementName = "AlarmStateDefinition";

        #endregion

        #region IAlarmStateDefinition Members

        public string AlarmStateDefinitionName { get { return this.m_AlarmStateDefName; } set { m_AlarmStateDefName = value; } }

        /// <summary>
        /// Fills only a parameter that has no item yet. Because the constructors fill all twelve,
        /// calls for those parameters have no effect unless Clear ran first.
        /// </summary>
        public void SetAlarmParameterValues(AlarmParameter alrmParameter, IAlarmStateDefinitionItem alarmStateDefData)
        {
            if (!m_AlarmParamDataDict.ContainsKey(alrmParameter))
            {
                m_AlarmParamDataDict[alrmParameter] = alarmStateDefData;
            }

        }

        #endregion

        #region IAlarmStateDefinition Members

        /// <summary>
        /// The name stays empty until ImportXmlAttributes sets it.
        /// </summary>
        public AlarmStateDefinition(ISystem sys)
        {
            this.m_Sys = sys;

            //for XML de-serialization
            InitializeParameterData();
         }

        public AlarmStateDefinition(string name,ISystem sys)
        {
            this.AlarmStateDefinitionName = name;
            this.m_Sys = sys;

            InitializeParameterData();
        }

        /// <summary>
        /// Uses Dictionary.Add, so running this twice on one instance would throw; each constructor
        /// calls it once.
        /// </summary>
        private void InitializeParameterData()
        {
            AlarmStateDefinitionItem itemBadQuality = new AlarmStateDefinitionItem(AlarmParameter.BadQpv, this);
            m_AlarmParamDataDict.Add(AlarmParameter.BadQpv, itemBadQuality);

            AlarmStateDefinitionItem itemHiHiHi = new AlarmStateDefinitionItem(AlarmParameter.HiHiHi, this);
            m_AlarmParamDataDict.Add(AlarmParameter.HiHiHi, itemHiHiHi);

            AlarmStateDefinitionItem itemLowLowLow = new AlarmStateDefinitionItem(AlarmParameter.LowLowLow, this);
            m_AlarmParamDataDict.Add(AlarmParameter.LowLowLow, itemLowLowLow);


            AlarmStateDefinitionItem itemHiHi = new AlarmStateDefinitionItem(AlarmParameter.HiHi, this);
            m_AlarmParamDataDict.Add(AlarmParameter.HiHi, itemHiHi);


            AlarmStateDefinitionItem itemLowLow = new AlarmStateDefinitionItem(AlarmParameter.LowLow, this);
            m_AlarmParamDataDict.Add(AlarmParameter.LowLow, itemLowLow);


            AlarmStateDefinitionItem itemHighLimit = new AlarmStateDefinitionItem(AlarmParameter.HighLimit, this);
            m_AlarmParamDataDict.Add(AlarmParameter.HighLimit, itemHighLimit);


            AlarmStateDefinitionItem itemLow = new AlarmStateDefinitionItem(AlarmParameter.Low, this);
            m_AlarmParamDataDict.Add(AlarmParameter.Low, itemLow);

            AlarmStateDefinitionItem itemROCHi = new AlarmStateDefinitionItem(AlarmParameter.ROCHi, this);  
            m_AlarmParamDataDict.Add(AlarmParameter.ROCHi, itemROCHi);

            AlarmStateDefinitionItem itemDeviationHi = new AlarmStateDefinitionItem(AlarmParameter.DeviationHi, this);
            m_AlarmParamDataDict.Add(AlarmParameter.DeviationHi, itemDeviationHi);

            AlarmStateDefinitionItem itemNormal = new AlarmStateDefinitionItem(AlarmParameter.Normal, this);
            m_AlarmParamDataDict.Add(AlarmParameter.Normal, itemNormal);

            AlarmStateDefinitionItem itemAlarm = new AlarmStateDefinitionItem(AlarmParameter.Alarm, this);
            m_AlarmParamDataDict.Add(AlarmParameter.Alarm, itemAlarm);

            AlarmStateDefinitionItem itemLock = new AlarmStateDefinitionItem(AlarmParameter.Locked, this);
            m_AlarmParamDataDict.Add(AlarmParameter.Locked, itemLock);
        }


        /// <summary>
        /// A definition named X yields "AlarmStateDefinition:X"; an empty name yields
        /// "AlarmStateDefinition:".
        /// </summary>
        public string LocatorID { get { return "AlarmStateDefinition:" + this.AlarmStateDefinitionName; } }

        /// <summary>
        /// Needs m_Sys to be set; unlike CanAccess, there is no null check here.
        /// </summary>
        public Locator Location
        {
            get { return m_Sys.Location.Add(LocatorID); }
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

        #region IXmlSerializable Members

        public bool CanAccess(AccessRight right, bool authorize)
        {
            if (m_Sys == null)
                return false;
            else
                return m_Sys.CanAccess(right, authorize);
        }

        #endregion


        public IDictionary<AlarmParameter, IAlarmStateDefinitionItem> AlarmParameterDictionary{ get{return this.m_AlarmParamDataDict;} }



        #region IXmlSerialize Members

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("AlarmStateDefinitionName"))
                AlarmStateDefinitionName = reader.AttrToString();
        }

        /// <summary>
        /// Assigning through the indexer replaces the default item for the parameter named in the
        /// element. An element without a ParameterName attribute keeps the item's initial BadQpv
        /// value and so replaces the BadQpv entry.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            AlarmStateDefinitionItem alarmStateDefinitionItem = new AlarmStateDefinitionItem(this);
            reader.Import(alarmStateDefinitionItem);
            this.m_AlarmParamDataDict[alarmStateDefinitionItem.AlarmParameterName] = alarmStateDefinitionItem;

            return true;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("AlarmStateDefinitionName", this.AlarmStateDefinitionName);
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Casts to the concrete item class, so an item of another IAlarmStateDefinitionItem
            // type placed through SetAlarmParameterValues or AlarmParameterDictionary would throw
            // here.
            foreach (AlarmStateDefinitionItem item in this.m_AlarmParamDataDict.Values)
            {
                writer.WriteStartElement("AlarmStateDefinitionItem");
                writer.Export(item);
                writer.WriteEndElement();

            }

        }

        #endregion

        #region Miscellaneous member functions
        /// <summary>
        /// Removes the defaults as well; afterwards SetAlarmParameterValues can fill parameters
        /// again.
        /// </summary>
        public void Clear()
        {
            m_AlarmParamDataDict.Clear();

        }       
        #endregion

    }
}

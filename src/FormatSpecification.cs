/*
 * Defines a format specification symbol that holds units text, an engineering minimum and maximum,
 * a precision and a measurement system, and that sits in a FormatSpecificationSet keyed by its
 * measurement system. The setters for set name, measurement system and name take the spec out of
 * its containers, change the value and add it back, restoring the old state if adding back throws.
 * Interface setters wrap each change in PropertyModifiableInfo.CheckModify and UpdateDiffs, and
 * Arbritrate merges a variable's own settings with a spec's defaults. The file also holds a root
 * symbol list, a depth-first symbol list flattener and property info that labels description
 * properties by language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
    /// <summary>
    /// Unset numeric values use markers rather than flags: NaN for the engineering limits and any
    /// negative number for precision. The Has* properties test these markers, and XML export omits
    /// the values they mark as unset.
    /// </summary>
    [PrimaryInterface(typeof(IFormatSpecification))]
    public class FormatSpecification : ConfigurableSymbol, IFormatSpecification
    {
        #region  Constructors

        /// <summary>
        /// Chains to the three-argument constructor with no owning set, so the name is left as is
        /// and the measurement system is null.
        /// </summary>
        public FormatSpecification() :
            this(null, null, null) { }

        public FormatSpecification(FormatSpecificationSet owningSet) :
            this(owningSet, null, null) { }

        /// <summary>
        /// Fields are assigned directly rather than through the properties, so this constructor
        /// does not insert the spec into owningSet. A null name leaves iName untouched.
        /// </summary>
        public FormatSpecification(FormatSpecificationSet owningSet, string name, string measurementSystem)
        {
            m_OwningSet = owningSet;
            if (name != null)
                iName = name;

            m_MeasurementSystem = measurementSystem;
        }

        /// <summary>
        /// The limits are stored as given through the public properties. Passing double.NaN leaves
        /// a limit unset, and a negative precision leaves precision unset.
        /// </summary>
        public FormatSpecification(FormatSpecificationSet owningSet, string name, string measurementSystem,
                                string unitsDisplayString, double engineeringMin, double engineeringMax,
                                int precision)
            : this(owningSet, name, measurementSystem)
        {

            m_UnitsDisplayString = unitsDisplayString;
            EngineeringMin = engineeringMin;
            EngineeringMax = engineeringMax;
            m_Precision = precision;
        }
        #endregion

        /// <summary>
        /// Access follows the owning set's system. With no owning set, or no system on it, every
        /// right is denied.
        /// </summary>
        public override bool CanAccess(AccessRight right, bool authorize)
        {
            return (m_OwningSet != null && m_OwningSet.TheSystem != null && m_OwningSet.TheSystem.CanAccess(right,authorize));
        }
        

        #region IFormatSpecification Members

        IFormatSpecificationSet IFormatSpecification.FormatSpecificationSet
        {
            get { return FormatSpecificationSet; }
        }

        /// <summary>
        /// Each interface setter in this region uses the same pattern: skip an unchanged value,
        /// capture modification info before the change, apply it through the public property, then
        /// record the diff against the owning set's system, which needs m_OwningSet to be non-null.
        /// </summary>
        string IFormatSpecification.FormatSpecificationSetName
        {
            get { return FormatSpecificationSetName; }
            set
            {
                // The equality check avoids recording a diff, and avoids moving the spec between
                // sets, when the name is unchanged.
                if (FormatSpecificationSetName != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("FormatSpecificationSetName", this);
                    FormatSpecificationSetName = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        string IFormatSpecification.MeasurementSystem
        {
            get { return MeasurementSystem; }
            set
            {
                if (MeasurementSystem != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("MeasurementSystem", this);
                    MeasurementSystem = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        string IFormatSpecification.UnitsDisplayString
        {
            get { return UnitsDisplayString; }
            set
            {
                if (UnitsDisplayString != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("UnitsDisplayString", this);
                    UnitsDisplayString = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        /// <summary>
        /// Read-only because presence is derived from the stored value. Clear is how a limit is
        /// reset to unset.
        /// </summary>
        bool IFormatSpecification.HasEngineeringMin
        {
            get { return HasEngineeringMin; }
        }

        double IFormatSpecification.EngineeringMin
        {
            get { return EngineeringMin; }
            set
            {
                if (EngineeringMin != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("EngineeringMin", this);
                    EngineeringMin = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        bool IFormatSpecification.HasEngineeringMax
        {
            get { return HasEngineeringMax; }
        }

        double IFormatSpecification.EngineeringMax
        {
            get { return EngineeringMax; }
            set
            {
                if (EngineeringMax != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("EngineeringMax", this);
                    EngineeringMax = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        bool IFormatSpecification.HasPrecision
        {
            get { return HasPrecision; }
        }

        int IFormatSpecification.Precision
        {
            get { return Precision; }
            set
            {
                if (Precision != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("Precision", this);
                    Precision = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        string IFormatSpecification.FormatSpecificationGroupName
        {
            get { return FormatSpecificationGroupName; }
            set
            {
                if (FormatSpecificationGroupName != value)
                {
                    PropertyModifiableInfo modInfo;
                    modInfo = PropertyModifiableInfo.CheckModify("FormatSpecificationGroupName", this);
                    FormatSpecificationGroupName = value;
                    PropertyModifiableInfo.UpdateDiffs(modInfo, this.m_OwningSet.TheSystem);
                }
            }
        }

        #endregion

        #region  Properties

        /// <summary>
        /// Exposes the owning set through its interface type. It is null when the spec was built
        /// without one.
        /// </summary>
        public IFormatSpecificationSet FormatSpecificationSet
        {
            get
            {
                return m_OwningSet;
            }
        }

        public string FormatSpecificationGroupName
        {
            get
            {
                return m_FormatSpecGroupName;
            }

            set
            {
                m_FormatSpecGroupName = value;
            }
        }

        /// <summary>
        /// The getter prefers the owning set's Description and falls back to the name kept from XML
        /// import, so the stored field only matters while no set is attached.
        /// </summary>
        public string FormatSpecificationSetName
        {
            get
            {
                if (m_OwningSet != null)
                    return m_OwningSet.Description;
                return m_FormatSpecSetName;
            }

            // Moves the spec to the set with the given name in the same list, adding that set if
            // the list lacks it, and drops the old set from the list when the move leaves it
            // empty. With no owning set or no list, only the stored name changes. Example: moving
            // the only spec of set A to set B removes A from the list, then finds or adds B and
            // adds this spec to B.
            set
            {
                // Null or empty names are rejected before any state changes.
                if (value == null || value == "")
                    throw new GEException(ExceptionResources.FormatSpecSetNameInvalid, null, "");

                m_FormatSpecSetName = value;

                FormatSpecificationSetList owningList = null;
                FormatSpecificationSet oldSet = null;

                if (m_OwningSet != null && m_OwningSet.FormatSpecificationSetList != null)
                {
                    owningList = m_OwningSet.FormatSpecificationSetList;

                    //remove from owning set before changing the set name, or it will be left in the owning set because of how FormatSpecificationSet.Remove works
                    oldSet = m_OwningSet;
                    m_OwningSet.Remove(m_MeasurementSystem);
                    
    				// An emptied set is dropped so the list keeps no set without specs. The catch
    				// block puts it back if the move fails.
    				if(m_OwningSet.Count == 0)
						owningList.Remove(m_OwningSet);

                    // Any failure while finding, creating or joining the new set puts the old set
                    // back in the list and the spec back in the old set, then rethrows.
                    try
                    {
                        IFormatSpecificationSet newSet = owningList[value];
                        if (newSet == null)
                            newSet = owningList.Add(value);

                        m_OwningSet = newSet as FormatSpecificationSet;
                        m_OwningSet.Add(this);
                    }
                    catch
                    {
                        //undo the changes
                        if (!owningList.Contains(oldSet))
                            owningList.Add(oldSet);
                        // Re-added under the unchanged measurement system, the key it was removed
                        // under.
                        oldSet.Add(this);
                        this.m_OwningSet = oldSet;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The measurement system is the key under which the owning set stores this spec, so
        /// changing it re-keys the spec.
        /// </summary>
        public string MeasurementSystem
        {
            get
            {
                return m_MeasurementSystem;
            }
            set
            {
                // Kept so the catch block can restore the key the spec was stored under.
                string oldMeasSys = m_MeasurementSystem;
                //remove the old set
                if (m_OwningSet != null && m_MeasurementSystem != null && m_OwningSet.Contains(m_MeasurementSystem))
                    m_OwningSet.Remove(m_MeasurementSystem);
                    
                //add it back, or to a new set, we have to do this after setting m_MeasurementSystem because this.FormatSpecificationSet
                //inserts us into its hashtable with the m_MeasurementSystem as the key
                m_MeasurementSystem = value;
                // If Add throws under the new key, the old key is restored and the spec is
                // re-added under it before rethrowing, so it stays in the set.
                if (m_OwningSet != null)
                {
                    try
                    {
                        m_OwningSet.Add(this);
                    }
                    catch
                    {
                        //if an exception is thrown, we need to make sure that this formatspecification is still added into the hashtable with key m_MeasurementSystem, so revert back to oldvalue
                        this.m_MeasurementSystem = oldMeasSys;
                        m_OwningSet.Add(this);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the spec out of the list's spec collection, renames it through the base class, and
        /// adds it back in the finally block, so it is re-added even if the base rename throws.
        /// When the old name is empty, the spec is neither removed nor re-added.
        /// </summary>
        protected override void iSetName(string value)
        {
            string oldVal = this.iName;
            if (oldVal != "")
                m_OwningSet.FormatSpecificationSetList.RemoveFormatSpecification(this);

            try
            {
                base.iSetName(value);
            }
            finally
            {
                try
                {
                    if (oldVal != "")
                        m_OwningSet.FormatSpecificationSetList.AddFormatSpecification(this);
                }
                catch
                {
                    //restore, so that this format spec is still in the fspec list
                    base.iSetName(oldVal);
                    // If adding back under the new name fails, the old name is restored and the
                    // spec is re-added under it before the exception is rethrown.
                    m_OwningSet.FormatSpecificationSetList.AddFormatSpecification(this);
                    throw;
                }
            }
        }

        public string UnitsDisplayString
        {
            get { return m_UnitsDisplayString; }
            set { m_UnitsDisplayString = value; }
        }

        /// <summary>
        /// NaN is the unset marker for the minimum. Both the field's default and Clear write it.
        /// </summary>
        public bool HasEngineeringMin
        {
            get { return !double.IsNaN(m_EngineeringMin); }
        }

        public double EngineeringMin
        {
            get { return m_EngineeringMin; }
            set { m_EngineeringMin = value; }
        }

        public bool HasEngineeringMax
        {
            get { return !double.IsNaN(m_EngineeringMax); }
        }

        public double EngineeringMax
        {
            get { return m_EngineeringMax; }
            set { m_EngineeringMax = value; }
        }

        /// <summary>
        /// Any negative precision counts as unset. -1 is the default and the value Clear writes.
        /// </summary>
        public bool HasPrecision
        {
            get { return this.Precision >= 0; }
        }

        public int Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////////////

        #region  IModifiable
        public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            // Builds the static table on the first call, and every instance then reads the same
            // entries. Any per-instance change below therefore clones the entry first, so the
            // shared table is left unchanged.
            if (m_PropertyInfoList == null)
            {
                m_PropertyInfoList = new PropertyModifiableInfoList();
                m_PropertyInfoList.Add(new PropertyModifiableInfo("EngineeringMax", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("EngineeringMin", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("FormatSpecificationSet", Modifiable.AssumeNo));
                PropertyModifiableInfo modInfo = new PropertyModifiableInfo("FormatSpecificationSetName", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay);
                modInfo.VisibleInMultipleSelect = false;
                m_PropertyInfoList.Add(modInfo);
                m_PropertyInfoList.Add(new PropertyModifiableInfo("MeasurementSystem", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay));
                modInfo = new PropertyModifiableInfo("Precision", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay);
                // With ConvertBlankToNegative set, a blank precision entry can map to a negative
                // value, which HasPrecision treats as unset.
                Int32ConverterEx tc = new Int32ConverterEx("");
                tc.ConvertBlankToNegative = true;
                modInfo.CustomTypeConverter = tc;
                m_PropertyInfoList.Add(modInfo);
                m_PropertyInfoList.Add(new PropertyModifiableInfo("UnitsDisplayString", Modifiable.AssumeYes, ChangeEffectLevel.InvalidateDisplay));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasEngineeringMax", Modifiable.AssumeNo));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasEngineeringMin", Modifiable.AssumeNo));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasPrecision", Modifiable.AssumeNo));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("EnumerationValues", Modifiable.AssumeYes));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("FormatSpecificationGroupName", Modifiable.AssumeYes));
            }

            // Names not in this table fall back to the base class.
            PropertyModifiableInfo info = m_PropertyInfoList[propName];
            if (info == null)
                info = base.GetPropertyModifiableInfo(propName, authorizeModify);

            // The measurement system and set name properties get choice lists drawn from the
            // owning list. The entry is cloned first so the converter does not end up in the
            // shared table.
            if (propName == "MeasurementSystem" && m_OwningSet != null && m_OwningSet.FormatSpecificationSetList != null)
            {
                info = info.Clone();
                info.CustomTypeConverter = new StringSelectConverterWithGetChoiceHandler(new GetStringChoicesHandler(OnGetOwnerMeasurementSystemNames), true);
            }
            else if (propName == "FormatSpecificationSetName" && m_OwningSet != null)
            {
                info = info.Clone();
                info.CustomTypeConverter = new StringSelectConverterWithGetChoiceHandler(new GetStringChoicesHandler(OnGetFormatSpecSetNames), true);
            }

            // An AssumeYes entry becomes editable (Yes) when access is granted. It is cloned
            // before being changed, so the shared static entry keeps its value.
            if (info.Modifiable == Modifiable.AssumeYes && CanAccess(info.Access,authorizeModify))
            {
                info = info.Clone();
                info.Modifiable = Modifiable.Yes;
            }


            return info;
        }

        /// <summary>
        /// The choice callbacks read the list each time they are called, so the names offered
        /// follow later changes to the list.
        /// </summary>
        private string[] OnGetOwnerMeasurementSystemNames()
        {
            return m_OwningSet.FormatSpecificationSetList.MeasurementSystems;
        }

        private string[] OnGetFormatSpecSetNames()
        {
            return m_OwningSet.FormatSpecificationSetList.FormatSpecificationSetNames;
        }

        #endregion

        #region  IXmlSerial

        /// <summary>
        /// The XML forms of the numeric properties return null when the value is unset, so the
        /// attribute can be left out. Both getters and setters format and parse with the current
        /// culture.
        /// </summary>
        public string XmlEngineeringMin
        {
            get
            {
                if (!HasEngineeringMin)
                    return null;
                return EngineeringMin.ToString();
            }
            set
            {
                this.EngineeringMin = double.Parse(value);
            }
        }

        public string XmlEngineeringMax
        {
            get
            {
                if (!HasEngineeringMax)
                    return null;
                return EngineeringMax.ToString();
            }
            set
            {
                this.EngineeringMax = double.Parse(value);
            }
        }

        public string XmlPrecision
        {
            get
            {
                if (!this.HasPrecision)
                    return null;
                return this.Precision.ToString();
            }
            set
            {
                this.Precision = int.Parse(value);
            }
        }
        /// <summary>
        /// Writes the unset markers straight into the chosen fields, bypassing CheckModify and
        /// UpdateDiffs.
        /// </summary>
        public void Clear(bool clearEngineeringMin, bool clearEngineeringMax, bool clearPrecision)
        {
            if (clearEngineeringMin)
                m_EngineeringMin = double.NaN;
            if (clearEngineeringMax)
                m_EngineeringMax = double.NaN;
            if (clearPrecision)
                m_Precision = -1;
        }
        #endregion

        #region  ILocatable

        /// <summary>
        /// The locator is the owning set's location with this spec's LocatorID appended.
        /// </summary>
        public QuataTro.Automation.Locator Location
        {
            get
            {
                return m_OwningSet.Location.Add(LocatorID);
            }
        }

        #endregion

        #region  ISearchable
        /// <summary>
        /// A base match returns true at once, without checking the measurement system. Only a
        /// measurement system match adds this spec to results here.
        /// </summary>
        public override bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            if (base.Search(searchText, howTo, options, results))
                return true;

            if (SearchResults.SearchString(searchText, this.MeasurementSystem, howTo, options, true))
            {
                results.Add(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the replacement to the base properties and then to the measurement system,
        /// collecting both changes in one undo record. When the base replaces nothing, a new
        /// property-change record is made to hold a measurement system change, and it is returned
        /// only if something changed.
        /// </summary>
        public override bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.NoChange;
            IUndoRecord baseRecord;
            bool bHaveValues = false;

            if (!base.Replace(toBeReplaced, toReplaceWith, howTo, options, results, out baseRecord, out changeEffect))
                baseRecord = new UndoRecord_PropertyChange(this, ""); //create this in case one of the derived properties gets changed
            else
                bHaveValues = true;

            string sNewString;
            if (SearchResults.ReplaceString(this.MeasurementSystem, out sNewString, toBeReplaced, toReplaceWith, howTo, options))
            {
                ((UndoRecord_PropertyChange)baseRecord).AddChangedValue("MeasurementSystem", this.MeasurementSystem, sNewString, GetPropertyModifiableInfo("MeasurementSystem", false).ChangeLevel);
                // The reported effect is the larger of the base effect and the measurement
                // system's change level.
                changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)GetPropertyModifiableInfo("MeasurementSystem", false).ChangeLevel);
                // Assigned through the property after the undo value is recorded, so the spec is
                // also re-keyed in its owning set.
                this.MeasurementSystem = sNewString;

                bHaveValues = true;
            }

            if (bHaveValues)
                undoRecord = baseRecord;


            return bHaveValues;

        }
        #endregion

        #region  IQuataTroSerializable
        /// <summary>
        /// A missing MeasurementSystem attribute sets the empty string, which Validate later
        /// reports as an error. The set name and group go into fields only. The stored set name is
        /// what the getter returns while no owning set is attached.
        /// </summary>
        public override void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            base.ImportXmlAttributes(reader);

            if (reader.HasAttribute("MeasurementSystem"))
                this.MeasurementSystem = reader.AttrToString("MeasurementSystem");
            else
                this.MeasurementSystem = "";

            if (reader.HasAttribute("Units"))
                this.UnitsDisplayString = reader.AttrToString("Units");

            if (reader.HasAttribute("EngMin"))
                this.EngineeringMin = reader.AttrToDouble();

            if (reader.HasAttribute("EngMax"))
                this.EngineeringMax = reader.AttrToDouble();

            if (reader.HasAttribute("Prec"))
                this.Precision = reader.AttrToInt32();

            if (reader.HasAttribute("FormatSpecSetName"))
                m_FormatSpecSetName = reader.AttrToString();

            if (reader.HasAttribute("FormatSpecGroup"))
                m_FormatSpecGroupName = reader.AttrToString();
        }

        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return base.ImportXmlElement(reader);
        }

        /// <summary>
        /// Writes the attributes that ImportXmlAttributes reads back. Unset numbers are left out,
        /// so they keep their unset defaults on import. The set name is written every time and
        /// comes from the owning set's Description when a set is attached.
        /// </summary>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            base.ExportXmlAttributes(writer);

            if (this.MeasurementSystem != "")
                writer.WriteAttr("MeasurementSystem", this.MeasurementSystem);

            if ((this.UnitsDisplayString != ""))
                writer.WriteAttr("Units", this.UnitsDisplayString);

            if (this.HasEngineeringMin)
                writer.WriteAttr("EngMin", EngineeringMin);

            if (this.HasEngineeringMax)
                writer.WriteAttr("EngMax", EngineeringMax);

            if (this.HasPrecision)
                writer.WriteAttr("Prec", this.Precision);

            writer.WriteAttr("FormatSpecSetName", this.FormatSpecificationSetName);


            if (m_FormatSpecGroupName != "")
                writer.WriteAttr("FormatSpecGroup", m_FormatSpecGroupName);
        }

        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            base.ExportXmlElements(writer);
        }

        #endregion

        /// <summary>
        /// Limits are checked only for specs without enumerations: equal limits are an error, and
        /// so is a minimum above the maximum. For example, min 0 and max 100 passes, while min 100
        /// and max 0 reports FormatSpecInvalidMinMax. A null or empty measurement system is an
        /// error in every case. Every failed check is reported before returning, so one call can
        /// report several errors.
        /// </summary>
        public bool Validate(ref IErrorContext errorContext)
        {
            bool result = true;
            if (!this.iHasEnumerations)
            {
                int compareResult = this.EngineeringMin.CompareTo(this.EngineeringMax);
                if (compareResult == 0)
                {
                    errorContext.ReportError(this.Location, ErrorType.Error, String.Format(SymbolConfigResources.FormatSpecInvalid, this.iName, EngineeringMin.ToString()));
                    result = false;
                }
                else if (compareResult > 0)
                {
                    errorContext.ReportError(this.Location, ErrorType.Error, 
                        String.Format(SymbolConfigResources.FormatSpecInvalidMinMax, 
                        this.iName, 
                        EngineeringMin.ToString(), 
                        EngineeringMax.ToString()));
                    result = false;
                }
            }
            if (this.MeasurementSystem == null || this.MeasurementSystem == "")
            {
                errorContext.ReportError(this.Location, ErrorType.Error, String.Format(SymbolConfigResources.FormatSpecInvalidMeasSys, this.iName));
                result = false;
            }
            return result;

        }


        /// <summary>
        /// For each requested flag, the variable's own value wins, and the fallback spec fills in
        /// when the variable lacks one. The fallback is the sibling registered in the owning set
        /// for the given measurement system, or this spec when none is given or found. Example:
        /// with Units and Precision requested, a variable with empty units and precision 2 gets the
        /// fallback's units and precision 2.
        /// </summary>
        public FormatSpecGetVarSettingsResults Arbritrate(IVariable var, FormatSpecGetVarSettingsFlags flags, string measurementSystem)
        {
            FormatSpecGetVarSettingsResults results = new FormatSpecGetVarSettingsResults(flags, this);
            IFormatSpecification arbritrateSpec = null;

            if (!string.IsNullOrEmpty(measurementSystem))
                arbritrateSpec = m_OwningSet[measurementSystem];

            //if arbritrate spec is still null
            if (arbritrateSpec == null)
                arbritrateSpec = this;

            GEException.CheckForNullArgument(var, "var");

            if ((flags & FormatSpecGetVarSettingsFlags.Units) == FormatSpecGetVarSettingsFlags.Units)
            {
                if (string.IsNullOrEmpty(var.Units))
                    results.Units = arbritrateSpec.UnitsDisplayString;
                else
                    results.Units = var.Units;
            }

            if ((flags & FormatSpecGetVarSettingsFlags.DisplayHighLow) == FormatSpecGetVarSettingsFlags.DisplayHighLow)
            {
                if (var.HasDisplayHigh)
                    results.DisplayHigh = var.DisplayHigh;
                else
                    results.DisplayHigh = arbritrateSpec.EngineeringMax;

                if (var.HasDisplayLow)
                    results.DisplayLow = var.DisplayLow;
                else
                    results.DisplayLow = arbritrateSpec.EngineeringMin;
            }

            if ((flags & FormatSpecGetVarSettingsFlags.Precision) == FormatSpecGetVarSettingsFlags.Precision)
            {
                if (var.Precision < 0)
                    results.Precision = arbritrateSpec.Precision;
                else
                    results.Precision = var.Precision;
            }

            // Reading the fallback's enumerations requires it to be a FormatSpecification, because
            // of the cast.
            if ((flags & FormatSpecGetVarSettingsFlags.Enumerations) == FormatSpecGetVarSettingsFlags.Enumerations)
            {
                if (var.HasEnumerations)
                    results.EnumList = var.Enumerations;
                else
                    results.EnumList = ((FormatSpecification)arbritrateSpec).iEnumerations;
            }

            return results;
        }

        #region  Class Variables

        public const string XmlElementName = "FormatSpec";     // Our element name when we serialize ourselves into XML

        /// <summary>
        /// The set in which this spec is keyed by m_MeasurementSystem. Most owner-related members
        /// read through it.
        /// </summary>
        protected FormatSpecificationSet m_OwningSet = null;

        protected double m_EngineeringMin = double.NaN;
        protected double m_EngineeringMax = double.NaN;
        protected int m_Precision = -1;                 // number of decimal digits after separator to display
        protected string m_MeasurementSystem;           // "English", "Metric", etc
        protected string m_UnitsDisplayString;
        protected string m_FormatSpecSetName = "";      // for serialization purposes only
        protected string m_FormatSpecGroupName = "";
        #endregion

        #region  Static Variables
        /// <summary>
        /// Shared by every instance and built lazily by GetPropertyModifiableInfo.
        /// </summary>
        private static PropertyModifiableInfoList m_PropertyInfoList;
        #endregion
    }

    #region  FormatSpecificationSetList

    /// <summary>
    /// Top of a symbol list tree: it has no device and is its own root. It acts as the global list
    /// unless a temporary global list is assigned, in which case that list is returned instead.
    /// </summary>
    public class RootSymbolList : SymbolList, IGlobalSymbolList, IGlobalSymbolListOverridable
    {
        public RootSymbolList() { }

        public override IDevice iDevice
        {
            get { return null; }
        }

        public override SymbolList RootList
        {
            get { return this; }
        }

        public override SymbolList GlobalList
        {
            get
            {
                // The cast requires any temporary global list to derive from SymbolList.
                if (m_TemporaryGlobalList != null)
                    return (SymbolList)m_TemporaryGlobalList;
                return this;
            }
        }

        public IGlobalSymbolList TemporaryGlobalList
        {
            get
            {
                return m_TemporaryGlobalList;
            }
            set
            {
                m_TemporaryGlobalList = value;
            }
        }

        ISymbolListPromptHandler IGlobalSymbolList.PromptHandler
        {
            get
            {
                return m_PromptHandler;
            }
            set
            {
                m_PromptHandler = value;
            }
        }

        protected IGlobalSymbolList m_TemporaryGlobalList;
        protected ISymbolListPromptHandler m_PromptHandler;
    }

    /// <summary>
    /// Enumerates a nested symbol list tree depth first and yields the items assignable to the
    /// given type, which defaults to ISymbol.
    /// </summary>
    public class SymbolListFlattener : IEnumerable
    {
        protected ISymbolList m_List;
        private Type m_Type;

        public SymbolListFlattener(ISymbolList list, Type type)
        {
            this.m_List = list;
            this.m_Type = type;
        }

        public SymbolListFlattener(ISymbolList list)
        {
            this.m_List = list;
            m_Type = typeof(ISymbol);
        }

        /// <summary>
        /// An explicit stack of enumerators takes the place of recursion. The top enumerator is
        /// advanced until it is exhausted and then popped, so a nested list's items follow right
        /// after the list item itself. A list that matches the type is yielded and still descended
        /// into. A non-matching InterfaceVariableSymbolList yields its Variable when that matches.
        /// Example: [a, L[b, c], d] yields a, then L if it matches, then b, c, d.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            Stack<IEnumerator> stack = new Stack<IEnumerator>(); //Initial item in the list
            stack.Push(m_List.GetEnumerator());
            
            while (stack.Count > 0) 
            { 
                 IEnumerator curEnum = stack.Peek();

                if (curEnum.MoveNext()) //Keep moving forward till we hit the end or find another list
                {
                    object curObj = curEnum.Current;
                    ISymbolList newList = curObj as ISymbolList;
                    
                    if (m_Type.IsAssignableFrom(curObj.GetType()))//If it is a list and it of the type we just return it, otherwise we keep going
                        yield return curObj;
                    else if (newList != null)
                    {
                        InterfaceVariableSymbolList tempSymListWrapper = curObj as InterfaceVariableSymbolList;
                        if (tempSymListWrapper != null && m_Type.IsAssignableFrom(tempSymListWrapper.Variable.GetType()))
                        {
                            yield return tempSymListWrapper.Variable;
                        }
                    }
                    if (newList != null)
                        stack.Push(newList.GetEnumerator()); //If it is another list then we add it to the queue after the current. Basically depth first
                }
                else
                    stack.Pop(); //at the end of the list we get rid of this enumerator
            }
        }
    }

    #endregion  FormatSpecificationSetList

    /// <summary>
    /// Property info for the description properties whose label, category and help text name the
    /// symbol's languages. With no alternate language these overrides return null, and
    /// DescriptionAlt is also hidden.
    /// </summary>
    internal class SymbolDescPropertyModifiableInfo : PropertyModifiableInfo
    {
        private ISymbol m_Symbol;
        public SymbolDescPropertyModifiableInfo(string propName, Modifiable mod, ChangeEffectLevel change, ISymbol sym)
            :
            base(propName, mod, change)
        {

            m_Symbol = sym;

            //if the prop name is set to DescriptionAlt and there's no alternate then act like this is not visible
            //without this, we get an annoying property grid behavior of a change to the alternate language
            //causing the grid to snap back to the first propertys position in the list, which is the documentation,
            //which becomes a problem for the user if they want to enter the documentation
            if (propName == "DescriptionAlt" && sym.AlternateLanguage == null)
                Visible = false;
        }
        /// <summary>
        /// The copy constructor leaves m_Symbol unset, and Clone copies it afterwards.
        /// </summary>
        public SymbolDescPropertyModifiableInfo(SymbolDescPropertyModifiableInfo src)
            :
            base(src)
        {
        }

        public override PropertyModifiableInfo Clone()
        {
            SymbolDescPropertyModifiableInfo clone = new SymbolDescPropertyModifiableInfo(this);
            clone.m_Symbol = this.m_Symbol;
            return clone;
        }

        /// <summary>
        /// The Description property gets the primary language name, and any other property name
        /// gets the alternate one, both formatted into the same label.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (m_Symbol.AlternateLanguage == null)
                    return null;

                if (PropertyName == "Description")
                    return string.Format(GlobalResources.xDescription, m_Symbol.PrimaryLanguage.DisplayName);
                else
                    return string.Format(GlobalResources.xDescription, m_Symbol.AlternateLanguage.DisplayName);
            }
        }

        public override string Category
        {
            get
            {
                if (m_Symbol.AlternateLanguage == null)
                    return null;
                else
                    return GlobalResources.Description;
            }
        }

        /// <summary>
        /// Follows the same split as DisplayName, with separate help texts for the primary and
        /// alternate language.
        /// </summary>
        public override string Description
        {
            get
            {
                if (m_Symbol.AlternateLanguage == null)
                    return null;
                else if (PropertyName == "Description")
                    return String.Format(SymbolConfigResources.PrimaryLangDescription, m_Symbol.PrimaryLanguage.DisplayName);
                else
                    return String.Format(SymbolConfigResources.AlternateLanguageDesc, m_Symbol.AlternateLanguage.DisplayName);
            }
        }
    }
}

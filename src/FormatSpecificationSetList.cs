/*
 * Keeps a registry of named format specifications grouped into sets, where each set holds one
 * specification per measurement system, and derives linear conversions between them. The list
 * indexes sets by description and specifications by name, both ignoring case, and also keeps the
 * specifications in a plain list in the order they were added. FormatSpecificationSet keys its own
 * members by measurement system and forwards its adds and removes to its owning list, so both
 * levels stay in step. Renaming a set calls back into the list to re-key it. The list saves itself
 * as FormatSpecifications.xml in the system's working directory, and the explicit interface Add
 * and Remove members check write access before delegating to the public ones, which do not check.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;

using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
    /// <summary>
    /// Top-level container bound to a system (m_Sys), which supplies the working directory, access
    /// checks, the locator root and change tracking. Its collections must agree: a specification in
    /// m_SpecsDict is also in m_FlatSpecList. Add, Remove, Clear, AddFormatSpecification and
    /// RemoveFormatSpecification each update both together.
    /// </summary>
    [QuataTro.Util.PrimaryInterfaceAttribute(typeof(IFormatSpecificationSetList))]

    [XmlFileAbleAttribute()]
    public class FormatSpecificationSetList : QuataTro.Automation.IFormatSpecificationSetList, ICollection, IEnumerable, IXmlSerialize, IXmlSerializable, ILocatable, IModifiable, IValidateAble
    {
        /// <summary>
        /// Element name used when the list is written to and read from XML, and the prefix of
        /// LocatorID.
        /// </summary>
        public const string XmlElementName = "FormatSpecificationSetList";

        /// <summary>
        /// Save, Open, LocatorID and Location use sys without a null check. CanAccess returns false
        /// when sys is null.
        /// </summary>
        public FormatSpecificationSetList(QuataTro.Automation.ISystem sys)
        {
            m_Sys = sys;
        }

        #region [Member Definitions]
        /// <summary>
        /// Revision stamp stored in the XML Revision attribute; it defaults to DateTime's minimum
        /// value.
        /// </summary>
        private DateTime                m_Revision          = new DateTime();
        private QuataTro.Automation.ISystem            m_Sys               = null;

        /// <summary>
        /// Specifications keyed by name, sorted and compared without regard to case. "Temp" and
        /// "TEMP" therefore clash, and name arrays come out in case-insensitive order.
        /// </summary>
        protected IDictionary           m_SpecsDict         = new SortedList(new CaseInsensitiveComparer());
        /// <summary>
        /// Sets keyed by Description; the true argument makes the keys case-insensitive.
        /// </summary>
        protected IDictionary           m_SpecSetHash       = new System.Collections.Specialized.HybridDictionary(true);

        /// <summary>
        /// Measurement systems used as conversion source and destination. They stay null until set
        /// and are persisted as XML attributes.
        /// </summary>
        private string                  m_SdbMeasurementSystem1 = null;
        private string                  m_SdbMeasurementSystem2 = null;

        /// <summary>
        /// Shared by all instances and filled lazily by the first GetPropertyModifiableInfo call.
        /// </summary>
        private static QuataTro.Automation.PropertyModifiableInfoList   m_PropertyInfoList;

        /// <summary>
        /// Holds the same specifications as m_SpecsDict, but in insertion order; Validate walks
        /// this list.
        /// </summary>
        protected ArrayList             m_FlatSpecList      = new ArrayList();
        #endregion

        #region [IFormatSpecificationSetList and related interface implementation]
        public DateTime Revision
        {
            get
            {
                return this.m_Revision;
            }
            set
            {
                m_Revision = value;
            }

        }

        /// <summary>
        /// Rebuilt on each read from every registered specification, dropping duplicates that
        /// differ only in case and returning the rest sorted case-insensitively. Because
        /// m_SpecsDict yields specifications in name order, the spelling kept for a duplicate is
        /// the one on the lowest-named specification. For example, spec "A" in "SI", "B" in "si"
        /// and "C" in "Imperial" give ["Imperial", "SI"].
        /// </summary>
        public string[] MeasurementSystems
        {
            get
            {
                SortedList msSortedList = new SortedList(new CaseInsensitiveComparer());

                foreach(QuataTro.Automation.IFormatSpecification formatSpec in m_SpecsDict.Values)
                {
                    if (!msSortedList.Contains(formatSpec.MeasurementSystem))
                        msSortedList.Add(formatSpec.MeasurementSystem, formatSpec.MeasurementSystem);
                }

                string[] msArray = new string[msSortedList.Count];
                msSortedList.Values.CopyTo(msArray, 0);

                return msArray;
            }
        }

        /// <summary>
        /// Returns a FormatSpecificationSet in the list based on the description.
        /// </summary>
        public QuataTro.Automation.IFormatSpecificationSet this[string formatSpecificationSetDescription]
        {
            get
            {
                // Returns null when no set has this description, because the HybridDictionary
                // indexer yields null for a missing key and the cast passes it through.
                return m_SpecSetHash[formatSpecificationSetDescription] as QuataTro.Automation.IFormatSpecificationSet;
            }
        }

        /// <summary>
        /// Adds a new FormatSpecificationGroup to the list.
        /// </summary>
        public QuataTro.Automation.IFormatSpecificationSet Add(string formatSpecificationSetDescription)
        {
            FormatSpecificationSet newOne = new FormatSpecificationSet(this);
            // The Description setter runs first and throws NameInUse if a set with this
            // description, in any case, is already registered. A new set has no old name, so the
            // setter does not call OnSpecSetRename.
            newOne.Description = formatSpecificationSetDescription;

            try
            {
                // Any failure of the dictionary Add, such as a null key, is reported as
                // AddNameInUse. At that point the new set exists only locally, so the list is
                // unchanged.
                m_SpecSetHash.Add(formatSpecificationSetDescription, newOne);
            }
            catch
            {
                throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, formatSpecificationSetDescription);
            }

            return newOne;
        }

        /// <summary>
        /// Returns null instead of adding when the system refuses Authorized_Write, so callers of
        /// the interface must handle null.
        /// </summary>
        IFormatSpecificationSet QuataTro.Automation.IFormatSpecificationSetList.Add(string formatSpecificationSetDescription)
        {
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return null;

            return this.Add(formatSpecificationSetDescription);
        }

        /// <summary>
        /// Adds a new formatSpecificationSetDescription to the list.
        /// </summary>
        public QuataTro.Automation.IFormatSpecificationSet Add(QuataTro.Automation.IFormatSpecificationSet specSet)
        {
            // Specification names are checked before anything is registered, so on a clash the
            // list is left unchanged. Then the set is registered, and its specifications one by one.
            foreach (QuataTro.Automation.IFormatSpecification formatSpec in specSet as System.Collections.IEnumerable)
                if (this.m_SpecsDict.Contains(formatSpec.Name))
                    throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, formatSpec.Name);

            // A duplicate description fails here, before any specification has been registered, so
            // the list stays unchanged.
            try
            {
                this.m_SpecSetHash.Add(specSet.Description, specSet);
            }
            catch
            {
                throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, specSet.Description);
            }

            foreach (QuataTro.Automation.IFormatSpecification formatSpec in specSet as System.Collections.IEnumerable)
            {
                try
                {
                    // The flat list is appended only after the keyed add succeeds, which keeps
                    // both collections in step.
                    this.m_SpecsDict.Add(formatSpec.Name, formatSpec);
                    this.m_FlatSpecList.Add(formatSpec);
                }
                catch
                {
                    throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, formatSpec.Name);
                }
            }

            return specSet;
        }

        /// <summary>
        /// Same access gate as the other interface Add: returns null when write access is refused.
        /// </summary>
        QuataTro.Automation.IFormatSpecificationSet QuataTro.Automation.IFormatSpecificationSetList.Add(QuataTro.Automation.IFormatSpecificationSet specSet)
        {
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return null;

            return this.Add(specSet);
        }

        /// <summary>
        /// Called by FormatSpecificationSet.Description after the new name has been checked as free
        /// and stored. The Add below re-keys the same set object from oldName to its new
        /// description.
        /// </summary>
        internal void OnSpecSetRename(QuataTro.Automation.IFormatSpecificationSet specSet, string oldName)
        {
            m_SpecSetHash.Remove(oldName);
            m_SpecSetHash.Add(specSet.Description, specSet);
        }

        /// <summary>
        /// Retuns bool -- whether a FormatSpecificationSet is in the list.
        /// </summary>
        public bool Contains(QuataTro.Automation.IFormatSpecificationSet specSet)
        {
            // Matches by description, ignoring case, not by object identity. A different set
            // object with the same description also counts as contained.
            return m_SpecSetHash.Contains(specSet.Description);
        }

        /// <summary>
        /// Removes a FormatSpecificationgroup from the list.
        /// </summary>
        public void Remove(QuataTro.Automation.IFormatSpecificationSet specSet)
        {
            // The set's specifications leave both the name index and the flat list before the set
            // itself is removed by description.
            foreach (QuataTro.Automation.IFormatSpecification formatSpec in specSet as System.Collections.IEnumerable)
            {
                m_SpecsDict.Remove(formatSpec.Name);
                m_FlatSpecList.Remove(formatSpec);
            }

            m_SpecSetHash.Remove(specSet.Description);
        }

        /// <summary>
        /// Does nothing, silently, when write access is refused.
        /// </summary>
        void QuataTro.Automation.IFormatSpecificationSetList.Remove(QuataTro.Automation.IFormatSpecificationSet specSet)
        {
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return;

            this.Remove(specSet);
        }

        /// <summary>
        /// Empties all three collections. The sets keep their own members; only the list forgets
        /// them.
        /// </summary>
        public void Clear()
        {
            m_SpecsDict.Clear();
            m_SpecSetHash.Clear();
            m_FlatSpecList.Clear();
        }

        /// <summary>
        /// Derives the linear map dest = m * src + b that carries src's engineering range onto
        /// dest's. Example: src 0..100 and dest 32..212 give m = 180 / 100 = 1.8 and b = 32 - 1.8 *
        /// 0 = 32, so 50 maps to 122. Returns false, with both factors NaN, when either spec is
        /// null or lacks an engineering minimum or maximum.
        /// </summary>
        public bool GetConversionFactors(QuataTro.Automation.IFormatSpecification src, QuataTro.Automation.IFormatSpecification dest, out double m, out double b)
        {
            m = double.NaN;
            b = double.NaN;

            if( src == null)
                return false;

            if (!src.HasEngineeringMin || !src.HasEngineeringMax)
                return false;

            if (dest == null)
                return false;

            if (!dest.HasEngineeringMin || !dest.HasEngineeringMax)
                return false;

            m = (dest.EngineeringMax - dest.EngineeringMin) / (src.EngineeringMax - src.EngineeringMin);

            // b makes src's minimum land on dest's minimum. Since m is the ratio of the ranges,
            // the maxima then coincide as well.
            b = dest.EngineeringMin - m * src.EngineeringMin;

            return true;
        }

        public bool GetConversionFactors(QuataTro.Automation.IVariable srcVar, QuataTro.Automation.IFormatSpecification dest, out double m, out double b)
        {
            m = double.NaN;
            b = double.NaN;

            if (srcVar == null) return false;

            // srcVar.FormatSpecification holds a specification name. A null or unknown name yields
            // a null src, which the overload below reports as false.
            QuataTro.Automation.IFormatSpecification src = this.GetFormatSpecification(srcVar.FormatSpecification);

            return this.GetConversionFactors(src, dest, out m, out b);
        }

        /// <summary>
        /// Converts a raw value from the variable's own specification range to destFmtSpec's range.
        /// Returns NaN when the variable names no specification, the name is unknown, or either
        /// side lacks a full engineering range. With the 0..100 to 32..212 example, val 25 gives 25
        /// * 1.8 + 32 = 77.
        /// </summary>
        public double ConvertValue(QuataTro.Automation.IVariable var, double val, QuataTro.Automation.IFormatSpecification destFmtSpec)
        {
            if (var.FormatSpecification == null)
                return double.NaN;

            QuataTro.Automation.IFormatSpecification srcFmtSpec = this.GetFormatSpecification(var.FormatSpecification);

            if (srcFmtSpec == null)
                return double.NaN;

            double fac, off;

            if (!this.GetConversionFactors(srcFmtSpec, destFmtSpec, out fac, out off))
                return double.NaN;

            return val * fac + off;
        }

        /// <summary>
        /// First - A measurement system that is considered the 'source'for conversions.
        /// </summary>
        string QuataTro.Automation.IFormatSpecificationSetList.SdbMeasurementSystem1
        {
            get
            {
                return this.SdbMeasurementSystem1;
            }
            set
            {
                // CheckModify is called before the write and UpdateDiffs after it, together with
                // the system. An unchanged value, compared case-sensitively, skips both calls.
                if (this.SdbMeasurementSystem1 != value)
                {
                    PropertyModifiableInfo pmi = QuataTro.Automation.PropertyModifiableInfo.CheckModify("SdbMeasurementSystem1", this);

                    this.SdbMeasurementSystem1 = value;

                    QuataTro.Automation.PropertyModifiableInfo.UpdateDiffs(pmi, TheSystem);
                }
            }
        }

        /// <summary>
        /// Second - A measurement system that is considered the 'destination' for conversions.
        /// </summary>
        string QuataTro.Automation.IFormatSpecificationSetList.SdbMeasurementSystem2
        {
            get
            {
                return this.SdbMeasurementSystem2;
            }
            set
            {
                // Same pattern as SdbMeasurementSystem1: CheckModify before the assignment and
                // UpdateDiffs after it, with neither call when the value is unchanged.
                if (this.SdbMeasurementSystem2 != value)
                {
                    PropertyModifiableInfo pmi = QuataTro.Automation.PropertyModifiableInfo.CheckModify("SdbMeasurementSystem2", this);

                    this.SdbMeasurementSystem2 = value;

                    QuataTro.Automation.PropertyModifiableInfo.UpdateDiffs(pmi, TheSystem);
                }
            }
        }

        /// <summary>
        /// Plain accessor with no change tracking. The interface property wraps it with CheckModify
        /// and UpdateDiffs; Replace uses it directly, and XML import writes the field itself.
        /// </summary>
        public string SdbMeasurementSystem1
        {
            get
            {
                return m_SdbMeasurementSystem1;
            }
            set
            {
                m_SdbMeasurementSystem1 = value;
            }
        }

        public string SdbMeasurementSystem2
        {
            get
            {
                return m_SdbMeasurementSystem2;
            }
            set
            {
                m_SdbMeasurementSystem2 = value;
            }
        }
        #endregion
        #region [ICollection Implementation]
        /// <summary>
        /// Copies the sets, not the specifications, matching what Count and GetEnumerator expose.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            m_SpecSetHash.Values.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return m_SpecSetHash.Count;
            }
        }
        #endregion

        #region [IEnumerable Implementation]
        /// <summary>
        /// Yields sets in the HybridDictionary's order, which is not sorted by description.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_SpecSetHash.Values.GetEnumerator();
        }
        #endregion

        #region [Support for Legacy Constructs - Direct FormatSpecification Modification without FormatSpecificationSet]
        /// <summary>
        /// Taken from the specification dictionary rather than from the set dictionary that the
        /// enumeration uses.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return m_SpecsDict.SyncRoot;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return m_SpecsDict.IsSynchronized;
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later adds and removes.
        /// </summary>
        public ICollection FlatFormatSpecificationList
        {
            get
            {
                return m_FlatSpecList;
            }
        }

        /// <summary>
        /// Returns the names in this collection of FormatSpecifications.
        /// </summary>
        public string[] FlatFormatSpecificationNames
        {
            get
            {
                // Names come out in the case-insensitive sorted order of m_SpecsDict.
                string[] names = new string[m_SpecsDict.Keys.Count];

                this.m_SpecsDict.Keys.CopyTo(names, 0);

                return names;
            }
        }

        public string[] FormatSpecificationSetNames
        {
            get
            {
                // Descriptions come out in the set dictionary's order, which is not sorted.
                string[] names = new string[m_SpecSetHash.Count];

                m_SpecSetHash.Keys.CopyTo(names, 0);

                return names;
            }
        }

        /// <summary>
        /// Return a FormatSpecification based on the name.
        /// </summary>
        public QuataTro.Automation.IFormatSpecification GetFormatSpecification(string specName)
        {
            // Returns null for an unknown or missing name, because of the "as" cast on the
            // dictionary lookup; a null name is not looked up.
            return specName == null ? null : m_SpecsDict[specName] as QuataTro.Automation.IFormatSpecification;
        }

        /// <summary>
        /// Add a FormatSpecification in this collection.
        /// </summary>
        public void AddFormatSpecification(QuataTro.Automation.IFormatSpecification spec)
        {
            // The name check happens before any collection is touched, so a clash leaves the list
            // unchanged.
            if (m_SpecsDict.Contains(spec.Name))
                throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, (Exception)null, spec.Name);

            m_SpecsDict.Add(spec.Name, spec);

            m_FlatSpecList.Add(spec);

            // Registers the specification's owning set the first time one of its members arrives,
            // looked up by description without regard to case. This is how a set that was never
            // passed to Add becomes visible in the list.
            if (!this.m_SpecSetHash.Contains(spec.FormatSpecificationSet.Description))
                this.m_SpecSetHash.Add(spec.FormatSpecificationSet.Description, spec.FormatSpecificationSet);
        }


        /// <summary>
        /// Remove a FormatSpecification from this collection.
        /// </summary>
        public void RemoveFormatSpecification(QuataTro.Automation.IFormatSpecification spec)
        {
            // The owning set stays registered even when this was its last specification. Removing
            // an absent name or item does nothing.
            m_SpecsDict.Remove(spec.Name);
            m_FlatSpecList.Remove(spec);
        }
        #endregion

        #region [IVersionedCollection Interface]
        public QuataTro.Automation.ISystem TheSystem
        {
            get
            {
                return m_Sys;
            }
        }
        #endregion

        #region [IXmlPersist Interface]
        /// <summary>
        /// Fixed file name that Save and Open join to the system's WorkingDirectory.
        /// </summary>
        public static string FileName
        {
            get
            {
                return "FormatSpecifications.xml";
            }
        }

        /// <summary>
        /// Saves the FormatSpecificationSetList to an XML file.
        /// </summary>
        public virtual void Save()
        {
            // The working directory is created first when it is missing, so writing the file does
            // not fail for lack of a folder.
            string name = m_Sys.WorkingDirectory;

            DirectoryInfo dirInfo = new DirectoryInfo(name);

            if (!dirInfo.Exists)
                dirInfo.Create();

            name = Path.Combine(m_Sys.WorkingDirectory, FileName);

            XmlDocWriter.WriteToFile(this, name, XmlOptions.None);
        }

        /// <summary>
        /// Opens the FormatSpecificationSetList from a XML file.
        /// </summary>
        public virtual void Open()
        {
            // A missing file is not an error; the list keeps what it already holds. Open does not
            // call Clear before reading.
            string name = Path.Combine(m_Sys.WorkingDirectory, FileName);

            if (!File.Exists(name))
                return;

            XmlDocReader.ReadFile(name, null, this);
        }
        #endregion

        #region [IXmlSerialize Interface]
        public virtual void ImportXmlAttributes(QuataTro.Automation.IXmlTextReaderEx reader)
        {
            // Revision is read unconditionally. The two measurement systems are assigned only when
            // their attribute is present, so a missing attribute keeps the current value. Both are
            // written to the fields directly, without CheckModify or UpdateDiffs.
            this.m_Revision = reader.AttrToDateTime("Revision");

            if (reader.HasAttribute("SdbMeasurementSystem1"))
                m_SdbMeasurementSystem1 = reader.AttrToString();

            if (reader.HasAttribute("SdbMeasurementSystem2"))
                m_SdbMeasurementSystem2 = reader.AttrToString();
        }

        public virtual bool ImportXmlElement(QuataTro.Automation.IXmlTextReaderEx reader)
        {
            if (reader.Name == FormatSpecificationSet.XmlElementName)
            {
                // The new set is bound to this list but not put into m_SpecSetHash here;
                // AddFormatSpecification registers it by description when one of its
                // specifications is added. Importing its Description throws NameInUse if a set
                // with that description is already registered.
                FormatSpecificationSet item = new FormatSpecificationSet(this);
                reader.Import(item);
                return true;
            }

            return false;
        }

        public virtual void ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Revision", m_Revision);

            writer.WriteAttributeString("SdbMeasurementSystem1", m_SdbMeasurementSystem1);
            writer.WriteAttributeString("SdbMeasurementSystem2", m_SdbMeasurementSystem2);
        }

        public virtual void ExportXmlElements(QuataTro.Automation.IXmlTextWriterEx writer)
        {
            // Each registered set is exported as its own element, in the set dictionary's order;
            // the loop casts each entry to FormatSpecificationSet.
            foreach (FormatSpecificationSet item in this)
            {
                writer.Export(item, FormatSpecificationSet.XmlElementName);
            }
        }
        #endregion

        #region [ILocatable Interface]
        public string LocatorID
        {
            get
            {
                // Joins the element name and the system's name, e.g.
                // "FormatSpecificationSetList:Main" for a system named Main, so lists of different
                // systems get different IDs.
                return FormatSpecificationSetList.XmlElementName + ":" + this.m_Sys.Name;
            }
        }

        public QuataTro.Automation.Locator Location
        {
            get
            {
                return m_Sys.Location.Add(LocatorID);
            }
        }

        /// <summary>
        /// Resolves one step of a locator path. loc[index] is compared with ==, so case must match,
        /// against each set's ID of the form "FormatSpecificationSet:" plus its description. The
        /// first match is returned, or null when there is none.
        /// </summary>
        public QuataTro.Automation.ILocatable Find(QuataTro.Automation.Locator loc, int index)
        {
            foreach (FormatSpecificationSet item in m_SpecSetHash.Values)
            {
                if (item.LocatorID == loc[index])
                    return item;
            }

            return null;
        }
        #endregion

        #region [ISearchReplace Interface]
        public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            bool found = false;

            // Iterates a copy of the set values, so the loop does not run over the live
            // dictionary.
            System.Collections.ArrayList specSets = new System.Collections.ArrayList(this.m_SpecSetHash.Values);

            foreach (FormatSpecificationSet formatSpecSet in specSets)
            {
                // The |= keeps searching after a hit, so each set adds its own results.
                found |= formatSpecSet.Search(searchText, howTo, options, results);
            }

            // The list itself is added to results at most once, even when both measurement systems
            // match.
            if (SearchResults.SearchString(searchText, this.SdbMeasurementSystem1, howTo, options, true)
                || SearchResults.SearchString(searchText, this.SdbMeasurementSystem2, howTo, options, true))
            {
                results.Add(this);
                found = true;
            }

            return found;
        }

        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            bool found = false;

            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;

            UndoRecord_PropertyChange thisUndoRecord = new UndoRecord_PropertyChange(this, "");

            string newString;

            // Each changed property goes into one shared undo record with its change level. The
            // new value is assigned through the plain property, so CheckModify and UpdateDiffs are
            // not called here.
            if (SearchResults.ReplaceString(this.SdbMeasurementSystem1, out newString, toBeReplaced, toReplaceWith, howTo, options))
            {
                thisUndoRecord.AddChangedValue("SdbMeasurementSystem1", this.SdbMeasurementSystem1, newString, GetPropertyModifiableInfo("SdbMeasurementSystem1", false).ChangeLevel);

                // Levels are compared by their numeric enum values, so changeEffect ends up with
                // the highest level among the changed properties.
                changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)GetPropertyModifiableInfo("SdbMeasurementSystem1", false).ChangeLevel);


                this.SdbMeasurementSystem1 = newString;

                found = true;
            }

            if (SearchResults.ReplaceString(this.SdbMeasurementSystem2, out newString, toBeReplaced, toReplaceWith, howTo, options))
            {
                thisUndoRecord.AddChangedValue("SdbMeasurementSystem2", this.SdbMeasurementSystem2, newString, GetPropertyModifiableInfo("SdbMeasurementSystem2", false).ChangeLevel);

                changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)GetPropertyModifiableInfo("SdbMeasurementSystem2", false).ChangeLevel);


                this.SdbMeasurementSystem2 = newString;

                found = true;
            }

            // undoRecord stays null when nothing matched. When something matched, it receives the
            // property-change record built above.
            if (found)
            {
                if (undoRecord == null)
                    undoRecord = thisUndoRecord;
                else if (undoRecord is IUndoRecordMultiple)
                    ((IUndoRecordMultiple)undoRecord).UndoRecords.Add(thisUndoRecord);
                else
                {
                    IUndoRecordMultiple multUndo = new UndoRecord_Multiple("");

                    multUndo.UndoRecords.Add(undoRecord);
                    multUndo.UndoRecords.Add(thisUndoRecord);

                    undoRecord = multUndo;
                }
            }

            return found;
        }
        #endregion

        #region [Node Specific Properties / Methods]
        /// <summary>
        /// Denies access instead of throwing when the list has no system; the authorize flag is
        /// passed through to the system's check.
        /// </summary>
        private bool CanAccess(AccessRight right, bool authorize)
        {
            if (m_Sys == null)
                return false;

            return m_Sys.CanAccess(right, authorize);
        }


        /// <summary>
        /// Returns the info associated with a particular property.
        /// </summary>
        /// <param name="propName">Name of the property whose info is to be returned.</param>
        /// <returns>An instance of the PropertyModifiableInfo class.</returns>
        public QuataTro.Automation.PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            // Fills the shared static list on first use; both SDB properties start read-only with
            // the ExecutableModified change level.
            if (m_PropertyInfoList == null)
            {
                m_PropertyInfoList = new QuataTro.Automation.PropertyModifiableInfoList();

                m_PropertyInfoList.Add(new QuataTro.Automation.PropertyModifiableInfo("SdbMeasurementSystem1", QuataTro.Automation.Modifiable.StandardTypeReadOnly, QuataTro.Automation.ChangeEffectLevel.ExecutableModified));
                m_PropertyInfoList.Add(new QuataTro.Automation.PropertyModifiableInfo("SdbMeasurementSystem2", QuataTro.Automation.Modifiable.StandardTypeReadOnly, QuataTro.Automation.ChangeEffectLevel.ExecutableModified));
            }

            QuataTro.Automation.PropertyModifiableInfo pmi = m_PropertyInfoList[propName];

            // Unknown property names yield null.
            if (pmi == null) return null;

            if (propName == "SdbMeasurementSystem1" || propName == "SdbMeasurementSystem2")
            {
                // With SDB disabled on the system, the property is hidden on a clone and returned
                // at once, so it never gets the editable upgrade below.
                if (!this.TheSystem.SdbEnable)
                {
                    pmi = pmi.Clone();
                    pmi.Visible = false;
                    return pmi;
                }

                // Offers the known measurement systems as a drop-down list, rebuilt on each call
                // through OnGetMeasurementSystemNames, on a clone so the shared entry keeps none.
                pmi = pmi.Clone();
                pmi.CustomTypeConverter = new StringSelectConverterWithGetChoiceHandler(new GetStringChoicesHandler(OnGetMeasurementSystemNames), false);
            }

            // The editable upgrade also works on a clone, so the shared read-only entry is never
            // changed. It applies only when the system grants the entry's Access right, with
            // authorizeModify passed through.
            if (pmi.Modifiable == QuataTro.Automation.Modifiable.StandardTypeReadOnly && TheSystem.CanAccess(pmi.Access, authorizeModify))
            {
                pmi = pmi.Clone();
                pmi.Modifiable = Modifiable.StandardTypeEditable;
            }

            return pmi;
        }

        /// <summary>
        /// Builds the drop-down choices: an array one longer than MeasurementSystems, with an empty
        /// first entry so a blank choice is offered. For example, two systems give ["", "Imperial",
        /// "SI"].
        /// </summary>
        private string[] OnGetMeasurementSystemNames()
        {
            string[] sysNames = new string[MeasurementSystems.Length + 1];

            ArrayList sysNameList = new ArrayList();

            sysNameList.Add("");
            sysNameList.AddRange(MeasurementSystems);
            sysNameList.CopyTo(sysNames, 0);

            return sysNames;
        }
        #endregion

        #region [IValidateable Interface]
        public bool  Validate(ref QuataTro.Automation.IErrorContext errorContext)
        {
            // A null context is replaced by a new ErrorContext, which reaches the caller through
            // the ref parameter.
            if (errorContext == null)
                errorContext = new ErrorContext();

            int origErrors = errorContext.Errors;

            foreach (QuataTro.Automation.IFormatSpecification formatSpec in this.m_FlatSpecList)
            {
                formatSpec.Validate(ref errorContext);
            }

            // Failure is judged by growth of the error count, so errors already in the passed
            // context do not cause false by themselves. For example, 2 errors before and 3 after
            // give false; 2 before and 2 after give true.
            if (origErrors < errorContext.Errors)
                return false;

            return true;
        }
        #endregion

        #region [IArbritrator Interface]
        public QuataTro.Automation.FormatSpecGetVarSettingsResults Arbritrate(QuataTro.Automation.IVariable var, QuataTro.Automation.FormatSpecGetVarSettingsFlags flags, string measurementSystem)
        {
            // Throws through CheckForNullArgument when var is null.
            QuataTro.Automation.GEException.CheckForNullArgument(var, "var");

            QuataTro.Automation.IFormatSpecification formatSpec = this.GetFormatSpecification(var.FormatSpecification);

            // When the variable's named specification is registered, the decision is delegated to
            // it. Otherwise the results come from the variable's own units, precision, display
            // limits and enumerations, with no specification.
            if (formatSpec != null)
                return formatSpec.Arbritrate(var, flags, measurementSystem);

            else
                return new QuataTro.Automation.FormatSpecGetVarSettingsResults(flags, null, var.Units, var.Precision, var.DisplayHigh, var.DisplayLow, var.Enumerations);
        }
        #endregion
    }

    /// <summary>
    /// One named group of format specifications, holding at most one per measurement system,
    /// compared without regard to case. Adds and removes here are mirrored into the owning
    /// FormatSpecificationSetList. The Description is kept unique within that list, and the system
    /// comes from the list.
    /// </summary>
    [QuataTro.Util.PrimaryInterfaceAttribute(typeof(IFormatSpecificationSet))]
    public class FormatSpecificationSet : QuataTro.Automation.IFormatSpecificationSet, ICollection, IEnumerable, IXmlSerialize, IXmlSerializable, ILocatable, IModifiable
    {
        /// <summary>
        /// Element name under which the owning list reads and writes each set.
        /// </summary>
        public const string XmlElementName = "FormatSpecificationSet";

        public FormatSpecificationSet(FormatSpecificationSetList setList)
        {
            this.m_SetList = setList;
        }

        #region [Member Definitions]
        protected FormatSpecificationSetList        m_SetList             = null;
        /// <summary>
        /// Specifications keyed by measurement system; true makes the keys case-insensitive, so
        /// "SI" and "si" collide.
        /// </summary>
        protected IDictionary                       m_SpecsHash           = new System.Collections.Specialized.HybridDictionary(true);
        /// <summary>
        /// Stays null until first assigned; the owning list indexes the set under this value.
        /// </summary>
        protected string                            m_Description         = null;

        private static QuataTro.Automation.PropertyModifiableInfoList       m_PropertyInfoList;
        #endregion

        #region [IFormatSpecificationSet and related interface implementation]

        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                // Assigning the same value, compared case-sensitively, does nothing. A new value
                // is rejected with NameInUse when the list already has a set under it, ignoring
                // case. If this set is registered, that lookup finds the set itself, so changing
                // only the case, e.g. "Flow" to "FLOW", also throws.
                if (this.m_Description != value)
                {
                    if (this.m_SetList[value] != null)
                        throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.NameInUse, value);

                    string oldName = this.m_Description;

                    // The new name is stored before OnSpecSetRename runs, because the list re-keys
                    // by specSet.Description. The set is re-keyed only when it had a non-empty old
                    // name, so a first assignment does not register it.
                    this.m_Description = value;

                    if (oldName != null && oldName != "")
                        this.m_SetList.OnSpecSetRename(this, oldName);
                }
            }
        }

        public FormatSpecificationSetList FormatSpecificationSetList
        {
            get
            {
                return this.m_SetList;
            }
        }

        public ISystem TheSystem
        {
            get
            {
                return this.m_SetList.TheSystem;
            }
        }

        public QuataTro.Automation.IFormatSpecification this[string measurementSystem]
        {
            get
            {
                // Null for a measurement system that has no specification in this set.
                return m_SpecsHash[measurementSystem] as QuataTro.Automation.IFormatSpecification;
            }
        }

        public void Add(QuataTro.Automation.IFormatSpecification spec)
        {
            try
            {
                // Inserting into this set comes first, so a second specification for the same
                // measurement system fails with FormatSpecMeasNameAddNameInUse before the list is
                // touched.
                m_SpecsHash.Add(spec.MeasurementSystem, spec);
            }
            catch (Exception e)
            {
                throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.FormatSpecMeasNameAddNameInUse, e, spec.MeasurementSystem, this.Description);
            }

            try
            {
                m_SetList.AddFormatSpecification(spec);
            }
            catch (Exception e)
            {
                // If the list rejects the specification, e.g. because its name is taken, the set
                // entry is removed again, so a name clash leaves both set and list as they were.
                m_SpecsHash.Remove(spec.MeasurementSystem);

                throw new QuataTro.Automation.GEException(QuataTro.Automation.ExceptionResources.AddNameInUse, e, spec.Name);
            }
        }

        void QuataTro.Automation.IFormatSpecificationSet.Add(QuataTro.Automation.IFormatSpecification spec)
        {
            // Does nothing, silently, when write access is refused.
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return;

            this.Add(spec);
        }

        public QuataTro.Automation.IFormatSpecification Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision)
        {
            // A null or empty name or measurement system is rejected before construction. The new
            // specification then goes through Add(IFormatSpecification), so the same uniqueness
            // checks and rollback apply.
            if (String.IsNullOrEmpty(specName))
                throw new QuataTro.Automation.GEException(QuataTro.Util.GEExceptionResources.InvalidBlankFormatSpecSetName);

            if (String.IsNullOrEmpty(measurementSystem))
                throw new QuataTro.Automation.GEException(QuataTro.Util.GEExceptionResources.InvalidBlankMeasurementSystem);

            FormatSpecification newOne = new FormatSpecification(this, specName, measurementSystem, unitsDisplayString, engineeringMin, engineeringMax, precision);

            this.Add(newOne);

            return newOne;
        }

        QuataTro.Automation.IFormatSpecification QuataTro.Automation.IFormatSpecificationSet.Add(string specName, string measurementSystem, string unitsDisplayString, double engineeringMin, double engineeringMax, int precision)
        {
            // Returns null instead of a specification when write access is refused.
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return null;

            return this.Add(specName, measurementSystem, unitsDisplayString, engineeringMin, engineeringMax, precision);
        }


        public void Clear()
        {
            // Each member leaves the list's name index and flat list, then this set is emptied.
            // The set itself stays registered in the list under its description.
            foreach (QuataTro.Automation.IFormatSpecification spec in m_SpecsHash.Values)
            {
                this.m_SetList.RemoveFormatSpecification(spec);
            }

            m_SpecsHash.Clear();
        }

        public bool Contains(string measurementSystem)
        {
            return m_SpecsHash.Contains(measurementSystem);
        }

        public void Remove(string measurementSystem)
        {
            QuataTro.Automation.IFormatSpecification spec = m_SpecsHash[measurementSystem] as QuataTro.Automation.IFormatSpecification;
            
            // An unknown measurement system is ignored; otherwise the specification leaves this
            // set and then the list.
            if (spec == null)
                return;

            m_SpecsHash.Remove(measurementSystem);
            m_SetList.RemoveFormatSpecification(spec);
        }

        void QuataTro.Automation.IFormatSpecificationSet.Remove(string measurementSystem)
        {
            if (!CanAccess(AccessRight.Authorized_Write, true))
                return;

            this.Remove(measurementSystem);
        }

        public void CopyTo(QuataTro.Automation.IFormatSpecification[] array, int index)
        {
            // Typed copy of the members, in dictionary order.
            m_SpecsHash.Values.CopyTo(array, index);
        }


        public int Count
        {
            get
            {
                return m_SpecsHash.Count;
            }
        }
        #endregion

        #region [ICollection and IEnumerable Interface Implementation]
        public void CopyTo(Array array, int index)
        {
            m_SpecsHash.Values.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return m_SpecsHash.SyncRoot;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return m_SpecsHash.IsSynchronized;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_SpecsHash.Values.GetEnumerator();
        }
        #endregion

        #region [Functions Useful for this Class]
        public bool GetConversionFactors(string sourceMeasurementSystem, string destinationMeasurementSystem, out double m, out double b)
        {
            m = double.NaN;
            b = double.NaN;

            // Both systems are looked up in this set, and a missing one gives a null spec, so the
            // list's method returns false with NaN factors. With "SI" 0..100 and "Imperial"
            // 32..212 here, ("SI", "Imperial") gives m 1.8 and b 32.
            QuataTro.Automation.IFormatSpecification src = this[sourceMeasurementSystem];
            QuataTro.Automation.IFormatSpecification dest = this[destinationMeasurementSystem];

            return this.m_SetList.GetConversionFactors(src, dest, out m, out b);
        }

        public string[] MeasurementSystems
        {
            get
            {
                // Returns the measurement systems of the whole list, not only those present in
                // this set.
                return m_SetList.MeasurementSystems;
            }
        }
        #endregion

        #region [ILocatable Interface]
        public string LocatorID
        {
            get
            {
                // Has the form the list's Find compares against. A null description leaves just
                // the prefix.
                return "FormatSpecificationSet:" + Description;
            }
        }

        public QuataTro.Automation.Locator Location
        {
            get
            {
                // Appends this ID to the list's location, which in turn extends the system's
                // location.
                return this.m_SetList.Location.Add(LocatorID);
            }
        }

        /// <summary>
        /// Finds the specification of this set whose locator ID is the one at this depth.
        /// </summary>
        public QuataTro.Automation.ILocatable Find(QuataTro.Automation.Locator loc, int index)
        {
            foreach (FormatSpecification spec in m_SpecsHash.Values)
            {
                // Compared with ==, so case must match; each member is cast to
                // FormatSpecification.
                if (spec.LocatorID == loc[index])
                    return spec;
            }

            return null;
        }
        #endregion

        #region [ISearchAble Interface]
        public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            bool found = false;

            // The members are copied first so the loop runs over a snapshot; |= keeps each later
            // specification searched after a hit.
            System.Collections.ArrayList formatSpecs = new System.Collections.ArrayList(this.m_SpecsHash.Count);
            formatSpecs.AddRange(this.m_SpecsHash.Values);

            foreach (FormatSpecification formatSpec in formatSpecs)
            {
                found |= formatSpec.Search(searchText, howTo, options, results);
            }

            // The set itself becomes a result only when its description matches.
            if (SearchResults.SearchString(searchText, this.Description, howTo, options, true))
            {
                results.Add(this);

                found = true;
            }

            return found;
        }

        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;

            UndoRecord_Multiple multi = new UndoRecord_Multiple("");

            changeEffect = ChangeEffectLevel.None;

            bool change = false;

            string newString;
            // Only Description is replaceable here. The setter throws NameInUse when the new text
            // matches another registered set; on success it re-keys the set in the list through
            // OnSpecSetRename.
            if (SearchResults.ReplaceString(this.Description, out newString, toBeReplaced, toReplaceWith, howTo, options))
            {
                UndoRecord_PropertyChange thisUndoRecord = new UndoRecord_PropertyChange(this, "");
                thisUndoRecord.AddChangedValue("Description", this.Description, newString, GetPropertyModifiableInfo("Description", false).ChangeLevel);

                changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)GetPropertyModifiableInfo("Description", false).ChangeLevel);

                this.Description = newString;

                change = true;

                multi.UndoRecords.Add(thisUndoRecord);
            }

            if (change)
            {
                // A single record is returned unwrapped; the multiple record is returned only when
                // it holds more than one.
                if (multi.UndoRecords.Count > 1)
                    undoRecord = multi;
                else if (multi.UndoRecords.Count == 1)
                    undoRecord = multi.UndoRecords[0] as IUndoRecord;
            }

            return change;
        }
        #endregion

        #region [IXmlSerialize Interface]
        public virtual void ImportXmlAttributes(QuataTro.Automation.IXmlTextReaderEx reader)
        {
            // Goes through the Description setter, so importing a description already used by a
            // registered set throws NameInUse. A freshly created set has no old name, so it is not
            // re-keyed here.
            if (reader.HasAttribute("Description"))
                this.Description = reader.AttrToString();
        }

        public virtual bool ImportXmlElement(QuataTro.Automation.IXmlTextReaderEx reader)
        {
            // Members are read from "FormatSpec" elements, the same name ExportXmlElements writes.
            // Each new specification is created with this set as owner and filled in place by the
            // reader.
            if (reader.Name == "FormatSpec")
            {
                FormatSpecification item = new FormatSpecification(this);
                reader.Import(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exports the FormatSpecificationSet to the XmlTextWriter.
        /// </summary>
        public virtual void ExportXmlAttributes(QuataTro.Automation.IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Description", this.Description);
        }

        public virtual void ExportXmlElements(QuataTro.Automation.IXmlTextWriterEx writer)
        {
            // Export order follows the member dictionary, not insertion.
            foreach (FormatSpecification item in m_SpecsHash.Values)
            {
                writer.Export(item, "FormatSpec");
            }
        }
        #endregion

        #region [Node Specific Properties / Methods]
        private bool CanAccess(AccessRight right, bool authorize)
        {
            // Denies access when the owning list has no system.
            if (TheSystem == null)
                return false;

            return TheSystem.CanAccess(right, authorize);
        }

        /// <summary>
        /// Returns the info associated with a particular property.
        /// </summary>
        public QuataTro.Automation.PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            // Shared static list, filled on first use with Description as a read-only property
            // whose changes carry the ExecutableModified level.
            if (m_PropertyInfoList == null)
            {
                m_PropertyInfoList = new QuataTro.Automation.PropertyModifiableInfoList();

                m_PropertyInfoList.Add(new QuataTro.Automation.PropertyModifiableInfo("Description", QuataTro.Automation.Modifiable.StandardTypeReadOnly, QuataTro.Automation.ChangeEffectLevel.ExecutableModified));
            }

            QuataTro.Automation.PropertyModifiableInfo pmi = m_PropertyInfoList[propName];

            if (pmi == null) return null;

            // The editable form is a clone, so the shared entry stays read-only. It is returned
            // only when the system grants the entry's Access right, with authorizeModify passed
            // through.
            if (pmi.Modifiable == QuataTro.Automation.Modifiable.StandardTypeReadOnly && m_SetList.TheSystem.CanAccess(pmi.Access, authorizeModify))
            {
                pmi = pmi.Clone();
                pmi.Modifiable = Modifiable.StandardTypeEditable;
            }

            return pmi;
        }
        #endregion
    }
}

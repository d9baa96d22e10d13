/*
 * Holds one sound definition: a wave file, a tone, or text to speech, with tone settings for
 * frequency, duration, repeat count and delay. The public properties set fields directly. The
 * ISoundDefinition members check ranges, record each change through PropertyModifiableInfo, and
 * hide the settings that do not apply to the current sound type. A rename through the interface or
 * through Replace also moves the entry's key in the parent SoundListContainer's dictionary, so
 * that the key and the Name stay equal. Modifiability is worked out per property from a static
 * table that every instance shares. The class also reads and writes its XML attributes, validates
 * ranges according to sound type, and builds locators under its container.
 */
using QuataTro.Automation;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataTro.Config.Symbols
{
    /// <summary>
    /// The parent container must be assigned before a rename, Location, Validate errors or Replace,
    /// since all of them go through m_ParentContainer.
    /// </summary>
    public class SoundDefinition : ISoundDefinition, IModifiable, IXmlSerialize, IXmlSerializable, IValidateAble, ILocatable
    {
        string m_Name;
        string m_WaveFile;
        SoundType m_SoundType;
        int m_Frequency;
        int m_Duration;
        int m_RepeatQty;
        int m_Delay;
        ISystem m_Sys;

        SoundListContainer m_ParentContainer;

        /// <summary>
        /// Defaults lie inside the interface ranges: frequency 200, duration 250, delay 100, repeat
        /// 1, with wave file as the starting type.
        /// </summary>
        public SoundDefinition()
        {
            m_SoundType = SoundType.WaveFile;
            m_WaveFile = "";
            m_Frequency = 200;
            m_Duration = 250;
            m_RepeatQty = 1;
            m_Delay = 100;
        }

        /// <summary>
        /// The element name that SoundListContainer uses both to recognise and to write each
        /// definition.
        /// </summary>
        public const string XmlElementName = "SoundDefinition";

        public ISystem System
        {
            get { return m_Sys; }
            set { m_Sys = value; }
        }

        /// <summary>
        /// Write-only, because the container is used only internally for rekeying and for building
        /// locators.
        /// </summary>
        public SoundListContainer ParentContainer
        {
            set { m_ParentContainer = value; }
        }

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string WaveFile
        {
            get { return m_WaveFile; }
            set { m_WaveFile = value; }
        }

        public SoundType SoundType
        {
            get { return m_SoundType; }
            set { m_SoundType = value; }
        }

        public int Frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }

        public int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public int RepeatQty
        {
            get { return m_RepeatQty; }
            set { m_RepeatQty = value; }
        }

        public int Delay
        {
            get { return m_Delay; }
            set { m_Delay = value; }
        }
        #endregion

        public override string ToString()
        {
            return m_Name;
        }

        #region Implementation of ISoundDefinition
        string ISoundDefinition.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                // An equal name does nothing, so setting the same name neither rekeys nor records
                // a change.
                if (value != this.Name)
                {
                    // Change info is captured before the rekey and the assignment, and diffs are
                    // recorded after it; keep this order.
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Name", this);
                    // A definition with an empty name is not expected to be keyed yet, so it is
                    // renamed without touching the dictionary. The container is read here only
                    // when the old name is non-empty.
                    if (!String.IsNullOrEmpty(this.Name))
                    {
                        if (m_ParentContainer.SoundList.ContainsKey(this.Name))
                        {
                            // A new name already used by another entry throws before anything
                            // changes; the dictionary and the name stay as they were.
                            if (!m_ParentContainer.SoundList.ContainsKey(value))
                            {
                                m_ParentContainer.SoundList.Remove(this.Name);
                                m_ParentContainer.SoundList.Add(value, this);
                            }
                            else
                                throw new GEException(ExceptionResources.AddNameInUse, value);
                        }
                    }

                    this.Name = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        SoundType ISoundDefinition.SoundType
        {
            get
            {
                return this.SoundType;
            }
            set
            {
                if (value != this.SoundType)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("SoundType", this);
                    this.SoundType = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        string ISoundDefinition.WaveFile
        {
            get
            {
                // A definition whose type is not a wave file reports an empty file name, even
                // though m_WaveFile still holds any stored value.
                if (this.SoundType != SoundType.WaveFile)
                    return "";
                return WaveFile;
            }
            set
            {
                if (value != this.WaveFile)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("WaveFile", this);
                    this.WaveFile = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        int ISoundDefinition.Frequency
        {
            get
            {
                // For wave file and text-to-speech types, the tone getters report 0 while keeping
                // the stored field values.
                if (this.SoundType != SoundType.Tone)
                    return 0;
                return Frequency;
            }
            set
            {
                // The range check runs before the equality check, so even re-setting the current
                // value throws if it lies outside 100 to 5000.
                if (value < 100 || value > 5000)
                    throw new GEException(ExceptionResources.SoundDefinitionFrequencyBadValue, value);
                if (value != this.Frequency)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Frequency", this);
                    this.Frequency = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        int ISoundDefinition.Duration
        {
            get
            {
                if (this.SoundType != SoundType.Tone)
                    return 0;
                return Duration;
            }
            set
            {
                // Duration accepts 100 to 10000 inclusive; for example, 50 or 10001 throws.
                if (value < 100 || value > 10000)
                    throw new GEException(ExceptionResources.SoundDefinitionDurationBadValue, value);
                if (value != this.Duration)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Duration", this);
                    this.Duration = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        int ISoundDefinition.Delay
        {
            get
            {
                if (this.SoundType != SoundType.Tone)
                    return 0;
                return Delay;
            }
            set
            {
                // Delay has the same 100 to 10000 range that ImportXmlAttributes clamps to.
                if (value < 100 || value > 10000)
                    throw new GEException(ExceptionResources.SoundDefinitionDelayBadValue, value);
                if (value != this.Delay)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Delay", this);
                    this.Delay = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        int ISoundDefinition.RepeatQty
        {
            get
            {
                if (this.SoundType != SoundType.Tone)
                    return 0;
                return RepeatQty;
            }
            set
            {
                // Any count of at least 1 is accepted, with no upper limit.
                if (value < 1)
                    throw new GEException(ExceptionResources.SoundDefinitionRepeatQtyBadValue, value);
                if (value != this.RepeatQty)
                {
                    PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("RepeatQty", this);
                    this.RepeatQty = value;
                    PropertyModifiableInfo.UpdateDiffs(pmi, m_Sys);
                }
            }
        }

        #endregion

        #region Implementation of IModifiable
        /// <summary>
        /// A single list shared by all instances and filled on the first call. Each call then
        /// rewrites the shared Modifiable flags to suit the calling instance's SoundType, so the
        /// stored flags reflect whichever instance called last.
        /// </summary>
        static private PropertyModifiableInfoList m_PropertyInfoList;
        public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            if (m_PropertyInfoList == null)
            {
                m_PropertyInfoList = new PropertyModifiableInfoList();
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Name", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("SoundType", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("WaveFile", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Frequency", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Duration", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("RepeatQty", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Delay", Modifiable.Parameter, ChangeEffectLevel.PreValidate));
            }
            // Name and SoundType are not touched here, so they stay Parameter and are always
            // resolved against system access below.
            if (this.SoundType == SoundType.TextToSpeech)
            {
                // All Text To speech properties are not parameters
                m_PropertyInfoList["WaveFile"].Modifiable = Modifiable.No;
                // Text to speech has no editable settings beyond its name and type.
                m_PropertyInfoList["Frequency"].Modifiable = Modifiable.No;
                m_PropertyInfoList["Duration"].Modifiable = Modifiable.No;
                m_PropertyInfoList["RepeatQty"].Modifiable = Modifiable.No;
                m_PropertyInfoList["Delay"].Modifiable = Modifiable.No;
            }
            else if (this.SoundType == SoundType.WaveFile)
            {
                // The Wave File Name is runtine changeable and no other properties are relavent
                m_PropertyInfoList["WaveFile"].Modifiable = Modifiable.Parameter;
                // For a wave file, only the file name is adjustable.
                m_PropertyInfoList["Frequency"].Modifiable = Modifiable.No;
                m_PropertyInfoList["Duration"].Modifiable = Modifiable.No;
                m_PropertyInfoList["RepeatQty"].Modifiable = Modifiable.No;
                m_PropertyInfoList["Delay"].Modifiable = Modifiable.No;
            }
            else
            {
                // All Tone properties are parameters...nothing else exists
                m_PropertyInfoList["WaveFile"].Modifiable = Modifiable.No;
                // For a tone, all four tone settings are adjustable and the file name is not.
                m_PropertyInfoList["Frequency"].Modifiable = Modifiable.Parameter;
                m_PropertyInfoList["Duration"].Modifiable = Modifiable.Parameter;
                m_PropertyInfoList["RepeatQty"].Modifiable = Modifiable.Parameter;
                m_PropertyInfoList["Delay"].Modifiable = Modifiable.Parameter;
            }

            PropertyModifiableInfo pmiResult = m_PropertyInfoList[propName];
            if (propName == "SoundType")
            {
                // The three display strings are paired by position with the names from
                // Enum.GetNames for SoundType.
                string[] optionsText = { "Wave File", "Tone", "Text To Speech" };
                pmiResult = pmiResult.Clone(); // We clone so we don't directly alter the static object
                pmiResult.CustomTypeConverter = new QuataTro.Util.StringSelectTranslatedEnumConverter(optionsText, Enum.GetNames(typeof(SoundType)), typeof(SoundType));
            }

            // Once the modifiability has been determined we need to change it if we are talking about
            // a Protected system which cannot be modified currently
            if (pmiResult.Modifiable == Modifiable.Parameter)
            {
                // For example, a Tone instance asking for "Frequency" gets a clone set to Yes or
                // No by the system's access check. Asking for "WaveFile" returns the shared No
                // entry itself, not a clone.
                pmiResult = pmiResult.Clone(); // We clone so we don't directly alter the static object
                if (m_Sys != null)
                    pmiResult.Modifiable = m_Sys.CanAccess(pmiResult.Access, authorizeModify) ? Modifiable.Yes : Modifiable.No;
                else
                    pmiResult.Modifiable = Modifiable.Yes;
            }

            return pmiResult;
        }

        #endregion

        #region IXmlSerialize Interface implementation
        /// <summary>
        /// Any attribute that is missing keeps its constructor default or its current value.
        /// </summary>
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            if (reader.HasAttribute("Name"))
                m_Name = reader.AttrToString("Name");
            if (reader.HasAttribute("SoundType"))
            {
                string st = reader.AttrToString("SoundType");
                // IsDefined matches the exact enum name and Parse then runs ignoring case, so an
                // unknown value leaves the type unchanged. The public setter is used, so no change
                // is recorded.
                if (Enum.IsDefined(typeof(SoundType), st))
                {
                    SoundType = (SoundType)Enum.Parse(typeof(SoundType), st, true);
                }
            }
            if (reader.HasAttribute("WaveFile"))
                m_WaveFile = reader.AttrToString("WaveFile");
            if (reader.HasAttribute("Frequency"))
                m_Frequency = reader.AttrToInt32("Frequency");
            if (reader.HasAttribute("Duration"))
                m_Duration = reader.AttrToInt32("Duration");
            if (reader.HasAttribute("RepeatQty"))
                m_RepeatQty = reader.AttrToInt32("RepeatQty");
            if (reader.HasAttribute("Delay"))
            {
                m_Delay = reader.AttrToInt32("Delay");
            }
            // Protect it from illegal values
            if (m_Delay < 100)
            {
                m_Delay = 100;
            }
            else if (m_Delay > 10000)
            {
                m_Delay = 10000;
            }

        }

        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            writer.WriteAttr("Name", m_Name);
            writer.WriteAttr("SoundType", this.SoundType);
            // Tone and text-to-speech definitions both write the four tone attributes; only the
            // wave file type writes WaveFile.
            if (this.SoundType == SoundType.WaveFile)
                writer.WriteAttr("WaveFile", m_WaveFile);
            else
            {
                writer.WriteAttr("Frequency", m_Frequency);
                writer.WriteAttr("Duration", m_Duration);
                writer.WriteAttr("RepeatQty", m_RepeatQty);
                writer.WriteAttr("Delay", m_Delay);
            }
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
        }
        #endregion

        #region Implementation of IValidateAble
        /// <summary>
        /// Checks run against the stored fields through the public properties, so out-of-range
        /// values read from XML are caught here. Every failing check reports its own error, and
        /// text-to-speech has no checks.
        /// </summary>
        public bool Validate(ref IErrorContext errorContext)
        {
            bool result = true;

            if (this.SoundType == SoundType.WaveFile)
            {
                if (WaveFile.Length == 0)
                {
                    string message = SymbolConfigResources.SoundDefinitionWaveFileCannotBeBlank;
                    errorContext.ReportError(Location, ErrorType.Error, message);
                    result = false;
                }
            }
            else if (this.SoundType == SoundType.Tone)
            {
                if (this.RepeatQty < 1)
                {
                    string message = SymbolConfigResources.SoundDefinitionRepeatQtyGTZero;
                    errorContext.ReportError(Location, ErrorType.Error, message);
                    result = false;
                }
                if (this.Duration < 100 || this.Duration > 10 * 1000)
                {
                    string message = SymbolConfigResources.SoundDefinitionDurationBadValue;
                    errorContext.ReportError(Location, ErrorType.Error, message);
                    result = false;
                }
                if (this.Frequency < 100 || this.Frequency > 5000)
                {
                    string message = SymbolConfigResources.SoundDefinitionFrequencyBadValue;
                    errorContext.ReportError(Location, ErrorType.Error, message);
                    result = false;
                }
                if (this.Delay < 100 || this.Delay > 10000)
                {
                    string message = SymbolConfigResources.SoundDefinitionDelayBadValue;
                    errorContext.ReportError(Location, ErrorType.Error, message);
                    result = false;
                }
            }

            return result;
        }

        #endregion

        #region ILocatable Members

        public string LocatorID
        {
            get
            {
                return "SoundDefinition:" + this.Name;
            }
        }

        public Locator Location
        {
            get { return m_ParentContainer.Location.Add(LocatorID); }
        }

        /// <summary>
        /// Matches only when loc[index] equals this definition's LocatorID exactly, including case.
        /// </summary>
        public ILocatable Find(Locator loc, int index)
        {
            if (this.LocatorID == loc[index])
            {
                return this;
            }

            return null;
        }
        public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            bool isMatch, foundOne = false;

            // Only the name is searched, and a match adds this definition to results once.
            if (SearchResultsEx.SearchString(searchText, this.m_Name, howTo, options, true, out isMatch))
            {
                results.Add(this);
                foundOne = true;
            }
            return foundOne;
        }

        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;
            QuataTro.Util.UndoRecord_PropertyChange urec = new QuataTro.Util.UndoRecord_PropertyChange(this, "");

            bool didOne = false;
            string newName;
            // ReplaceString yields the candidate name; if no replacement applies, nothing changes
            // and false is returned.
            if (SearchResults.ReplaceString(this.Name, out newName, toBeReplaced, toReplaceWith, howTo, options))
            {
                try
                {
                    // A new name that is already a key is skipped silently and returns false,
                    // unlike the interface setter, which throws.
                    if (!m_ParentContainer.SoundList.ContainsKey(newName))
                    {
                        // CheckModify runs before the dictionary is touched, so a
                        // PropertyNotModifiable exception leaves the key and the name intact.
                        PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Name", this);
                        m_ParentContainer.SoundList.Remove(this.Name);
                        // The old name is recorded for undo before the assignment overwrites it.
                        urec.AddChangedValue("Name", this.Name, newName, pmi.ChangeLevel);
                        this.Name = newName;
                        m_ParentContainer.SoundList.Add(newName, this);

                        undoRecord = urec;
                        // Since changeEffect starts at None, the result is the change level
                        // reported for Name.
                        changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)pmi.ChangeLevel);

                        didOne = true;
                    }
                }
                catch (GEException ex)
                {
                    // A name that may not be modified counts as no replacement; any other
                    // GEException propagates.
                    if (ex.ExceptionBaseText == ExceptionResources.PropertyNotModifiable)
                        didOne = false;
                    else throw;
                }
            }

            return didOne;
        }
        #endregion
    }
}

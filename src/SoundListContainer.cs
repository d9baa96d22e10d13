/*
 * Keeps a system's sound definitions in a dictionary keyed by name and ties each definition to
 * this container and to the system. Definitions come from Create, which the caller must add, or
 * from XML import, which adds each one unless its name is already a key. The container saves to
 * and opens from SoundDefinitions.xml in the system's working directory through the XML helpers,
 * which call back into the import and export members. Validation and search are passed on to each
 * definition, and locators chain from the system through this container to each definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
    public class SoundListContainer : ISoundListContainer, IXmlSerialize, IXmlSerializable, IValidateAble, ILocatable
    {
        ISystem m_Sys;
        /// <summary>
        /// The keys are expected to equal each definition's Name; SoundDefinition's rename paths
        /// remove and re-add entries to keep them equal.
        /// </summary>
        IDictionary<string, ISoundDefinition> m_SoundList;

        public const string XmlElementName = "SoundDefinitions";

        public SoundListContainer(ISystem sys)
        {
            m_Sys = sys;
            // A default Dictionary compares keys by ordinal, so names that differ only in case are
            // separate entries.
            m_SoundList = new Dictionary<string, ISoundDefinition>();
        }

        public IDictionary<string, ISoundDefinition> SoundList
        {
            get { return m_SoundList; }
            set { m_SoundList = value; }
        }

        #region ISoundListContainer Members

        /// <summary>
        /// The definition is bound to this container and system but is not added to SoundList; the
        /// caller adds it under its name.
        /// </summary>
        public ISoundDefinition Create()
        {
            SoundDefinition def = new SoundDefinition();
            def.System = m_Sys;
            def.ParentContainer = this;
            return def;
        }

        public void Clear()
        {
            if (m_SoundList != null)
                m_SoundList.Clear();
        }

        /// <summary>
        /// Walks the keys in dictionary enumeration order and counts up to index. Out-of-range
        /// indexes, including one equal to Count, yield null.
        /// </summary>
        public ISoundDefinition Find(int index)
        {
            int j = 0;
            if (index < 0 || index > m_SoundList.Count)
                return null;
            foreach (string key in m_SoundList.Keys)
            {
                SoundDefinition snd = (SoundDefinition)m_SoundList[key];
                if (j == index)
                    return snd;
                j++;
            }
            return null;
        }

        public string[] SoundReferences
        {
            get
            {
                // Returns a copy of the keys, so changing the array does not affect the
                // dictionary.
                string[] result = new string[m_SoundList.Keys.Count];
                m_SoundList.Keys.CopyTo(result, 0);
                return result;
            }
        }
        #endregion

        #region Save/Open To File
        static public string FileName
        {
            get { return "SoundDefinitions.xml"; }
        }
        public virtual void Save()
        {
            // Creates the working directory if it is missing before writing the file into it.
            string path = m_Sys.WorkingDirectory;
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
                di.Create();
            path = Path.Combine(m_Sys.WorkingDirectory, FileName);

            XmlDocWriter.WriteToFile(this, path);
        }
        public virtual void Open()
        {
            string path = Path.Combine(m_Sys.WorkingDirectory, FileName);
            // A missing file is not an error; the current list stays as it is.
            if (!File.Exists(path))
                return;

            // The list is not cleared first, so the imported definitions are merged into the
            // existing entries.
            XmlDocReader.ReadFile(path, null, this);
        }
        #endregion

        #region Implementation of IXmlSerialize
        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // No attributes
        }
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == SoundDefinition.XmlElementName)
            {
                // Each definition is bound to this container and system before its attributes are
                // read, so it can be renamed and located straight away.
                SoundDefinition snd = new SoundDefinition();
                snd.ParentContainer = this;
                snd.System = m_Sys;
                reader.Import(snd);
                // On a duplicate name the first definition is kept and later ones are dropped.
                // True is still returned, so the element counts as consumed.
                if (!m_SoundList.ContainsKey(snd.Name))
                    m_SoundList.Add(snd.Name, snd);
                return true;
            }
            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // No attributes
        }

        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Each definition writes its attributes according to its sound type, as set out in
            // SoundDefinition.ExportXmlAttributes.
            foreach (string key in m_SoundList.Keys)
            {
                SoundDefinition snd = (SoundDefinition)m_SoundList[key];
                writer.Export(snd, SoundDefinition.XmlElementName);
            }
        }
        #endregion

        #region Implementation of IValidateAble
        public bool Validate(ref IErrorContext errorContext)
        {
            // A null context is replaced so that callers can pass null and still read the errors
            // back through the ref parameter.
            if (errorContext == null) errorContext = new ErrorContext();
            int errorCount = errorContext.Errors;
            foreach (string key in m_SoundList.Keys)
            {
                SoundDefinition snd = (SoundDefinition)m_SoundList[key];
                snd.Validate(ref errorContext);
            }

            // Only errors added during this call count; errors already in a passed-in context do
            // not make the result false.
            if (errorCount < errorContext.Errors) return false;
            return true;
        }
        #endregion

        #region Implementation of ILocatable
        public string LocatorID
        {
            get
            {
                // The locator segment includes the system name, and Location appends it to the
                // system's own locator.
                return "Sounds:" + m_Sys.Name;
            }
        }

        public Locator Location
        {
            get
            {
                return m_Sys.Location.Add(LocatorID);
            }
        }

        public KeyValuePair<string, ISoundDefinition>[] SoundListArray()
        {
            KeyValuePair<string, ISoundDefinition>[] pArray = new KeyValuePair<string, ISoundDefinition>[m_SoundList.Count];
            m_SoundList.CopyTo(pArray, 0);
            return pArray;
        }

        /// <summary>
        /// Returns the first child whose LocatorID equals loc[index], searching in dictionary
        /// order.
        /// </summary>
        public ILocatable Find(Locator loc, int index)
        {
            foreach (string key in m_SoundList.Keys)
            {
                SoundDefinition sndDef = (SoundDefinition)m_SoundList[key];
                ILocatable child = sndDef.Find(loc, index);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }
        public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            bool didOne = false;
            // Searches over a snapshot array, and every definition is searched even after a match,
            // so all matches land in results.
            KeyValuePair<string, ISoundDefinition>[] pArray = SoundListArray();
            foreach (KeyValuePair<string, ISoundDefinition> snd in pArray)
            {
                SoundDefinition s = (SoundDefinition)snd.Value;
                bool res = s.Search(searchText, howTo, options, results);
                didOne = (didOne ? true : res);
            }
            return didOne;
        }
        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;
            // Replacement is a no-op at container level: it never records undo and always returns
            // false.
            return false;
        }
        #endregion
    }
}

/*
 * Keeps the named alarm classes of one system, each with normal, alarm, acknowledged and blink
 * colour pairs, and stores them in an XML file in the system's working directory. Every entry is
 * held twice: in a case-insensitive sorted dictionary keyed by name, and in a list kept in
 * insertion order. The Add and Remove methods update both stores together. Construction and Clear
 * seed a fixed set of intrinsic classes, and Open seeds them again before reading the file. While
 * reading, settings from the file overwrite classes of the same name, and classes not yet present
 * are added. The explicit interface members check the Save access right before delegating to the
 * public members, which do no access check themselves.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using QuataTro.Alarms;
using QuataTro.Automation;
using QuataTro.Util;


namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// Collection of alarm classes owned by one ISystem, which supplies access rights, the locator
	/// root and the working directory used for storage.
	/// </summary>
	public class AlarmClasses : QuataTro.Automation.IAlarmClasses, IXmlSerialize, IXmlSerializable, ILocatable
	{
        public const string XmlElementName = "AlarmClasses";
        /// <summary>
        /// Owning system; CanAccess tolerates null here, but Location, Save and Open dereference it
        /// directly.
        /// </summary>
        private ISystem m_Sys;
        /// <summary>
        /// Revision text read from the file's ToolRevision attribute on import, and replaced by the
        /// running product version on every export.
        /// </summary>
        private string m_ToolRevision;

        /// <summary>
        /// Keyed by class name through a CaseInsensitiveComparer, so "alarm" and "Alarm" are the
        /// same key for Contains, the indexer and the duplicate check in Add. Enumerating its Keys
        /// or Values yields entries sorted by name.
        /// </summary>
        protected IDictionary m_ClassesHash = new SortedList(new CaseInsensitiveComparer());
        /// <summary>
        /// Same objects as the dictionary, but in the order they were added; exposed through
        /// Classes.
        /// </summary>
        protected ArrayList m_ClassesList = new ArrayList();

		/// <summary>
		/// Constructor - initialize the hashtable of alarm classes. Construct the 
        /// instrinsic alarm classes and add them to the hash table.
		/// </summary>
		/// 
        public AlarmClasses(ISystem theSystem)
        {
            m_Sys = theSystem;
            // Runs only after m_Sys is set; InitIntrinsics itself does not use it.
            InitIntrinsics();
        }

        /// <summary>
        /// Adds the ten default classes: Alarm, Diagnostic, Event, Soe, Hold, Trip, System,
        /// OperatorSet, Network and TagOutput. Each one is added only when its name is absent, so
        /// calling this again after Clear, during Open, or on a collection that already holds some
        /// of them never trips the duplicate-name exception in Add. Every intrinsic starts with
        /// blinking off.
        /// </summary>
        private void InitIntrinsics()
        {
            AlarmClass ac;

            // Alarm
            if (!Contains(Common.DefaultAlarmEventClasses.Alarm.ToString()))
            {
                // The key is the enum member's name, so lookups by the DefaultAlarmEventClasses
                // name find the intrinsic, in any letter case.
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Alarm.ToString());
                // Marks the class as built in; ImportXmlElement reads this flag on file entries
                // for the Network case.
                ac.IsIntrinsic = true;
                // Description comes from the resource strings, not from a literal.
                ac.iDescription = SymbolConfigResources.AlarmClassDescAlarm;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                // Red-based scheme: white on red while in alarm, red on white once acknowledged or
                // blinking. Diagnostic and Trip use the same colours.
                ac.AlarmForegroundColor = Color.White;
                ac.AlarmBackgroundColor = Color.Red;
                ac.AckForegroundColor = Color.Red;
                ac.AckBackgroundColor = Color.White;
                ac.BlinkForegroundColor = Color.Red;
                ac.BlinkBackgroundColor = Color.White;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Diagnostic
            if (!Contains(Common.DefaultAlarmEventClasses.Diagnostic.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Diagnostic.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescDiag;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.White;
                ac.AlarmBackgroundColor = Color.Red;
                ac.AckForegroundColor = Color.Red;
                ac.AckBackgroundColor = Color.White;
                ac.BlinkForegroundColor = Color.Red;
                ac.BlinkBackgroundColor = Color.White;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Event
            if (!Contains(Common.DefaultAlarmEventClasses.Event.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Event.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescEvent;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                // Yellow-based scheme: black on yellow in alarm, yellow on black acknowledged or
                // blinking. Soe, Hold, OperatorSet and TagOutput share it.
                ac.AlarmForegroundColor = Color.Black;
                ac.AlarmBackgroundColor = Color.Yellow;
                ac.AckForegroundColor = Color.Yellow;
                ac.AckBackgroundColor = Color.Black;
                ac.BlinkForegroundColor = Color.Yellow;
                ac.BlinkBackgroundColor = Color.Black;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Soe
            if (!Contains(Common.DefaultAlarmEventClasses.Soe.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Soe.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescSoe;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.Black;
                ac.AlarmBackgroundColor = Color.Yellow;
                ac.AckForegroundColor = Color.Yellow;
                ac.AckBackgroundColor = Color.Black;
                ac.BlinkForegroundColor = Color.Yellow;
                ac.BlinkBackgroundColor = Color.Black;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Hold
            if (!Contains(Common.DefaultAlarmEventClasses.Hold.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Hold.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescHold;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.Black;
                ac.AlarmBackgroundColor = Color.Yellow;
                ac.AckForegroundColor = Color.Yellow;
                ac.AckBackgroundColor = Color.Black;
                ac.BlinkForegroundColor = Color.Yellow;
                ac.BlinkBackgroundColor = Color.Black;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Trip
            if (!Contains(Common.DefaultAlarmEventClasses.Trip.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Trip.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescTrip;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.White;
                ac.AlarmBackgroundColor = Color.Red;
                ac.AckForegroundColor = Color.Red;
                ac.AckBackgroundColor = Color.White;
                ac.BlinkForegroundColor = Color.Red;
                ac.BlinkBackgroundColor = Color.White;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // System alarm class
            if (!Contains(Common.DefaultAlarmEventClasses.System.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.System.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescSystem;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                // Same layout as the red scheme, but with teal as the alarm colour.
                ac.AlarmForegroundColor = Color.White;
                ac.AlarmBackgroundColor = Color.Teal;
                ac.AckForegroundColor = Color.Teal;
                ac.AckBackgroundColor = Color.White;
                ac.BlinkForegroundColor = Color.Teal;
                ac.BlinkBackgroundColor = Color.White;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Operator Set
            if (!Contains(Common.DefaultAlarmEventClasses.OperatorSet.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.OperatorSet.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescOpSet;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.Black;
                ac.AlarmBackgroundColor = Color.Yellow;
                ac.AckForegroundColor = Color.Yellow;
                ac.AckBackgroundColor = Color.Black;
                ac.BlinkForegroundColor = Color.Yellow;
                ac.BlinkBackgroundColor = Color.Black;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // Network
            if (!Contains(Common.DefaultAlarmEventClasses.Network.ToString()))
            {
                // Network is seeded like the others; ImportXmlElement skips an intrinsic Network
                // entry from the file only when no Network class is present at that point.
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.Network.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescNetwork;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                // Same layout as the red scheme, but with blue as the alarm colour.
                ac.AlarmForegroundColor = Color.White;
                ac.AlarmBackgroundColor = Color.Blue;
                ac.AckForegroundColor = Color.Blue;
                ac.AckBackgroundColor = Color.White;
                ac.BlinkForegroundColor = Color.Blue;
                ac.BlinkBackgroundColor = Color.White;
                ac.BlinkEnabled = false;
                Add(ac);
            }

            // TagOutput
            if (!Contains(Common.DefaultAlarmEventClasses.TagOutput.ToString()))
            {
                ac = new AlarmClass(this, Common.DefaultAlarmEventClasses.TagOutput.ToString());
                ac.IsIntrinsic = true;
                ac.iDescription = SymbolConfigResources.AlarmClassDescTagOt;
                ac.NormalForegroundColor = Color.Black;
                ac.NormalBackgroundColor = Color.White;
                ac.AlarmForegroundColor = Color.Black;
                ac.AlarmBackgroundColor = Color.Yellow;
                ac.AckForegroundColor = Color.Yellow;
                ac.AckBackgroundColor = Color.Black;
                ac.BlinkForegroundColor = Color.Yellow;
                ac.BlinkBackgroundColor = Color.Black;
                ac.BlinkEnabled = false;
                Add(ac);
            }
        }

        //
        // IProtected members, via ISystem
        //
        public bool CanAccess(AccessRight right, bool authorize) { return m_Sys != null  &&  (m_Sys.Protection == null ||  m_Sys.CanAccess(right, authorize)); }

        //
        // ILocatable members
        //
        public String LocatorID { get { return "AlarmClasses:" + m_Sys.Name; } }

        /// <summary>
        /// Builds this collection's locator by appending LocatorID to the owning system's locator.
        /// </summary>
        public Locator Location { get { return m_Sys.Location.Add(LocatorID); } }

        /// <summary>
        /// Resolves one level of a locator. It scans every class linearly and returns the first
        /// whose LocatorID equals the locator element at index, or null if none match. It does not
        /// look at deeper locator elements.
        /// </summary>
        public ILocatable Find(Locator loc, int index)
        {
            foreach (AlarmClass ac in m_ClassesHash.Values)
            {
                if (ac.LocatorID == loc[index])
                {
                    return ac;
                }
            }
            return null;
        }


        // ISearch
        public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options,  SearchResults results)
        {

            bool ret = false;
            // Iterating a snapshot means that a change to the dictionary made during a class's
            // Search cannot invalidate the enumeration.
            ArrayList a = new ArrayList(m_ClassesHash.Count);
            a.AddRange(m_ClassesHash.Values);
            foreach (AlarmClass ac in a)
            {
                // The non-short-circuit |= makes every class get searched even after an earlier
                // hit, so results collects all matches; the return value is true if any class
                // matched.
                ret |= ac.Search(searchText, howTo, options, results);
            }
            return ret;
        }

        /// <summary>
        /// Changes nothing at this level: both outputs are set to null/None and the result is
        /// false.
        /// </summary>
        public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo,
                               SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            undoRecord = null;
            changeEffect = ChangeEffectLevel.None;
            return false;
  		}


        /// <summary>
		/// Index the collection, given string that is equal to alarm class name, as defined in LocatorID, 
		///	to get the specified alarm class
		/// </summary>
        public IAlarmClass this[string name] { get { return (IAlarmClass)m_ClassesHash[name]; } }

        //
        // ICollection-type methods
        //

        /// <summary>
        /// Add an existing alarm class to the collection.
        /// </summary>
        /// <param name="alarmClass"></param>
        /// <returns></returns>
        public IAlarmClass Add(IAlarmClass alarmClass)
        {
            // The check is case-insensitive, so adding "ALARM" when "Alarm" exists throws a
            // GEException carrying the rejected name, and neither store is touched.
            if (m_ClassesHash.Contains(alarmClass.Name))
            {
                throw new GEException(ExceptionResources.AddNameInUse, alarmClass.Name);
            }
            // Both stores are written only after the duplicate check passes, so they stay in step.
            m_ClassesHash.Add(alarmClass.Name, alarmClass);
            m_ClassesList.Add(alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// With Save access denied, this returns null instead of throwing; callers through the
        /// interface must test for null. The true flag is passed on to the system's CanAccess as
        /// authorize.
        /// </summary>
        IAlarmClass IAlarmClasses.Add(IAlarmClass alarmClass)
        {
            if (!CanAccess(AccessRight.Save, true))
                return null;
            return Add(alarmClass);
        }

        /// <summary>
        /// Create and add a new empty alarm class to the collection.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IAlarmClass Add(string name)
        {
            // The new class is constructed with this collection as its owner. If the name is
            // taken, the inner Add throws and the constructed object is dropped.
            IAlarmClass n = new AlarmClass(this, name);
            Add(n);
            return n;
        }

        /// <summary>
        /// Same access gate as the other explicit Add: null when Save is not permitted.
        /// </summary>
        IAlarmClass IAlarmClasses.Add(string name)
        {
            if (!CanAccess(AccessRight.Save, true))
                return null;
            return Add(name);
        }

        public ISystem TheSystem { get { return m_Sys; } }

        /// <summary>
        /// Clear the alarm classes collection.
        /// </summary>
        public void Clear()
        {
            // Both stores are emptied together, and the intrinsics are then restored, so after
            // Clear the Count is ten, not zero.
            m_ClassesHash.Clear();
            m_ClassesList.Clear();
            InitIntrinsics();
        }

        /// <summary>
        /// Returns true if alarm class name is in the collection.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            // Case-insensitive, through the dictionary's comparer.
            return m_ClassesHash.Contains(name);
        }

        /// <summary>
        /// Remove the specified alarmClass from the collection.
        /// </summary>
        /// <param name="name"></param>
        public void Remove(string name)
        {
            // The object is fetched before the key is removed because the list removal needs the
            // reference. For an unknown name the object is null and both removals do nothing.
            // Nothing here stops an intrinsic class from being removed; Clear or Open puts it
            // back.
            object o = m_ClassesHash [name];
            m_ClassesHash.Remove(name);
            m_ClassesList.Remove(o);
        }

        void IAlarmClasses.Remove(string name)
        {
            // A denied Save access right returns silently, with no exception.
            if (!CanAccess(AccessRight.Save, true))
                return;
            Remove(name);
        }

        /// <summary>
        /// Remove the specified alarmClass from the collection.
        /// </summary>
        /// <param name="alarmClass"></param>
        public void Remove(IAlarmClass alarmClass)
        {
            // The dictionary entry goes by the class's current Name and the list entry by
            // reference.
            m_ClassesHash.Remove(alarmClass.Name);
            m_ClassesList.Remove(alarmClass);
        }

        void IAlarmClasses.Remove(IAlarmClass alarmClass)
        {
            // Same silent return on denied access as the name-based overload.
            if (!CanAccess(AccessRight.Save, true))
                return;
            Remove(alarmClass);
        }

        /// <summary>
        /// Return the number of alarm classes in the collection.
        /// </summary>
        /// <returns></returns>
        public int Count { get { return m_ClassesHash.Count; } }

        /// <summary>
        /// Return a string array of alarm class names in the collection.
        /// </summary>
        /// <returns></returns>
        public string[] AlarmClassNames
        {
            get
            {
                // The names come out in the dictionary's sorted, case-insensitive order, not in
                // insertion order.
                string[] names = new string[m_ClassesHash.Count];
                (m_ClassesHash.Keys).CopyTo(names, 0);
                return names;
            }
        }

        /// <summary>
        /// Return a collection of the alarm classes in the collection.
        /// </summary>
        /// <returns></returns>
        public ICollection Classes { get { return m_ClassesList; } }

        /// <summary>
        /// Return alarm class collection enumarator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerates in sorted-name order, whereas Classes returns the same objects in the
            // order they were added.
            return m_ClassesHash.Values.GetEnumerator();
        }


        //
        // Configuration/Storage-related methods IXmlSerializable
        //
        public static string FileName
        {
            // File name joined to the system's working directory by both Save and Open.
            get { return "AlarmClasses.xml"; }
        }

        /// <summary>
        /// Save alarm classes to file.
        /// </summary>
        public virtual void Save()
        {
            // The working directory is created if missing so that writing the file does not fail
            // on an absent folder.
            string workingDir = m_Sys.WorkingDirectory;
            DirectoryInfo dir = new DirectoryInfo(workingDir);
            if (!dir.Exists)
            {
                dir.Create();
            }
            // The variable is reused to hold the full file path.
            workingDir = Path.Combine(m_Sys.WorkingDirectory, AlarmClasses.FileName);
            XmlDocWriter.WriteToFile(this, workingDir, XmlOptions.Direct);
        }

        /// <summary>
        /// Open alarm classes file, serialize alarm classes into their object representations. 
        /// </summary>
        public virtual void Open()
        {
            // When the file does not exist, Open returns with the collection unchanged; classes
            // already present are kept.
            string s = Path.Combine(m_Sys.WorkingDirectory, AlarmClasses.FileName);
            if (!File.Exists(s))
                return;
            // The collection is not cleared first, so classes already present are merged with the
            // file's contents. Re-seeding the intrinsics first means the file's entries for them
            // overwrite settings instead of being added again.
            InitIntrinsics();
            XmlDocReader.ReadFile(s, null, this);
        }

        /// <summary>
        /// IXmlSerialize - Get attributes of an alarm class from its XML. Since alarm classes are 
        /// supposed to be added to the alarm class collection one by one with other exising classes
        /// perserved, there's no way to change exisiting attributes in one fell swoop. Hence no
        /// CPL attributes.
        /// </summary>
        /// <param name="reader"></param>
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // Only ToolRevision is read; other attributes are ignored.
            if (reader.HasAttribute("ToolRevision"))
            {
                m_ToolRevision = reader.AttrToString();
            }
        }


        /// <summary>
        /// IXmlSerialize - Import XML elements related to alarm class objects from xml reader.
        /// </summary>
        /// <param name="reader"></param>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            // Returns false for any element other than AlarmClass, so the reader learns this
            // element was not handled here.
            if (reader.Name == "AlarmClass")
            {
                // Each entry is imported into a temporary class first; it either becomes the
                // stored class or only supplies values.
                AlarmClass ac = new AlarmClass(this);
                reader.Import(ac);
                // The match is case-insensitive, so a file entry "alarm" updates the existing
                // "Alarm" class.
                if (m_ClassesHash.Contains(ac.iName))
                {
                    // The existing object keeps its name, its letter case and its IsIntrinsic
                    // flag. Only the colours, priority, sound, the descriptions and the blink
                    // settings are copied, so references other code holds to that object stay
                    // valid.
                    AlarmClass mine = this[ac.iName] as AlarmClass;
                    mine.AckBackgroundColor = ac.AckBackgroundColor;
                    mine.AckForegroundColor = ac.AckForegroundColor;
                    mine.AlarmBackgroundColor = ac.AlarmBackgroundColor;
                    mine.AlarmForegroundColor = ac.AlarmForegroundColor;
                    mine.NormalBackgroundColor = ac.NormalBackgroundColor;
                    mine.NormalForegroundColor = ac.NormalForegroundColor;
                    mine.Priority = ac.Priority;
                    mine.SoundReference = ac.SoundReference;
                    mine.iDescriptionAlt = ac.iDescriptionAlt;
                    mine.iDescription = ac.iDescription;
                    mine.BlinkBackgroundColor = ac.BlinkBackgroundColor;
                    mine.BlinkForegroundColor = ac.BlinkForegroundColor;
                    mine.BlinkEnabled = ac.BlinkEnabled;
                }
                else
                {
                    // The entry is consumed (true) but not stored when it is an intrinsic named
                    // exactly "Network" that is not already present.
                    if (ac.IsIntrinsic && ac.iName == "Network")
                    {
                        // For System Management. Network intrinsic was not used, but yet it had been
                        // serialized to the file. Let's suppress it so as not to create too many
                        // more network intrinsic alarm classes in the alarm classes collection.
                        return true;
                    }
                    // Unmatched entries are added as they are; the earlier Contains check keeps
                    // Add from throwing here.
                    Add(ac);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// IXmlSerialize - Export attributes into the XML file from the alarm classes collection.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Exporting overwrites the stored revision, so after Save the ToolRevision property
            // reports the running application's version rather than the one loaded from the file.
            m_ToolRevision = System.Windows.Forms.Application.ProductVersion;
            writer.WriteAttr("ToolRevision", m_ToolRevision);
        }

        /// <summary>
        /// IXmlSerialize - Expor alarm class objects from the collection into file.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {
            // Writes every class, intrinsics included, in sorted-name order as an AlarmClass
            // element, the element name ImportXmlElement expects on reading.
            foreach (AlarmClass ac in m_ClassesHash.Values)
            {
                writer.Export(ac, "AlarmClass");
            }
        }

        /// <summary>
        /// Null until a file with the attribute has been imported or the collection has been
        /// exported.
        /// </summary>
        public string ToolRevision { get { return m_ToolRevision; } }
    }
}

/*
 * Stores named AlarmStateDefinitions by name and saves them to an XML file in the system's working
 * directory. Open reads the file if it exists, and in both cases then makes sure an entry named
 * DefaultAlarmStateDef exists, so DefaultAlarmStateDefinition resolves after Open. The explicit
 * interface Add and Remove require Engineering access, while the public overloads do not check
 * access.
 */
using System;
using System.Collections.Generic;
using System.IO;

using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
    public class AlarmStateDefinitionsList : IAlarmStateDefinitionsList
    {
          #region Fields

        ISystem m_Sys;
        /// <summary>
        /// Stored by AlarmStateDefinitionName as it was when the definition was added.
        /// </summary>
        IDictionary<string, IAlarmStateDefinition> m_AlarmStateDefinitons = new Dictionary<string, IAlarmStateDefinition>();

        public const string DefaultAlarmStateDefinitionName = "DefaultAlarmStateDef";
        public const string XmlElementName = "AlarmStateDefintionsList";
         #endregion
        #region Constructors
        public AlarmStateDefinitionsList(ISystem sys)
        {
            this.m_Sys = sys;


        }
        #endregion

        #region  IAlarmStateDefinitionsList Members


        public IAlarmStateDefinition this[string name]
        {
            get 
            {
                if (m_AlarmStateDefinitons.ContainsKey(name))
                {
                    return m_AlarmStateDefinitons[name];
                }
                    
                else
                {
                    return null;
                }
            }
        }

        public bool CanAccess(AccessRight right, bool authorize)
        {
            if (m_Sys == null)
                return false;
            else
                return m_Sys.CanAccess(right, authorize); 
        }

        /// <summary>
        /// Returns null for a name already present; no access check is made here.
        /// </summary>
        public IAlarmStateDefinition Add(string name)
        {
            if (m_AlarmStateDefinitons.ContainsKey(name))
            {
                return null;
            }

            AlarmStateDefinition newItem =  new AlarmStateDefinition(name,this.m_Sys);
            m_AlarmStateDefinitons.Add(name,newItem);

            return newItem;
        }

        /// <summary>
        /// Reached through an IAlarmStateDefinitionsList reference; null means either that access
        /// was refused or that the name is a duplicate.
        /// </summary>
        IAlarmStateDefinition IAlarmStateDefinitionsList.Add(string name)
        {
            if (!CanAccess(AccessRight.Engineering, true))
            {
                return null;
            }

            return this.Add(name);
        }

        /// <summary>
        /// Ignores a definition whose name is already present. Renaming a definition later through
        /// its setter does not change its key here.
        /// </summary>
        public void Add(IAlarmStateDefinition alarmStateDefintion)
        {
            if (m_AlarmStateDefinitons.ContainsKey(alarmStateDefintion.AlarmStateDefinitionName))
            {
                return;
            }

            m_AlarmStateDefinitons.Add(alarmStateDefintion.AlarmStateDefinitionName, alarmStateDefintion);
        }


        public void Remove(string name)
        {
            if (m_AlarmStateDefinitons.ContainsKey(name))
            {
                m_AlarmStateDefinitons.Remove(name);
            }
        }

        void IAlarmStateDefinitionsList.Remove(string name)
        {
            if (!CanAccess(AccessRight.Engineering, true))
            {
                return;
            }

            this.Remove(name);
        }

        /// <summary>
        /// Reports false when nothing was removed.
        /// </summary>
        public bool Remove(IAlarmStateDefinition alarmStateDefintion)
        {
            // The definition is found by value, and the result of removing by its current name is
            // returned.
            if (this.m_AlarmStateDefinitons.Values.Contains(alarmStateDefintion))
            {
                return m_AlarmStateDefinitons.Remove(alarmStateDefintion.AlarmStateDefinitionName);
            }

            return false;
        }

        public int Count
        {
            get { return m_AlarmStateDefinitons.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Clear()
        {
            m_AlarmStateDefinitons.Clear();

        }

        public bool Contains(IAlarmStateDefinition alarmStateDef)
        {
            return m_AlarmStateDefinitons.ContainsKey(alarmStateDef.AlarmStateDefinitionName);
        }

        public bool Contains(string Name)
        {
            return m_AlarmStateDefinitons.ContainsKey(Name);
        }
       
        public void CopyTo(IAlarmStateDefinition[] array, int arrayIndex)
        {
            m_AlarmStateDefinitons.Values.CopyTo(array, arrayIndex);
        }
        #endregion

        #region Save/Open
        public static string FileName
        {
            get { return "AlarmStateDefinitions.xml"; }
        }


        public virtual void Save()
        {
            string fileName = m_Sys.WorkingDirectory;
            DirectoryInfo dir = new DirectoryInfo(fileName);
            if (!dir.Exists)
                dir.Create();
            fileName = Path.Combine(m_Sys.WorkingDirectory, FileName);
            XmlDocWriter.WriteToFile(this, fileName, XmlOptions.None);
        }

        /// <summary>
        /// Both paths end by ensuring the default definition exists; a default read from the file
        /// is kept unchanged.
        /// </summary>
        public virtual void Open()
        {
            string fileName = Path.Combine(m_Sys.WorkingDirectory, FileName);
            if (!File.Exists(fileName))
            {
                this.CreateDefaultAlarmStateDefinitions();

                return;
            }
            XmlDocReader.ReadFile(fileName, null, this);

            this.CreateDefaultAlarmStateDefinitions();
        }

        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }


        /// <summary>
        /// Dictionary.Add throws ArgumentException for a repeated name, whether it is repeated in
        /// the file or already present before Open. An element without a name attribute is stored
        /// under the empty name.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            AlarmStateDefinition newAlarmStateDef = new AlarmStateDefinition(this.m_Sys);
            reader.Import(newAlarmStateDef);
            this.m_AlarmStateDefinitons.Add(newAlarmStateDef.AlarmStateDefinitionName, newAlarmStateDef);

             return true;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// Casts to the concrete class, so a definition of another type added through Add would
        /// throw InvalidCastException on save.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (AlarmStateDefinition alarmStateDef in this.m_AlarmStateDefinitons.Values)
            {
                writer.WriteStartElement("AlarmStateDefinition");
                writer.Export(alarmStateDef);

                writer.WriteEndElement();

            }

        }

        #endregion


        #region IAlarmStateDefinitionsList Members


        public IEnumerator<IAlarmStateDefinition> GetEnumerator()
        {
            return this.m_AlarmStateDefinitons.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator(); 
        }

        #endregion

        #region IAlarmGroupContainerList Members


        /// <summary>
        /// Returns null rather than an empty array when the list is empty.
        /// </summary>
        public string[] AlarmStateDefinitionNames
        {
            get 
            {
                if (m_AlarmStateDefinitons.Count == 0)
                    return null;
                string[] names;

                names = new string[m_AlarmStateDefinitons.Count];
                m_AlarmStateDefinitons.Keys.CopyTo(names, 0);
                return names;
           
            }
        }

        #endregion

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException if the default is absent, as it is
        /// before Open or after Clear or Remove.
        /// </summary>
        public IAlarmStateDefinition DefaultAlarmStateDefinition
        {
            get {return m_AlarmStateDefinitons[DefaultAlarmStateDefinitionName];}
        }
      
        /// <summary>
        /// Adds the default only when it is missing, so repeated calls do not replace an existing
        /// one.
        /// </summary>
        private void CreateDefaultAlarmStateDefinitions()
        {
            if (!m_AlarmStateDefinitons.ContainsKey(DefaultAlarmStateDefinitionName))
            {
                AlarmStateDefinition defaultAlarmStateDefiniton = new AlarmStateDefinition(DefaultAlarmStateDefinitionName ,this.m_Sys);
                m_AlarmStateDefinitons.Add(DefaultAlarmStateDefinitionName, defaultAlarmStateDefiniton);
            }
        }


    }
}

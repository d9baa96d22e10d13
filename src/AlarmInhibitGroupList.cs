/*
 * Keeps one alarm-inhibit group container per controller device of the system, stored by name, and
 * saves them to an XML file in the system's working directory. When the file is missing, Open
 * creates an empty container for each controller and persistent controller. Otherwise it reads the
 * file, drops containers whose name matches no controller, and then reconciles through
 * UpdateGroupContainers so that controllers added since the last save also get a container. The
 * public Add and Remove methods do no access check, while the explicit interface versions first
 * require Engineering access from the system. Further helpers add groups to, or remove groups
 * from, a named container.
 */
using System; 
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
    public class AlarmInhibitGroupList : IAlarmInhibitGroupList
    {
          #region Fields

        ISystem m_Sys;
        /// <summary>
        /// Stored by container name; the loaders build containers from controller device names, so
        /// the keys normally equal controller names.
        /// </summary>
        IDictionary<string, IAlarmInhibitGroupContainer> m_AlarmInhibitGrpContainers = new Dictionary<string, IAlarmInhibitGroupContainer>();

        public const string XmlElementName = "AlarmInhibitGroupsList";
         #endregion
        #region Constructors
        public AlarmInhibitGroupList(ISystem sys)
        {
            this.m_Sys = sys;


        }
        #endregion

        #region  IAlarmInhibitGroupList Members


        /// <summary>
        /// Returns null for an unknown name instead of throwing the dictionary's
        /// KeyNotFoundException.
        /// </summary>
        public IAlarmInhibitGroupContainer this[string name]
        {
            get 
            {
                if (m_AlarmInhibitGrpContainers.ContainsKey(name))
                {
                    return m_AlarmInhibitGrpContainers[name];
                }
                    
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Without a system every right is denied; otherwise the authorize flag is passed to the
        /// system unchanged.
        /// </summary>
        public bool CanAccess(AccessRight right, bool authorize)
        {
            if (m_Sys == null)
                return false;
            else
                return m_Sys.CanAccess(right, authorize); 
        }

        /// <summary>
        /// Returns null for a name already present, so the existing container is never replaced; no
        /// access check is made here.
        /// </summary>
        public IAlarmInhibitGroupContainer Add(string name)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(name))
            {
                return null;
            }

            AlarmInhibitGroupContainer newItem =  new AlarmInhibitGroupContainer(name,this.m_Sys);
            m_AlarmInhibitGrpContainers.Add(name,newItem);

            return newItem;
        }

        /// <summary>
        /// A caller holding an IAlarmInhibitGroupList reference reaches this method, while one
        /// holding the class type gets the unchecked Add. A null result therefore means either that
        /// access was refused or that the name is a duplicate.
        /// </summary>
        IAlarmInhibitGroupContainer IAlarmInhibitGroupList.Add(string name)
        {
            if (!CanAccess(AccessRight.Engineering, true))
            {
                return null;
            }

            return this.Add(name);
        }

        /// <summary>
        /// A container whose Name is already present is ignored without notice, and the stored one
        /// is kept.
        /// </summary>
        public void Add(IAlarmInhibitGroupContainer alarmInhibitGrpContainer)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(alarmInhibitGrpContainer.Name))
            {
                return;
            }

            m_AlarmInhibitGrpContainers.Add(alarmInhibitGrpContainer.Name, alarmInhibitGrpContainer);
        }


        /// <summary>
        /// An unknown name is a no-op.
        /// </summary>
        public void Remove(string name)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(name))
            {
                m_AlarmInhibitGrpContainers.Remove(name);
            }
        }

        void IAlarmInhibitGroupList.Remove(string name)
        {
            if (!CanAccess(AccessRight.Engineering, true))
            {
                return;
            }

            this.Remove(name);
        }

        /// <summary>
        /// The container is found by comparing values and then removed by its Name; the method
        /// reports true whether or not anything was removed.
        /// </summary>
        public bool Remove(IAlarmInhibitGroupContainer alarmInhibitGrpContainer)
        {
            if (this.m_AlarmInhibitGrpContainers.Values.Contains(alarmInhibitGrpContainer))
            {
                m_AlarmInhibitGrpContainers.Remove(alarmInhibitGrpContainer.Name);
            }

            return true;
        }

        public int Count
        {
            get { return m_AlarmInhibitGrpContainers.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Clear()
        {
            m_AlarmInhibitGrpContainers.Clear();

        }

        public bool Contains(IAlarmInhibitGroupContainer alarmInhibitGrpContainer)
        {
            return m_AlarmInhibitGrpContainers.ContainsKey(alarmInhibitGrpContainer.Name);
        }

        public bool Contains(string Name)
        {
            return m_AlarmInhibitGrpContainers.ContainsKey(Name);
        }
        
        /// <summary>
        /// The array needs room for Count items starting at arrayIndex, or the value collection
        /// throws ArgumentException.
        /// </summary>
        public void CopyTo(IAlarmInhibitGroupContainer[] array, int arrayIndex)
        {
            m_AlarmInhibitGrpContainers.Values.CopyTo(array, arrayIndex);
        }
        #endregion

        #region Save/Open
        public static string FileName
        {
            get { return "AlarmInhibitGroups.xml"; }
        }


        /// <summary>
        /// Creates the working directory first, so the first save on a new system does not fail for
        /// lack of the folder.
        /// </summary>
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
        /// Existing entries are not cleared before reading, so names read from the file that are
        /// already present make Dictionary.Add in ImportXmlElement throw.
        /// </summary>
        public virtual void Open()
        {
            string fileName = Path.Combine(m_Sys.WorkingDirectory, FileName);
            if (!File.Exists(fileName))
            {
                CreateInitialGroups();

                return;
            }
            XmlDocReader.ReadFile(fileName, null, this);
            UpdateGroupContainers();
        }
        public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
        }


        /// <summary>
        /// Each child element is read into a new container, which is kept only if its name is a
        /// current controller. For example, with containers C1 and C2 in the file and only C1 among
        /// the devices, only C1 is stored. The device list is rebuilt for every element.
        /// </summary>
        public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            AlarmInhibitGroupContainer newInhibitGrpContainer = new AlarmInhibitGroupContainer(this.m_Sys);
            reader.Import(newInhibitGrpContainer);

            // only keep containers whose controller is still present
            StringCollection controllerNames = GetControllerNames();

            if (controllerNames.Contains(newInhibitGrpContainer.Name))
                this.m_AlarmInhibitGrpContainers.Add(newInhibitGrpContainer.Name, newInhibitGrpContainer);

            return true;
        }

        public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
        }

        /// <summary>
        /// The loop casts to the concrete container class, so a container of another
        /// IAlarmInhibitGroupContainer type added through Add would throw InvalidCastException
        /// here.
        /// </summary>
        public virtual void ExportXmlElements(IXmlTextWriterEx writer)
        {

            foreach (AlarmInhibitGroupContainer alarmInhibitGrpContainer in this.m_AlarmInhibitGrpContainers.Values)
            {
                writer.WriteStartElement("AlarmInhibitGroupContainer");
                writer.Export(alarmInhibitGrpContainer);

                writer.WriteEndElement();

            }

        }

        #endregion


        #region IAlarmInhibitGroupList Members


        public IEnumerator<IAlarmInhibitGroupContainer> GetEnumerator()
        {
            return this.m_AlarmInhibitGrpContainers.Values.GetEnumerator();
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
        /// Returns null rather than an empty array when there are no containers, so callers must
        /// check for null.
        /// </summary>
        public string[] AlarmInhibitGroupContainerNames
        {
            get 
            {
                if (m_AlarmInhibitGrpContainers.Count == 0)
                    return null;
                string[] names;

                names = new string[m_AlarmInhibitGrpContainers.Count];
                m_AlarmInhibitGrpContainers.Keys.CopyTo(names, 0);
                return names;
           
            }
        }

        /// <summary>
        /// Collects the names of devices typed Controller or PersistentController; all other device
        /// types are ignored.
        /// </summary>
        StringCollection GetControllerNames()
        {
            StringCollection controllerNames = new StringCollection();

            //look for controllers and persistent controllers
            foreach (IDeviceInfo deviceInfo in m_Sys.Devices)
            {
                if (deviceInfo.DeviceType == ComponentType.Controller ||
                    deviceInfo.DeviceType == ComponentType.PersistentController)
                {
                    controllerNames.Add(deviceInfo.Name);
                }
            }

            return controllerNames;
        }

        /// <summary>
        /// Uses Dictionary.Add, so a controller name that appears twice in the device list would
        /// throw ArgumentException.
        /// </summary>
        void CreateInitialGroups()
        {
            StringCollection controllerNames = GetControllerNames();

            foreach (string name in controllerNames)
            {
                AlarmInhibitGroupContainer container = new AlarmInhibitGroupContainer(name,this.m_Sys);
                m_AlarmInhibitGrpContainers.Add(name, container);
            }
        }

        /// <summary>
        /// Brings the containers in line with the current controllers. For example, with containers
        /// {A, B} and controllers {B, C}, A is removed, B is kept, and a new container is created
        /// for C.
        /// </summary>
        public void UpdateGroupContainers()
        {
            StringCollection controllerNames = GetControllerNames();
            
            //remove redundant alarm group containers
            string[] groupNames = new string[m_AlarmInhibitGrpContainers.Keys.Count];
            // The keys are copied to an array first because removing entries while enumerating the
            // live Keys collection would throw.
            m_AlarmInhibitGrpContainers.Keys.CopyTo(groupNames, 0); 

            foreach (string name in groupNames)
            {
                // Each matched name is removed from controllerNames, so only controllers that have
                // no container remain for the next loop.
                if (!controllerNames.Contains(name))
                    m_AlarmInhibitGrpContainers.Remove(name);
                else
                    controllerNames.Remove(name);
            }
            //What remains now are the new devices
            foreach (string controllerName in controllerNames)
            {
                AlarmInhibitGroupContainer container = new AlarmInhibitGroupContainer(controllerName, this.m_Sys);
                m_AlarmInhibitGrpContainers.Add(controllerName, container);
            }
        }
       
        /// <summary>
        /// Returns false when the container does not exist and throws GEException when the group
        /// name is already taken. Otherwise the given group object is stored as it is, without the
        /// name validation that the string overload performs.
        /// </summary>
        public bool AddAlarmInhibitGroupToContainer(string containerName, IAlarmInhibitGroup alarmInhibGroup)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(containerName))
            {
                if (m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.ContainsKey(alarmInhibGroup.Name))
                    throw new GEException(ExceptionResources.AddNameInUse, null, alarmInhibGroup.Name);

                m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.Add(alarmInhibGroup.Name, alarmInhibGroup);


                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The name is checked by Symbol.ValidateName before the duplicate check, so an invalid
        /// name fails even when it is not in use. Returns null when the container does not exist.
        /// </summary>
        public IAlarmInhibitGroup AddAlarmInhibitGroupToContainer(string containerName, string alarmGrpName)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(containerName))
            {
                Symbol symbol = new Symbol();
                symbol.ValidateName(alarmGrpName);

                if (m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.ContainsKey(alarmGrpName))
                    throw new GEException(ExceptionResources.AddNameInUse, null, alarmGrpName);

                // The new group gets an empty second argument and the container as its owner.
                AlarmInhibitGroup alarmInhibGroup = new AlarmInhibitGroup(alarmGrpName, "", m_AlarmInhibitGrpContainers[containerName]);
                m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.Add(alarmGrpName, alarmInhibGroup);


                return alarmInhibGroup;
            }
            else
                return null;
        }

        /// <summary>
        /// Removes by the group's Name, so a different object with the same name is removed as
        /// well. A missing container or name is a no-op.
        /// </summary>
        public void RemoveAlarmInhibitGroupFromContainer(string containerName, IAlarmInhibitGroup alarmInhibGroup)
        {
            if (m_AlarmInhibitGrpContainers.ContainsKey(containerName))
            {
                if (m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.ContainsKey(alarmInhibGroup.Name))
                   m_AlarmInhibitGrpContainers[containerName].AlarmInhibitGroupDictionary.Remove(alarmInhibGroup.Name);                
            }
        }

        #endregion

    }
}

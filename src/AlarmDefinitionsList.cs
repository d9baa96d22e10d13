/*
 * Keeps the system's alarm definitions keyed by name and persists them to one XML file in the
 * system's working directory. Open reads the file when it exists, and in either case it makes sure
 * a definition named AnalogAlarmDefault is present. Save creates the directory if needed and
 * writes every definition. Changes made through the IAlarmDefinitionsList interface first check
 * for System access with authorization, while the public class methods act directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	public class AlarmDefinitionsList : IAlarmDefinitionsList, ICollection<IAlarmDefinition>, IEnumerable<IAlarmDefinition>, System.Collections.IEnumerable, IXmlSerialize, IXmlSerializable
	{
		public const string XmlElementName = "AlarmDefintionsList";

		private ISystem m_Sys;

		/// <summary>
		/// The key is each definition's name; lookups, Contains and removal all go by that key.
		/// </summary>
		private IDictionary<string, IAlarmDefinition> m_AlarmDefinitons = new Dictionary<string, IAlarmDefinition>();

		#region Public Interfaces
		public AlarmDefinitionsList(ISystem sys)
		{
			m_Sys = sys;
		}

		/// <summary>
		/// Returns null instead of throwing for an unknown name.
		/// </summary>
		public IAlarmDefinition this[string name]
		{
			get
			{
				if( m_AlarmDefinitons.ContainsKey(name))
						return m_AlarmDefinitons[name];
				return null;
			}
		}

		public bool CanAccess(AccessRight right, bool authorize)
		{
			return m_Sys != null &&
				m_Sys.CanAccess(right, authorize);
		}

		/// <summary>
		/// Returns null when the name is taken and leaves the existing definition unchanged.
		/// </summary>
		public IAlarmDefinition Add(string name)
		{
			if (m_AlarmDefinitons.ContainsKey(name))
				return null;

			AlarmDefinition alarmDef = new AlarmDefinition(name, m_Sys);
			m_AlarmDefinitons.Add(name, alarmDef);
			return alarmDef;
		}

		/// <summary>
		/// Interface callers need System access, which may prompt for authorization; a denied check
		/// returns null, the same as a duplicate name.
		/// </summary>
		IAlarmDefinition IAlarmDefinitionsList.Add(string name)
		{
			if (!CanAccess(AccessRight.System, true))
				return null;

			return Add(name);
		}

		/// <summary>
		/// A definition whose name is already used is ignored without notice.
		/// </summary>
		public void Add(IAlarmDefinition alarmDefintion)
		{
			if (m_AlarmDefinitons.ContainsKey(alarmDefintion.AlarmDefinitionName))
				return;

			m_AlarmDefinitons.Add(alarmDefintion.AlarmDefinitionName, alarmDefintion);
		}

		public void Remove(string name)
		{
			if (m_AlarmDefinitons.ContainsKey(name))
				m_AlarmDefinitons.Remove(name);
		}

		void IAlarmDefinitionsList.Remove(string name)
		{
			if (!CanAccess(AccessRight.System, true))
				return;

			Remove(name);
		}


		/// <summary>
		/// Returns false when the definition was not in the list.
		/// </summary>
		public bool Remove(IAlarmDefinition alarmDefintion)
		{
			// The instance itself must be in the list, not just its name; it is then removed by
			// its name.
			if(m_AlarmDefinitons.Values.Contains(alarmDefintion))
				return m_AlarmDefinitons.Remove(alarmDefintion.AlarmDefinitionName);
			return false;
		}

		public int Count
		{
			get { return m_AlarmDefinitons.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Clear()
		{
			m_AlarmDefinitons.Clear();
		}

		public bool Contains(IAlarmDefinition alarmDef)
		{
			// Matches by name only, so a different object with the same name counts as contained.
			return m_AlarmDefinitons.ContainsKey(alarmDef.AlarmDefinitionName);
		}

		public bool Contains(string Name)
		{
			return m_AlarmDefinitons.ContainsKey(Name);
		}

		public void CopyTo(IAlarmDefinition[] array, int arrayIndex)
		{
			m_AlarmDefinitons.Values.CopyTo(array, arrayIndex);
		}
		public static string FileName
		{
			get { return "AlarmDefinitions.xml"; }
		}

		public virtual void Save()
		{
			string path = m_Sys.WorkingDirectory;
			DirectoryInfo dir = new DirectoryInfo(path);

			if (!dir.Exists)
				dir.Create();

			path = Path.Combine(m_Sys.WorkingDirectory, FileName);
			XmlDocWriter.WriteToFile(this, path, XmlOptions.Default);
		}

		/// <summary>
		/// In both paths the default definition is added only if the file did not supply one with
		/// that name.
		/// </summary>
		public virtual void Open()
		{
			string path = Path.Combine(m_Sys.WorkingDirectory, FileName);
			if (!File.Exists(path))
			{
				CreateDefaultAlarmDefinitions();
				return;		// new file, so exit now
			}

			XmlDocReader.ReadFile(path, null, this);
			CreateDefaultAlarmDefinitions();
		}

		public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// nothing to import
		}

		public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			AlarmDefinition alarmDef = new AlarmDefinition(m_Sys);
			reader.Import(alarmDef);
			// Dictionary.Add throws if the file holds two definitions with the same name.
			m_AlarmDefinitons.Add(alarmDef.AlarmDefinitionName, alarmDef);
			return true;
		}

		public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			// nothing to export
		}

		public virtual void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// Each value is cast to AlarmDefinition, so a definition of any other type added
			// through Add(IAlarmDefinition) would make the export throw.
			foreach (AlarmDefinition alarmDef in m_AlarmDefinitons.Values)
			{
				writer.WriteStartElement("AlarmDefinition");

				writer.Export(alarmDef);

				writer.WriteEndElement();	// end the element here, or end element will end the whole assyiciation list
			}
		}
		#endregion

		public IEnumerator<IAlarmDefinition> GetEnumerator()
		{
			return m_AlarmDefinitons.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#region IAlarmDefinitionList Members

		public string[] AlarmDefinitionNames
		{
			get
			{
				// Callers get null, not an empty array, when the list is empty.
				if (m_AlarmDefinitons.Count == 0)
					return null;

				string[] names = new string[m_AlarmDefinitons.Count];
				m_AlarmDefinitons.Keys.CopyTo(names,0);
				return names;
			}
		}

		#endregion

		#region Private Methods
		private void CreateDefaultAlarmDefinitions()
		{
			if (m_AlarmDefinitons.ContainsKey("AnalogAlarmDefault"))
				return;
			
			AlarmDefinition analogDef = new AlarmDefinition("AnalogAlarmDefault", m_Sys);

			m_AlarmDefinitons.Add("AnalogAlarmDefault", analogDef);
		}
		#endregion
	}
}

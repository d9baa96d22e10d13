/*
 * Keeps alarm inhibit groups in a dictionary keyed by group name, and holds a system object used
 * for access checks and for locating. XML import creates each child group with this container as
 * its parent, reads it, then stores it under the name it was read with. Export writes the
 * container's Name attribute, then one AlarmInhibitGroup element per stored group. Find, Search
 * and Replace report nothing found or changed.
 */
using System.Collections.Generic;
using System.Collections;
using QuataTro.Util;
using QuataTro.Automation;
using QuataTro.Config.Symbols;


namespace QuataTro.Config.Symbols
{
  /// <summary>
  /// A dictionary of all alarm inhibit groups, keyed off the name of group.
  /// </summary>
  public class AlarmInhibitGroupContainer :
    IAlarmInhibitGroupContainer,
    IXmlSerialize,
    ILocatable
  {
    public const string XmlElementName = "AlarmInhibitGroupContainer";

    private string m_AlarmInhibitGrpContainerName = "";
    private QuataTro.Automation.ISystem m_Sys;
    public string Name
    {
      get { return m_AlarmInhibitGrpContainerName; }
      set { m_AlarmInhibitGrpContainerName = value; }
    }


    public bool CanAccess(AccessRight right, bool authorize)
    {
      // With no system every right is refused, so AlarmInhibitGroup.GetPropertyModifiableInfo
      // turns its READ_WRITE properties into NONE.
      return m_Sys != null && m_Sys.CanAccess(right, authorize);
    }

    public void SetAlarmInhibitGroup(string alarmInhibitGrpName, IAlarmInhibitGroup alarmInhibitGrp)
    {
      // Adds only: if the name is already present, the stored group stays and the call does
      // nothing.
      if (!m_AlarmInhibitGrpDict.ContainsKey(alarmInhibitGrpName))
      {
        m_AlarmInhibitGrpDict[alarmInhibitGrpName] = alarmInhibitGrp;
      }
    }

   /// <summary>
    /// The alarm inhibit groups keyed by the group name
    /// </summary>
    private IDictionary<string, IAlarmInhibitGroup> m_AlarmInhibitGrpDict =
      new Dictionary<string, IAlarmInhibitGroup>();
    public IDictionary<string, IAlarmInhibitGroup> AlarmInhibitGroupDictionary
    {
        // Hands out the live dictionary, which AlarmInhibitGroup's Name setter uses to re-key its
        // own entry on rename.
        get { return m_AlarmInhibitGrpDict; }
    }

    #region IXmlSerialize Members
    public AlarmInhibitGroupContainer(QuataTro.Automation.ISystem sys)
    {
      m_Sys = sys;
    }

    public AlarmInhibitGroupContainer(string name,QuataTro.Automation.ISystem sys)
    {
      m_Sys = sys;
      Name = name;
    }
    public void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      if (reader.HasAttribute("Name"))
        Name = reader.AttrToString();
    }
    public bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      AlarmInhibitGroup alarmInhibitGroup = new AlarmInhibitGroup(this);
      reader.Import(alarmInhibitGroup);
      // The key is read after Import, so it is the imported name; a repeated name replaces the
      // earlier group.
      m_AlarmInhibitGrpDict[alarmInhibitGroup.Name] = alarmInhibitGroup;
      return true;
    }

    public void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      writer.WriteAttr("Name", Name);
    }
    public void ExportXmlElements(IXmlTextWriterEx writer)
    {
      // Every stored value must be an AlarmInhibitGroup, or the loop's cast throws.
      foreach (AlarmInhibitGroup alarmInhibitGroup in m_AlarmInhibitGrpDict.Values)
      {
        writer.WriteStartElement("AlarmInhibitGroup");
        writer.Export(alarmInhibitGroup);
        writer.WriteEndElement();
      }
    }
    #endregion

    #region ILocatable Members

    public string LocatorID
    {
      // Name "Main" gives "AlarmInhibitGroupContainer:Main", which each group's Location extends.
      get { return "AlarmInhibitGroupContainer:" + this.Name; }
    }

    public Locator Location
    {
      get
      {
        return m_Sys.Location.Add(LocatorID);
      }
    }

    public ILocatable Find(Locator loc, int index)
    {
      return null;
    }

    public bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
    {
      return false;
    }

    public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
    {
      undoRecord = null;
      changeEffect = ChangeEffectLevel.NONE;
      return false;
    }
    #endregion

    #region ISerializable Members


    public void Clear()
    {
      // Only the groups are removed; Name and the system stay.
      m_AlarmInhibitGrpDict.Clear();
    }

    #endregion
  }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuataTro.Util;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Config.Symbols
{
  /// <summary>
  /// The Alarm Inhibit Group Class
  /// </summary>
  public class AlarmInhibitGroup :IAlarmInhibitGroup, IModifiable, IXmlSerialize, ILocatable
  {
    public const string XmlElementName = "AlarmInhibitGroup";
    private IAlarmInhibitGroupContainer m_ParentInhibitGrpContainer;
    private string m_InhibitGrpName = "";
    private string m_InhibitGrpDescription = "";
    private static PropertyModifiableInfoList m_PropertyInfoList=null;


    /// <summary>
    /// Inhibit group name
    /// </summary>
    public string Name
    {
      get { return m_InhibitGrpName; }
      set
      {
        // A throwaway Symbol with no owner list is used only to apply the general symbol name
        // rules, so the device-specific and library brace rules do not apply.
        Symbol alarmSymbol = new Symbol();
        alarmSymbol.ValidateName(value);
        // The duplicate check runs against the parent's dictionary; the group's own entry is no
        // duplicate, so assigning its current name again is allowed.
        if (m_ParentInhibitGrpContainer != null && m_ParentInhibitGrpContainer.AlarmInhibitGroupDictionary.ContainsKey(value)
          && m_ParentInhibitGrpContainer.AlarmInhibitGroupDictionary[value] != this)
        {
          throw new GEException(ExceptionResources.AddNameInUse, null, value);
        }
        // Unreachable for an empty string in practice, since ValidateName on a bare Symbol already
        // rejects null or empty names.
        if(value.Length == 0)
        {
          throw new GEException(ExceptionResources.BlankName, null, value);
        }
        // A group registered in its parent's dictionary is re-keyed under the new name.
        if (m_ParentInhibitGrpContainer != null && m_ParentInhibitGrpContainer.AlarmInhibitGroupDictionary.Remove(
          new KeyValuePair<string, IAlarmInhibitGroup>(m_InhibitGrpName, this)))
        {
          m_ParentInhibitGrpContainer.AlarmInhibitGroupDictionary.Add(value, this);
        }
        m_InhibitGrpName = value;
      }
    }

    /// <summary>
    /// Inhibit group description
    /// </summary>
    public string Description
    {
      get { return m_InhibitGrpDescription; }
      set
      {
        m_InhibitGrpDescription = value;
      }
    }
    #region IXmlSerialize Members
    public void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      if (reader.HasAttribute("Name"))
      {
        // Writes the field directly so loading does not trip the uniqueness check against a
        // container that may already hold this name.
        m_InhibitGrpName = reader.AttrToString();
      }
      if (reader.HasAttribute("Description"))
        m_InhibitGrpDescription = reader.AttrToString();

    }

    public bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      return true;
    }
    public void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      writer.WriteAttr("Name", m_InhibitGrpName);
      writer.WriteAttr("Description", m_InhibitGrpDescription);
    }

    public void ExportXmlElements(IXmlTextWriterEx writer)
    {
      
    }
    #endregion

    #region IModifiable members
    /// <summary>
    /// Get property modifiable info.
    /// </summary>
    /// <param name="propName"> Name of the property. </param>
    /// <param name="authorizeModify"></param>
    /// <returns> modifiable info. </returns>
    public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
    {
      // Built once and shared by all groups; both properties are read-write and any change affects
      // the whole project.
      if (m_PropertyInfoList == null)
      {
        m_PropertyInfoList = new PropertyModifiableInfoList();
        m_PropertyInfoList.Add(new PropertyModifiableInfo(
          "Name", Modifiable.READ_WRITE,
          ChangeEffectLevel.PROJECT));
        m_PropertyInfoList.Add(new PropertyModifiableInfo(
          "Description", Modifiable.READ_WRITE,
          ChangeEffectLevel.PROJECT));  
      }
      PropertyModifiableInfo retVal = m_PropertyInfoList[propName];

      // Access is checked only when a parent exists; a group with no container keeps its
      // read-write status.
      if (retVal != null &&
        retVal.Modifiable == Modifiable.READ_WRITE &&
        (m_ParentInhibitGrpContainer != null && !((AlarmInhibitGroupContainer)m_ParentInhibitGrpContainer).CanAccess(retVal.Access, authorizeModify
         )))
      {
        // The shared list entry is cloned before downgrading, so one group's denied access never
        // alters the cached info seen by others.
        PropertyModifiableInfo tempResult = retVal.Clone();
        tempResult.Modifiable = Modifiable.NONE;
        retVal = tempResult;
      }
      return retVal;
    }
    #endregion
    /// <summary>
    /// Constructs an AlarmInhibitGroup with a name and a description.
    /// </summary>
    /// <param name="alarmInhibitGrpName">Group name</param>
    /// <param name="description">Group description</param>
    /// <param name="grpContainer">Owning container</param>
    public AlarmInhibitGroup(string alarmInhibitGrpName, string description, IAlarmInhibitGroupContainer grpContainer)
    {
      m_ParentInhibitGrpContainer = grpContainer;
      // The parent is set before Name so the duplicate check can consult the container's
      // dictionary.
      Name = alarmInhibitGrpName;
      Description = description;
    }

    /// <summary>
    /// Constructs an AlarmInhibitGroup
    /// </summary>
    public AlarmInhibitGroup(IAlarmInhibitGroupContainer grpContainer)
    {
      m_ParentInhibitGrpContainer = grpContainer;
    }

    #region ILocatable Members

    public string LocatorID
    {
      get { return "AlarmInhibitGroup:" + this.Name; }
    }

    public Locator Location
    {
      get
      {
        // Throws if the group has no parent or the parent is not an AlarmInhibitGroupContainer.
        AlarmInhibitGroupContainer aGroupContainer = (AlarmInhibitGroupContainer)m_ParentInhibitGrpContainer;
        return aGroupContainer.Location.Add(LocatorID);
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
  }



    /// <summary>
  /// An ordered collection of variables.
  /// </summary>
  public class VariableConnections : List<IVariable>
  {
  }

  /// <summary>
  /// A symbol is a named instance of a controller variable.  A controller
  /// can reference data by its name.
  /// </summary>
    public class Symbol :
    ISymbol,
    IComparable,
    IBrowseNamedVar,
    IBrowseFullNamedVar,
    IXmlSerialize,
    IModifiable,
    ICloneable,
    IUndoAble,
    ILocatable,
    ISymbolValidate
  {
    #region Attributes

    /// <summary>
    /// Symbol name.
    /// </summary>
    protected string m_Name = "";

    /// <summary>
    /// Description.
    /// </summary>
    protected string m_Description = "";

    /// <summary>
    /// Alternate description.
    /// </summary>
    protected string m_DescriptionAlt = "";

    /// <summary>
    /// Current value.
    /// </summary>
    protected string m_Value = "";

    /// <summary>
    /// Scope - attribute.
    /// </summary>
    protected Scope m_Scope;

    /// <summary>
    /// Owner symbol list.
    /// </summary>
    protected SymbolList m_OwnerList;

    #endregion

    #region Constructors

    /// <summary>
    /// Construct an empty symbol.
    /// </summary>
    public Symbol()
    {
    }

    /// <summary>
    /// Initialize the owner list.
    /// </summary>
    /// <param name="List"> Symbol list. </param>
    public Symbol(SymbolList List)
    {
      OwnerList = List;
    }

    /// <summary>
    /// Construct a symbol with a name and value
    /// </summary>
    public Symbol(string name, string val)
    {
      iName = name;
      iValue = val;
    }

    /// <summary>
    /// Construct a symbol with a name.
    /// </summary>
    /// <param name="name"> Name. </param>
    public Symbol(string name)
    {
      iName = name;
    }

    /// <summary>
    /// Construct a ISymbol as a copy of another ISymbol, includes name
    /// </summary>
    public Symbol(ISymbol src)
    {
      // Only concrete Symbol instances can be copied because the copy reads protected fields
      // through the i-prefixed members.
      Symbol srcSym = src as Symbol;
      if (srcSym == null)
      {
        throw new ArgumentException("Must clone from Symbol");
      }
      // The name goes through ValidateName; at this point the new symbol has no owner list, so
      // list-dependent rules use their no-device defaults.
      iName = srcSym.iName;
      CopyFrom(srcSym);
    }

    /// <summary>
    /// Construct a Symbol as a copy of another Symbol, with a new name
    /// </summary>
    protected Symbol(Symbol src, string newName)
    {
      iName = newName;
      CopyFrom(src);
    }
    /// <summary>
    /// Copy from another Symbol
    /// </summary>
    private void CopyFrom(Symbol sym)
    {
      iDescription = sym.iDescription;
      iDescriptionAlt = sym.iDescriptionAlt;
      iValue = sym.iValue;
      iScope = sym.iScope;     
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Alternate language object.
    /// </summary>
    /// <value> Alternate collation. </value>
    public static CultureInfo AlternateLanguage
    {
      get { return s_AlternateLanguage; }
      set { s_AlternateLanguage = value; }
    }

    /// <summary>
    /// Primary language object.
    /// </summary>
    /// <value> Primary language. </value>
    public static CultureInfo PrimaryLanguage
    {
      get { return s_PrimaryLanguage; }
      set { s_PrimaryLanguage = value; }
    }

    /// <summary>
    /// Gets the device
    /// </summary>
    /// <value> Device. </value>
    INamedComponent ISymbol.Device
    {
      get { return this.iDevice; }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value> Description. </value>
    string ISymbol.Description
    {
      get { return this.iDescription; }
      set
      {
        if (value != this.iDescription)
        {
          // CheckModify runs before the assignment so a refused edit leaves the description
          // unchanged; UpdateDiffs runs only after a successful change.
          PropertyModifiableInfo _modifyInfo =
              PropertyModifiableInfo.CheckModify("Description", this);
          iDescription = value;

          PropertyModifiableInfo.UpdateDiffs(_modifyInfo, iDevice);
        }
      }
    }

    /// <summary>
    /// Gets or sets the description of the alt.
    /// </summary>
    /// <value> Description of the alt. </value>
    string ISymbol.DescriptionAlt
    {
      get { return this.iDescriptionAlt; }
      set
      {
        if (value != this.iDescriptionAlt)
        {
          PropertyModifiableInfo _modifyInfo =
              PropertyModifiableInfo.CheckModify("DescriptionAlt", this);
          iDescriptionAlt = value;

          PropertyModifiableInfo.UpdateDiffs(_modifyInfo, iDevice);
        }
      }
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value> Value. </value>
    string ISymbol.Value
    {
      get { return this.iValue; }
      set
      {
        if (value != this.iValue)
        {
          PropertyModifiableInfo _modifyInfo =
              PropertyModifiableInfo.CheckModify("Value", this);
          iValue = value;

          PropertyModifiableInfo.UpdateDiffs(_modifyInfo, iDevice);
        }
      }
    }

    /// <summary>
    /// Gets the full name.
    /// </summary>
    /// <value> Full name of the i. </value>
    string ISymbol.FullName
    {
      get { return this.iFullName; }
    }

    /// <summary>
    /// Gets or sets the name of the i.
    /// </summary>
    /// <value> Name of the i. </value>
    string ISymbol.Name
    {
      get { return this.iName; }
      set
      {
        if (value != this.iName)
        {
          PropertyModifiableInfo _modifyInfo =
              PropertyModifiableInfo.CheckModify("Name", this);
          // The same order applies to every ISymbol setter: permission check, assign, then record
          // the change against the device.
          iName = value;

          PropertyModifiableInfo.UpdateDiffs(_modifyInfo, iDevice);
        }
      }
    }
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value> Name. </value>
    string IBrowseNamedVar.Name
    {
      get { return this.iName; }
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value> Description. </value>
    string IBrowseNamedVar.Description
    {
      get { return this.iDescription; }
    }

    /// <summary>
    /// Gets the description of the alt.
    /// </summary>
    /// <value> Description of the alt. </value>
    string IBrowseNamedVar.DescriptionAlt
    {
      get { return this.iDescriptionAlt; }
    }

    /// <summary>
    /// Gets the full name.
    /// </summary>
    /// <value> Full name of the i. </value>
    string IBrowseFullNamedVar.FullName
    {
      get { return this.iFullName; }
    }

    /// <summary>
    /// Gets the name of the i.
    /// </summary>
    /// <value> Name of the i. </value>
    string IUndoAble.Name
    {
      get { return this.iName; }
    }

    /// <summary>
    /// Gets or sets the scope.
    /// </summary>
    /// <value> Scope. </value>
    Scope ISymbol.Scope
    {
      get { return this.iScope; }
      set
      {
        if (value != this.iScope)
        {
          PropertyModifiableInfo _modifyInfo =
              PropertyModifiableInfo.CheckModify("Scope", this);
          iScope = value;

          PropertyModifiableInfo.UpdateDiffs(_modifyInfo, iDevice);
        }
      }
    }

    /// <summary>
    /// Called when name of this symbol's list is changed.
    /// </summary>
    public virtual void ListNameChanged()
    {
    }

    /// <summary>
    /// Gets the device.
    /// </summary>
    /// <value> Device. </value>
    public virtual IDevice iDevice
    {
      get
      {
        // A root list whose RootList is itself would otherwise recurse forever asking itself for
        // its device.
        if (RootList == null || RootList == this)
        {
          // No root list? No device.
          // This root list is myself (source includes wrongly assigned reserved symbols) - no device.
          return null;
        }
        return RootList.iDevice;
      }
    }

    /// <summary>
    /// Gets the system.  The granddaddy of them all, the system.
    /// </summary>
    /// <value> System. </value>
    protected ISystem iSystem
    {
      get
      {
        if (iDevice != null)
        {
          // A generic EGD device without a system falls through to the root list's system instead
          // of returning null.
          if (!(iDevice is IGenericEgdDevice) || ((IGenericEgdDevice)iDevice).HasSystem)
          {
            return iDevice.TheSystem;
          }
        }
        IControllerRootSymbolListInternal rootAsInternal = this.RootList as IControllerRootSymbolListInternal;
        if (rootAsInternal != null)
        {
          return rootAsInternal.TheSystem;
        }
        return null;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Comparison test for sorting.
    /// </summary>
    /// <param name="obj"> If non-null, the object. </param>
    /// <returns> An int. </returns>
    public virtual int CompareTo(Object obj)
    {
      ISymbol sm = obj as ISymbol;
      if (sm == null)
      {
        throw new ArgumentException("Must compare to ISymbol");
      }
      // Ordinal-insensitive culture comparison of names only; ISymbol.Name of the other symbol
      // must not be null.
      return this.iName.CompareTo(sm.Name);
    }

    /// <summary>
    /// So Symbols can be put directly in a dictionary.
    /// </summary>
    /// <returns></returns>
    public virtual object Clone()
    {
      return new Symbol(this);
    }

    /// <summary>
    /// The symbol's name
    /// </summary>
    public override string ToString()
    {
      return iFullName;
    }

    #endregion

    #region Internal Functions

    /// <summary>
    /// Gets the owner list.
    /// </summary>
    /// <value> The owner list. </value>
    protected SymbolList OwnerList
    {
      get { return m_OwnerList; }
      set { m_OwnerList = value; }
    }

    /// <summary>
    /// Gets the root list.
    /// </summary>
    /// <value> Root list. </value>
    public virtual SymbolList RootList
    {
      get
      {
        if (OwnerList != null)
        {
          return OwnerList.RootList;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the global list.
    /// </summary>
    /// <value> Global list. </value>
    public virtual SymbolList GlobalList
    {
      get
      {
        if (OwnerList != null)
        {
          return OwnerList.GlobalList;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the local list.
    /// </summary>
    /// <value> Local list. </value>
    public virtual SymbolList LocalList
    {
      get
      {
        // Interface-variable lists delegate to their own local list; otherwise the local list is
        // the owner's owner, e.g. a symbol in list B owned by A gets A.
        if ((OwnerList as InterfaceVariableSymbolList) != null)
        {
          return OwnerList.LocalList;
        }
        if (OwnerList != null && OwnerList.OwnerList != null)
        {
          return OwnerList.OwnerList;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the root child list.  That's the list owned by the root list.
    /// </summary>
    /// <value> Root child list. </value>
    protected SymbolList RootChildList
    {
      get
      {
        SymbolList TempList = OwnerList;
        // Climbs until the next list up has no owner, stopping one level below the root. For chain
        // S -> C -> B -> Root, the result is B.
        while (TempList != null && TempList.OwnerList != null && TempList.OwnerList.OwnerList != null)
        {
          TempList = TempList.OwnerList;
        }
        if (TempList != null && TempList.OwnerList != null)
        {
          return TempList;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the task list.
    /// </summary>
    /// <value> Task list. </value>
    protected SymbolList TaskList
    {
      get
      {
        SymbolList TempList = OwnerList;
        SymbolList Child = null;
        // Same walk as RootChildList, but returns the list one level further down. For chain S ->
        // C -> B -> Root, TempList ends at B and Child is C.
        while (TempList != null && TempList.OwnerList != null && TempList.OwnerList.OwnerList != null)
        {
          Child = TempList;
          TempList = TempList.OwnerList;
        }
        // A symbol directly in a root child has no Child, so null is returned there.
        if (TempList != null && TempList.OwnerList != null && Child != null)
        {
          return Child;
        }
        return null;
      }
    }

    /// <summary>
    /// Update the symbol and validate.
    /// </summary>
    /// <param name="list"> The list. </param>
    public virtual void OnAdded(SymbolList list)
    {
      SymbolList OldList = OwnerList;
      // An existing owner is kept; the list is assigned only when the symbol had none, so the name
      // can be checked in its new context.
      if (OwnerList == null)
      {
        OwnerList = list;
      }

      // Re-verify the name after allowing OwnerList to be set

      try
      {
        ValidateName(iName);
      }
      catch (GEException)
      {
        // A rejected name restores the previous owner so a failed add leaves the symbol unattached
        // as before.
        OwnerList = OldList;
        throw;
      }
    }

    /// <summary>
    /// Clear the owner list.
    /// </summary>
    /// <param name="list"> The list. </param>
    public virtual void OnRemoved(SymbolList list)
    {
      OwnerList = null;
    }

    /// <summary>
    /// Utility: split the Name into component pieces.
    /// </summary>
    /// <param name="name"> Name. </param>
    /// <returns> An array of string. </returns>
    public static string[] SplitName(string name)
    {
      char[] seps = 
      {
        '.'
      };
      return name.Split(seps);
    }

    /// <summary>
    /// Gets the valid name characters.
    /// </summary>
    /// <value> The valid name characters. </value>
    protected virtual string ValidNameCharacters
    {
      get 
      {

        return "_-\\%";
      }
    }

    /// <summary>
    /// Checks if a symbol name can be interpretted as a numeric constant
    /// such as "234.35E10 or 324567".
    /// </summary>
    /// <param name="name">The name to check</param>
    /// <returns>True if the name looks like a number, otherwise false.</returns>
    public static bool DoesNameLookLikeANumber(string name)
    {
      double dValue;
      return DoesNameLookLikeANumber(name, out dValue);
    }

    /// <summary>
    /// Checks if a symbol name can be interpretted as a numeric constant
    /// such as "234.35E10 or 324567".
    /// </summary>
    /// <param name="name">The name to check</param>
    /// <param name="dValue">The numerical value of the name, if any</param>
    /// <returns>True if the name looks like a number, otherwise false.</returns>
    public static bool DoesNameLookLikeANumber(string name, out double dValue)
    {
      if (double.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets a value indicating whether this span should allow name look like number.
    /// </summary>
    /// <value> true if name can look like number, false if not. </value>
    protected virtual bool NameCanLookLikeNumber
    {
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the curly braces Is allowed in library.
    /// </summary>
    /// <value> true if curly braces Is allowed in library, false if not. </value>
    protected virtual bool CurlyBracesAllowedInLibrary
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Validate that name is unique.
    /// </summary>
    /// <param name="name"> Name. </param>
    public virtual void ValidateName(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new GEException(ExceptionResources.BlankName, name);
      }

      // Test validity.

      string validChars = ValidNameCharacters;
      RootSymbolList rootList = RootList as RootSymbolList;

      // Braces are only honoured for library symbols with no device. Inside braces a dot is
      // allowed, so "A{b.c}" passes while "A.b" is rejected.
      if (CurlyBracesAllowedInLibrary && (rootList == null || rootList.iDevice == null))
      {
        int bracketCount = 0;
        for (int i = 0; i < name.Length; i++)
        {
          char currentChar = name[i];
          if (Char.IsLetterOrDigit(currentChar) == false)
          {
            if (currentChar == '{')
            {
              bracketCount++;
            }
            else if (currentChar == '}')
            {
              bracketCount--;
            }
            else if (ValidNameCharacters.IndexOf(currentChar) == -1)
            {
              // Unbalanced closing braces drive the count negative, which still permits dots; only
              // a count of exactly zero rejects them.
              if (currentChar != '.' || bracketCount == 0)
              {
                throw new GEException(ExceptionResources.InvalidCharacterInName, name, currentChar);
              }  
            }
          }
        }
      }
      else
      {
        for (int i = 0; i < name.Length; i++)
        {
          char currentChar = name[i];
          if (Char.IsLetterOrDigit(currentChar) == false
            && validChars.IndexOf(currentChar) == -1)
          {
            throw new GEException(ExceptionResources.InvalidCharacterInName, name, currentChar);
          }
        }
      }
      // To allow things like 123.33.44.33INT
      if (!NameCanLookLikeNumber && DoesNameLookLikeANumber(name))
      {
        throw new GEException(ExceptionResources.NameNotNumber, name);
      }
    }

    /// <summary>
    /// Gets or sets the name of the i.
    /// </summary>
    /// <value> Name of the i. </value>
    public string iName
    {
      get { return iGetName(); }
      set { ValidateName(value); iSetName(value); }
    }

    /// <summary>
    /// Get the symbol's name.
    /// </summary>
    protected virtual string iGetName()
    {
      return m_Name;
    }

    /// <summary>
    /// Sets name of this object.
    /// </summary>
    /// <param name="value"> The value. </param>
    protected virtual void iSetName(string value)
    {
      string currentName = m_Name;
      if (currentName != value)
      {
        // Names are the owner list's key, so the symbol is removed and re-added under the new name
        // to keep the list's index consistent.
        if (OwnerList != null && OwnerList[currentName] != null)
        {
          SymbolList ownerList = OwnerList;
          ownerList.Remove(m_Name);
          m_Name = value;
          try
          {
            ownerList.Add(this);
          }
          catch (GEException)
          {
            // If the new name is rejected, the old name is restored and the symbol re-added so it
            // is not left out of its list.
            m_Name = currentName;
            ownerList.Add(this);
            throw;
          }
        }
        else
        {
          m_Name = value;
        }
      }
    }

    /// <summary>
    /// Gets the full name.
    /// </summary>
    /// <value> Full name of the i. </value>
    public string iFullName
    {
      get
      {
        // Names are joined with dots up the owner chain; a symbol in list "Tank1" under an unnamed
        // root gives "Tank1.Level".
        if (OwnerList != null && OwnerList.iName != "")
        {
          return OwnerList.iFullName + "." + iName;
        }
        return iName;
      }       
    }

    /// <summary>
    /// Symbol description.
    /// </summary>
    public virtual string iDescription
    {
      get { return m_Description; }
      set
      {
        m_Description = value;
        if (m_Description == null)
        {
          m_Description = "";
        }
      }
    }

    /// <summary>
    /// Alternate description.
    /// </summary>
    public virtual string iDescriptionAlt
    {
      get { return m_DescriptionAlt; }
      set
      {
        m_DescriptionAlt = value;
        if (m_DescriptionAlt == null)
        {
          m_DescriptionAlt = "";
        }
      }
    }

    /// <summary>
    /// Current value of the symbol.
    /// </summary>
    public virtual string iValue
    {
      get
      {
        return m_Value;
      }
      set
      {
        if (value == null)
        {
          m_Value = ""; 
          return;
        }
        m_Value = value;
      }
    }

    /// <summary>
    /// Access attribute - the initial caller app for controller symbols.
    /// </summary>
    public virtual Scope iScope
    {
      get { return m_Scope; }
      set { m_Scope = value; }
    }

    /// <summary>
    /// Default description.
    /// </summary>
    protected virtual string DefaultDescription
    {
      get { return ""; }
    }

    /// <summary>
    /// Default value.
    /// </summary>
    protected virtual string iDefaultValue
    {
      get { return ""; }
    }

    /// <summary>
    /// Exports the scope.
    /// </summary>
    /// <param name="writer"> The writer. </param>
    protected virtual void ExportScope(IXmlTextWriterEx writer)
    {
      if (iScope != Scope.None)
      {
        writer.WriteAttr("Scope", iScope.ToString());
      }
    }

    /// <summary>
    /// Exports a XML attributes.
    /// </summary>
    /// <param name="writer"> The writer. </param>
    public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      // Empty and default values are omitted to keep the XML compact; import leaves the matching
      // fields at their defaults.
      if (iName != "")
      {
        writer.WriteAttr("Name", iName);
      }
      if (iDescription != DefaultDescription)
      {
        writer.WriteAttr("Description", iDescription);
      }
      if (iDescriptionAlt != "")
      {
        writer.WriteAttr("DescriptionAlt", iDescriptionAlt);
      }
      if (iValue != iDefaultValue)
      {
        writer.WriteAttr("Value", iValue);
      }
      ExportScope(writer);
    }

    /// <summary>
    /// Exports a XML elements.
    /// </summary>
    /// <param name="writer"> The writer. </param>
    public virtual void ExportXmlElements(IXmlTextWriterEx writer)
    {  
    }

    /// <summary>
    /// Imports a XML attributes.
    /// </summary>
    /// <param name="reader"> The reader. </param>
    public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      if (reader.HasAttribute("Name"))
      {
        // Uses iSetName directly, skipping ValidateName, so stored names load even if they would
        // now be rejected.
        iSetName(reader.AttrToString());
      }
      if (reader.HasAttribute("Description"))
      {
        iDescription = reader.AttrToString();
      }
      if (reader.HasAttribute("DescriptionAlt"))
      {
        iDescriptionAlt = reader.AttrToString();
      }
      if (reader.HasAttribute("Value"))
      {
        iValue = reader.AttrToString();
      }
      if (reader.HasAttribute("Scope"))
      {
        iScope = (Scope)reader.AttrToObj(typeof(Scope));
      }
    }

    /// <summary>
    /// Imports a XML element.
    /// </summary>
    /// <param name="reader"> The reader. </param>
    /// <returns> true if it succeeds, false if it fails. </returns>
    public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
    {
      return false;
    }

    #endregion
    #region ISymbol Members


    CultureInfo ISymbol.PrimaryLanguage
    {
      get
      {
        return s_PrimaryLanguage;
      }
      set
      {
        s_PrimaryLanguage = value;
      }
    }


    CultureInfo ISymbol.AlternateLanguage
    {
      get
      {
        return s_AlternateLanguage;
      }
      set
      {
        s_AlternateLanguage = value;
      }
    }

    public string PrettyTypeName
    {
      get
      {
        return this.GetType().Name;
      }
    }
    public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
    {
      bool searchDescription = (options & SearchOptions.DESCRIPTION) == SearchOptions.DESCRIPTION;
      // Read-only name, description or value are skipped only when interface-variable properties
      // are requested; otherwise they are always searched.
      bool searchName = (this.GetPropertyModifiableInfo("Name", false).Modifiable != Modifiable.READ || (options & SearchOptions.INTERFACE_VARIABLE_PROPS) == 0);
      bool searchDescPropInfo = (this.GetPropertyModifiableInfo("Description", false).Modifiable != Modifiable.READ || (options & SearchOptions.INTERFACE_VARIABLE_PROPS) == 0);
      bool searchValue = SearchValue(options);
            
     // The full name is always searched, without the final true flag the other fields pass.
     if ( searchName && SearchResults.SearchString(searchText, this.iName, howTo, options, true) ||
          searchDescription && searchDescPropInfo && SearchResults.SearchString(searchText, this.iDescription, howTo, options, true)||
          searchValue && SearchResults.SearchString(searchText, this.iValue, howTo, options, true)||
          SearchResults.SearchString(searchText, this.iFullName, howTo, options, false))
     {
       results.Add(this);
       return true;
     }
     return false;
    }

    protected virtual bool SearchValue(SearchOptions options)
    {
      return this.GetPropertyModifiableInfo("Value",false).Modifiable != Modifiable.READ || (options & SearchOptions.INTERFACE_VARIABLE_PROPS) == 0;
    }

    public virtual ILocatable Find(Locator loc, int index)
    {
      if(this.LocatorID != loc[index])
        return null;
      // Compares the locator of this symbol with the target's whole path, so a matching ID under a
      // different owner is not returned.
      if(this.Location == loc.Location)
        return this;
      return null;
    }
    public virtual string LocatorID
    {
      get 
      {
        return this.GetType().Name + ":" + this.iName;
      }
    }
    public virtual bool Replace(string toBeReplaced, string toReplaceWith, QuataTro.Automation.HowToSearch howTo, QuataTro.Automation.SearchOptions options, QuataTro.Automation.SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
    {
      undoRecord = null;
      changeEffect = ChangeEffectLevel.NONE;
      // One undo record collects every field changed here, so a single undo reverses the whole
      // replacement on this symbol.
      UndoRecord_PropertyChange undoRecordFinal = new UndoRecord_PropertyChange(this, "");
      bool bUndoTrue = false;
      string newString;

      bool replaceName = !(this.GetPropertyModifiableInfo("Name", false).Modifiable == Modifiable.READ);
      if (replaceName && SearchResults.ReplaceString(this.iName, out newString, toBeReplaced, toReplaceWith, howTo, options))
      {
        undoRecordFinal.AddChangedValue("Name", this.iName, newString,  this.GetPropertyModifiableInfo("Name", false).ChangeLevel);
        // The overall effect is the highest level among the changed properties, so a value change
        // forces a download even if the name change needs only a project save.
        changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)this.GetPropertyModifiableInfo("Name", false).ChangeLevel);
        try
        {
          ((ISymbol)this).Name = newString;
          bUndoTrue = true;
        }
        catch ( GEException ex)
        {
          // A name refused for lack of rights is skipped quietly, but the undo entry for it was
          // already added before the attempt.
          if (ex.ExceptionBaseText == ExceptionResources.PropertyNotModifiable)
          {
            bUndoTrue = false;
          }
          else
            throw;

        }       
      }

      bool searchDescriptions = ((options & SearchOptions.DESCRIPTION) == SearchOptions.DESCRIPTION);

      if (searchDescriptions)
      {
        bool replaceDesc = !(this.GetPropertyModifiableInfo("Description", false).Modifiable == Modifiable.READ);
        if (replaceDesc && SearchResults.ReplaceString(this.iDescription, out newString, toBeReplaced, toReplaceWith, howTo, options))
        {
          undoRecordFinal.AddChangedValue("Description", this.iDescription, newString, this.GetPropertyModifiableInfo("Description", false).ChangeLevel);
          changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)this.GetPropertyModifiableInfo("Description", false).ChangeLevel);
          ((ISymbol)this).Description = newString;
          bUndoTrue = true;
        }
      }
      bool replaceValue = !(this.GetPropertyModifiableInfo("Value", false).Modifiable == Modifiable.READ);
      if (replaceValue && SearchResults.ReplaceString(this.iValue, out newString, toBeReplaced, toReplaceWith, howTo, options))
      {
        undoRecordFinal.AddChangedValue("Value", this.iValue, newString, this.GetPropertyModifiableInfo("Value", false).ChangeLevel);
        changeEffect = (ChangeEffectLevel)Math.Max((int)changeEffect, (int)this.GetPropertyModifiableInfo("Value", false).ChangeLevel);
        ((ISymbol)this).Value = newString;
        bUndoTrue = true;
      }
      if (bUndoTrue)
      {
        undoRecord = undoRecordFinal;
      }
      return bUndoTrue;
    }
    #endregion

    #region ILocatable Members

    public virtual Locator Location
    {
      get 
      {
        // With an owner list the device path is never tried, even when the owner list returns no
        // location.
        if (m_OwnerList != null)
        {
          Locator owningList = this.m_OwnerList.Location;
          if (owningList != null)
          {
            owningList.Add(LocatorID);
            return owningList;
          }
        }
        else if (iDevice != null)
        {
          Locator owningDevice = this.iDevice.Location;
          if (owningDevice != null)
          {
            owningDevice.Add(LocatorID);
            return owningDevice;
          }
        }
        return null;
      }
    }

    #endregion

    private static CultureInfo s_PrimaryLanguage = new CultureInfo("en");

    private static CultureInfo s_AlternateLanguage = null;

    #region IModifiable Members
    /// <summary>
    /// Shared by every Symbol; subclasses with other properties must override this method rather
    /// than rely on the cache.
    /// </summary>
    private static PropertyModifiableInfoList m_PropertyInfoList = null;

    /// <summary>
    /// Get property modifiable info.
    /// </summary>
    /// <param name="propName"> Name of the property. </param>
    /// <param name="authorizeModify"> Whether to authorize the modification. </param>
    /// <returns> modifiable info. </returns>
    public virtual PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
    {
      if (m_PropertyInfoList == null)
      {
        m_PropertyInfoList = new PropertyModifiableInfoList();
        PropertyModifiableInfo nameInfo = new PropertyModifiableInfo("Name", Modifiable.READ_WRITE);
        nameInfo.VisibleInMultipleSelect = false;
        m_PropertyInfoList.Add(nameInfo);
        m_PropertyInfoList.Add(new PropertyModifiableInfo("FullName", Modifiable.READ));
        PropertyModifiableInfo valueInfo = new PropertyModifiableInfo(
          "Value", Modifiable.READ_WRITE,
          ChangeEffectLevel.DOWNLOAD, AccessRight.CHANGE_VALUE, null, true);
        valueInfo.CustomTypeConverter = new SymbolValueCulturallyAwareConverter();
        m_PropertyInfoList.Add(valueInfo);
        m_PropertyInfoList.Add(new PropertyModifiableInfo(
          "Scope", Modifiable.READ_WRITE,
          ChangeEffectLevel.DOWNLOAD));
      }
      PropertyModifiableInfo retVal = m_PropertyInfoList[propName];
      if (retVal == null)
      {
        // Description info is created per call and tied to this symbol, so it is not cached in the
        // shared list.
        if (propName == "Description" || propName == "DescriptionAlt")
        {
          retVal = new SymbolDescPropertyModifiableInfo(propName, Modifiable.READ_WRITE, ChangeEffectLevel.PROJECT, this);
        }
        else
        {
          // Any property name not listed here is treated as a programming error, not a user error.
          throw new GEFatalException(string.Format("Unrecognized property {0}", propName));
        }
      }
      // The cached entry is cloned before being marked not modifiable so access denial for one
      // symbol does not leak into the shared list.
      if (retVal.Modifiable == Modifiable.READ_WRITE && !CanAccess(retVal.Access, authorizeModify))
      {
        PropertyModifiableInfo tempResult = retVal.Clone();
        tempResult.Modifiable = Modifiable.NONE;
        retVal = tempResult;
      }
      return retVal;
    }

    /// <summary>
    /// Checks the access right against the owning device.
    /// </summary>
    /// <param name="right"> The access right. </param>
    /// <param name="authorize"> Whether to authorize. </param>
    /// <returns> true if there is no device or the device grants the right. </returns>
    public virtual bool CanAccess(AccessRight right, bool authorize)
    {
      IDevice device = iDevice;
      // A symbol with no device is always allowed to change its properties.
      return device == null || device.CanAccess(right, authorize);
    }

    #endregion
  }
}

/*
 * Represents one configured variable: its optional display, alarm, deadband, HMI, EGD and
 * connection settings, how they are edited and validated, and how they are read from and written
 * to XML. Most optional settings live in the inherited PropertyStore, and a missing key stands for
 * the default value, so only non-default values use memory or appear in exported XML. The explicit
 * IVariable members wrap each change between PropertyModifiableInfo.CheckModify and UpdateDiffs.
 * GetPropertyModifiableInfo hands out per-call clones of one shared table, tailored to data type,
 * device and alarm state. Connections form trees through m_Connection (the target) and the
 * target's Connections list (the children), kept in step by SetConnection, FixConnections and
 * OnAdded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using QuataTro;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// Summary description for Variable.
	/// </summary>
	public class Variable : ConfigurableSymbol, IVariable
    {
        
        #region Members

        /// <summary>
        /// XML element name for variable.
        /// </summary>
        public new const string XmlElementName = "Variable";

        /// <summary>
        /// Property-store key under which iHasFSpecEnumerations caches the resolved format
        /// specification object. It is separate from FormatSpecificationKey, which holds only the
        /// specification's name, so the cache can be checked against the current name and
        /// refreshed.
        /// </summary>
        private const string FormatSpecificationValKey = "FormatSpecVal";
        /// <summary>
        /// Serves as both the property-store key and the XML attribute name. Only the presence of
        /// the key matters; its stored value is null.
        /// </summary>
        private const string EgdStatusVariable = "EgdStatusVariable";
        private const string EgdPageKey = "EgdPage";
        /// <summary>
        /// Most of these keys are used for three things: the property-store key, the entry name in
        /// the modifiable-info table, and the XML attribute name. Some exceptions are visible in
        /// the export code: the virtual HMI flag is exported as "IsVirt", the HMI resource as
        /// "HmiRes", and the format specification name is stored under "FormatSpec" but exported as
        /// "FormatSpecification".
        /// </summary>
        private const string HmiResourceKey   = "HmiResource";
        private const string IsVirtualHmiPointKey = "IsVirtualHmiPoint";
        private const string HasHealthKey = "HasHealth";
        private const string DeviceNameKey  = "DeviceName";
        private const string ControlConstantKey= "ControlConstant";
        private const string PreviousInitialValueKey = "PreviousInitialValue";
        private const string OnlineInitialValueKey = "OnlineInitialValue";
        private const string IsBrowseableValueKey = "IsBrowseable";
        private const string FormatSpecificationKey = "FormatSpec";
        private const string DisplayLowKey  = "DisplayLow";
        private const string DisplayHighKey = "DisplayHigh";
        private const string PrecisionKey   = "Precision";
        private const string UnitsKey   = "Units";
        private const string DisplayScreenKey  = "DisplayScreen";
        private const string PlantAreaKey = "PlantArea";
        private const string NormalSeverityKey = "NormalSeverity";
        private const string ActiveSeverityKey = "ActiveSeverity";
        private const string AlarmClassKey   = "AlarmClass";
        private const string AlarmKey   = "Alarm";
        private const string AlarmOnZeroKey = "AlarmOnZero";
        private const string EventKey   = "Event";
        private const string HoldKey    = "Hold";
        private const string SoeDescriptionKey  = "SoeDescription";
        private const string ShortTermDeadbandKey  = "ShortTermDeadband";
        private const string LongTermDeadbandKey  = "LongTermDeadband";
        private const string ShortTermDeadbandDefinitionKey = "ShortTermDeadbandDefinition";
        private const string LongTermDeadbandDefinitionKey  = "LongTermDeadbandDefinition";
        private const string AlarmDefinitionKey = "AlarmDefinition";
        private const string EnableBQKey  = "EnableBQ";
        private const string EnableHHHKey  = "EnableHHH";
        private const string EnableHHKey  = "EnableHH";
        private const string EnableHKey  = "EnableH";
        private const string EnableLLLKey  = "EnableLLL";
        private const string EnableLLKey  = "EnableLL";
        private const string EnableLKey  = "EnableL";
        private const string EnableRateFailureKey  = "EnableRateFailure";
        private const string EnableDeviationKey  = "EnableDeviation";

        /// <summary>
        /// Holds the variables whose connection points at this one, which makes them children in
        /// the connection tree. The Connections property creates it on first use, and
        /// HasConnections resets it to null once it is empty.
        /// </summary>
        protected VariableConnections m_ConnectionList = null;

        /// <summary>
        /// Holds the target of this variable's connection. Its meaning depends on ConnectionType2:
        /// it may be an unresolved name string, a numeric literal string, an enumeration name
        /// string, a resolved Variable, or an Enumeration object. It is null when there is no
        /// connection.
        /// </summary>
        protected object m_Connection = null;
        /// <summary>
        /// Encodes the connection kind as read by ConnectionType2: -1 None, -2 Numeric, -3
        /// Enumeration, -4 EGD. Any value of zero or more means Local, and the value is then the
        /// depth, which is the number of owner-list names the iConnection getter puts in front of
        /// the target name.
        /// </summary>
        private int m_ConnectionType = -1;
        /// <summary>
        /// Element index taken from a "[n]" suffix on the connection string, or -1 when the
        /// connection refers to the whole target.
        /// </summary>
        protected int m_ConnectionIndex = -1;

        /// <summary>
        /// Static, so one table is shared by every Variable instance. GetPropertyModifiableInfo
        /// builds it on the first call and afterwards only reads it; every per-instance change is
        /// made on a clone.
        /// </summary>
        private static PropertyModifiableInfoList m_PropertyInfoList = null;
        #endregion


        #region Name property

        /// <summary>
        /// Message for pre modify name operation.
        /// </summary>
        protected virtual string BeforeModifyMessage
        {
            // Returns warning text only when renaming this variable would also rewrite the
            // connection strings of other variables. A null result means no prompt is shown.
            // Reading it calls GetListOfConnectedRenamableVariables, which may force the device's
            // demand-loaded objects to load.
            get
            {
                if (GetListOfConnectedRenamableVariables().Count > 0)
                {
                    return SymbolConfigResources.ChangeConnectedVars ;
                }
                return null;
            }
        }

        /// <summary>
        /// Message box buttons of the BeforeModifyMessage.
        /// </summary>
        protected virtual MessageBoxButtons BeforeModifyMessageButtons
        {
            get
            {
                // The three-button choice is presented together with BeforeModifyMessage when a
                // rename affects connected variables. RenamePropertyModifiableInfo returns the
                // same value from its own override.
                return MessageBoxButtons.AbortRetryIgnore;
            }
        }

        /// <summary>
        /// Get list of variables that are connected to this variable and are expected
        /// to be renamed when this variable is renamed.
        /// </summary>
        /// <returns></returns>
        private IList<IVariable> GetListOfConnectedRenamableVariables()
        {
            // If the variable is local, then all connected variables are also local.
            if (iScope == Scope.LocalScope)
            {
                // Returns the direct children unchanged, with no flattening through global
                // variables and no demand loading.
                return ChildConnections;
            }

            // Loads all of the device's demand-loaded objects before ChildConnections is read
            // below, so the walk sees the device after loading. The 'loaded' flag that the call
            // sets is not used afterwards.
            if (iDevice != null)
            {
                bool loaded = false;
                ((ISystemComponent)iDevice).LoadAllDemandLoadObjects(ref loaded);
            }

            List<IVariable> connectedVariables = new List<IVariable>();
            // Flattens one level. A child that is a global variable contributes its own children
            // in place of itself, and any other child is added directly. Example: this <- G
            // (global) <- A, B and this <- C gives [A, B, C]. Grandchildren of A or B are not
            // included.
            foreach (IVariable child in ChildConnections)
            {
                if (child is IGlobalVariable)
                {
                    connectedVariables.AddRange(child.ChildConnections);
                }
                else
                {
                    connectedVariables.Add(child);
                }
            }
            return connectedVariables;
        }

        /// <summary>
        /// Event handler for post modifying the name.
        /// </summary>
        /// <param name="preRenameConnectedVariables"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="undo"></param>
        private void OnPostModifyName(IList<IVariable> preRenameConnectedVariables, object oldValue, object newValue, out IUndoRecord undo)
        {
            // Collects one property-change record per renamed variable inside a single composite
            // record. An empty input list yields an empty composite.
            undo = new UndoRecord_Multiple("");

            // Rename all connected variables.
            foreach (IVariable var in preRenameConnectedVariables)
            {
                // The index is read before the connection string is rebuilt, because the rebuilt
                // string ends at the new name and the "[n]" suffix has to be appended again.
                int connIndex = var.ConnectionIndex;

                UndoRecord_PropertyChange undoPropertyChange = new UndoRecord_PropertyChange(var, "");
                string newConnection;
                // Outside local scope the last occurrence of the old name is found case-insensitively.
                // Everything before it is kept, and everything after it is dropped and rebuilt. For
                // example, "G:Old[2]" with index 2 becomes "G:" + new name + "[2]".
                if (iScope != Scope.LocalScope)
                {
                    int index = var.Connection.LastIndexOf(oldValue as string, StringComparison.InvariantCultureIgnoreCase);
                    if (index < 0)
                    {
                        // The connection string must contain the old name. If it does not, a fatal
                        // exception stops the loop, and variables renamed in earlier iterations
                        // keep their new connection.
                        throw new GEFatalException("Bad old connection string.");
                    }

                    newConnection = var.Connection.Substring(0, index) + newValue;
                }
                else
                {
                    // In local scope the whole string is replaced, so any dotted path in the old
                    // connection is dropped. Example: "L:FB.Old" with new name "New" becomes
                    // "L:New".
                    newConnection = "L:" + newValue;
                }

                // Example: an index of 2 turns "L:New" into "L:New[2]", which SetConnection parses
                // back into the name "New" and index 2.
                if (connIndex >= 0)
                {
                    newConnection += "[" + connIndex + "]";
                }
                // The old and new strings are recorded before the assignment, so undoing restores
                // the previous connection text. The change level comes from the shared
                // "Connection" entry.
                undoPropertyChange.AddChangedValue(
                    "Connection",
                    var.Connection,
                    newConnection,
                    GetPropertyModifiableInfo("Connection", false).ChangeLevel);
                // Goes through the IVariable.Connection setter, which runs CheckModify, re-parses
                // the string in SetConnection and moves the variable to the target's Connections
                // list.
                var.Connection = newConnection;
                ((UndoRecord_Multiple)undo).UndoRecords.Add(undoPropertyChange);
            }
        }
        #endregion

        #region Array var methods

        // For this to work, all properties must be UI threaded.
        private static LocalDataStoreSlot _threadSlot = Thread.AllocateDataSlot();
        
        /// <summary>
        /// Event handler for pre ArrayLength property modification.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="undo"></param>
        private void OnPreModifyArrayLength(object oldValue, object newValue, out IUndoRecord undo)
        {
            // Store old initial value because for array vars changing the arrayLength changes the initial value.
            Thread.SetData(_threadSlot, this.iInitialValue);
            // The pre-change record logs Value with identical old and new values. The actual
            // before-and-after pair is recorded by OnPostModifyArrayLength, using the value just
            // stored in the thread slot.
            undo = new UndoRecord_PropertyChange(this, iFullName);

            ((UndoRecord_PropertyChange)undo).AddChangedValue(
                "Value",
                iInitialValue,
                iInitialValue,
                GetPropertyModifiableInfo("ArrayLength",false).ChangeLevel);
        }

        /// <summary>
        /// Event handler for post ArrayLength property modification.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="undo"></param>
        private void OnPostModifyArrayLength(object oldValue, object newValue, out IUndoRecord undo)
        {
            // Reads the initial value saved by OnPreModifyArrayLength on the same thread. The pre
            // and post handlers must therefore run on one thread, with no other ArrayLength change
            // between them. A non-string or missing slot value would fail the cast or give null.
            string oldInitialValue = (string) Thread.GetData(_threadSlot);

            // Records the initial value from before the length change against the current one, so
            // undo restores values that the new array length altered. The change level is the
            // ArrayLength entry's level.
            undo = new UndoRecord_PropertyChange(this, iFullName);

            ((UndoRecord_PropertyChange)undo).AddChangedValue(
                "Value",
                oldInitialValue,
                iInitialValue,
                GetPropertyModifiableInfo("ArrayLength", false).ChangeLevel);
        }
        #endregion

        #region IBrowsableNamedObject Members

        /// <summary>
        /// Gets property info of given property.
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="authorizeModify"></param>
        /// <returns></returns>
        public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
        {
            // Built once, on the first call from any instance. Entries given
            // ChangeEffectLevel.Save or Load carry that level; the others use the constructor's
            // default. The code below never changes an entry in place: every tailored result is a
            // Clone().
            if (m_PropertyInfoList == null)
            {
                m_PropertyInfoList = new PropertyModifiableInfoList();
                m_PropertyInfoList.Add(new PropertyModifiableInfo(DeviceNameKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(ControlConstantKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));
                // Entries created with Modifiable.No are read-only regardless of user access. Only
                // IfUserHasAccess entries can be promoted to Yes further down.
                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasAttributes",Modifiable.No));

                m_PropertyInfoList.Add(new PropertyModifiableInfo("Connection",Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("ConnectionType",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("ConnectionIndex",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("ConnectedVariable",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("ChildConnections",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("AllConnections",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("RootVariable", Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("IsUndefined",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Device", Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Address",Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("AddressOfElement",Modifiable.No, false));

                m_PropertyInfoList.Add(new PropertyModifiableInfo(EgdPageKey, Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(HasHealthKey, Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("LiveDataType",Modifiable.No, false));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("LiveArrayLength",Modifiable.No, false));

                m_PropertyInfoList.Add(new PropertyModifiableInfo("FormatSpecification",Modifiable.IfUserHasAccess));

                // A blank cell converts to NaN. The iDisplayLow setter treats NaN as "remove the
                // limit", so clearing the text in the grid deletes the display low.
                PropertyModifiableInfo displayLowInfo = new PropertyModifiableInfo(DisplayLowKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                DoubleConverterEx displayLowConverter = new DoubleConverterEx("");
                displayLowConverter.ConvertBlankToNan = true;
                displayLowInfo.CustomTypeConverter = displayLowConverter;
                m_PropertyInfoList.Add(displayLowInfo);
                
                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasDisplayLow",Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));

                // Same pattern as display low: blank text becomes NaN, and the iDisplayHigh setter
                // then removes the stored high limit.
                PropertyModifiableInfo displayHighInfo = new PropertyModifiableInfo(DisplayHighKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                DoubleConverterEx displayHighConverter = new DoubleConverterEx("");
                displayHighConverter.ConvertBlankToNan = true;
                displayHighInfo.CustomTypeConverter = displayHighConverter;
                m_PropertyInfoList.Add(displayHighInfo);

                m_PropertyInfoList.Add(new PropertyModifiableInfo("HasDisplayHigh",Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));

                // Blank text converts to a negative number. The iPrecision getter reports -1 when
                // no precision is stored, and the setter removes the key only for exactly -1.
                PropertyModifiableInfo precisionInfo = new PropertyModifiableInfo(PrecisionKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                Int32ConverterEx precisionConverter = new Int32ConverterEx("");
                precisionConverter.ConvertBlankToNegative = true;
                precisionInfo.CustomTypeConverter = precisionConverter;
                m_PropertyInfoList.Add(precisionInfo);

                m_PropertyInfoList.Add(new PropertyModifiableInfo(UnitsKey,Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(DisplayScreenKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("IsAlarm", Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(AlarmOnZeroKey, Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(AlarmKey,Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(AlarmClassKey,Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("IsEvent",Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EventKey,Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("IsHold",Modifiable.IfUserHasAccess));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(HoldKey,Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo("Soe",Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(SoeDescriptionKey,Modifiable.No));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(PlantAreaKey,Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(AlarmDefinitionKey,Modifiable.IfUserHasAccess));

                // Both severity entries get their own blank-tolerant unsigned converter. The
                // IVariable setters still reject values above 1000.
                PropertyModifiableInfo normalSevInfo = new PropertyModifiableInfo(NormalSeverityKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                normalSevInfo.CustomTypeConverter = new UInt32BlankConverterEx("");
                m_PropertyInfoList.Add(normalSevInfo);

                PropertyModifiableInfo actSevInfo = new PropertyModifiableInfo(ActiveSeverityKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                actSevInfo.CustomTypeConverter = new UInt32BlankConverterEx("");
                m_PropertyInfoList.Add(actSevInfo);

                // The false argument is used for non-BOOL variables. For BOOL variables the method
                // later swaps in a converter constructed with true.
                PropertyModifiableInfo shortTermInfo = new PropertyModifiableInfo(ShortTermDeadbandKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                VariableDeadbandConverter shortTermConverter = new VariableDeadbandConverter(false);
                shortTermInfo.CustomTypeConverter = shortTermConverter;
                m_PropertyInfoList.Add(shortTermInfo);

                PropertyModifiableInfo shortTermDdefInfo = new PropertyModifiableInfo(ShortTermDeadbandDefinitionKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                // Parallel arrays: 'choices' holds the translated text shown to the user and
                // 'values' holds the enum member names that are stored, matched by position.
                string[] choices = {
                    GlobalResources.EngineeringUnits,
                    GlobalResources.PercentOfRange};
                
                string[] values ={
                    DeadbandDefinition.EngineeringUnits.ToString(),
                    DeadbandDefinition.PercentOfRange.ToString()};
                
                // A single converter instance is created here and attached to both the short-term
                // and the long-term definition entries.
                StringSelectTranslatedEnumConverter deadbandDefConverter = new StringSelectTranslatedEnumConverter(choices, values, typeof(DeadbandDefinition));
                shortTermDdefInfo.CustomTypeConverter = deadbandDefConverter;
                m_PropertyInfoList.Add(shortTermDdefInfo);

                PropertyModifiableInfo longTermInfo = new PropertyModifiableInfo(LongTermDeadbandKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                VariableDeadbandConverter longTermConverter = new VariableDeadbandConverter(false);
                // The long-term deadband converter differs from the short-term one only in this
                // flag.
                longTermConverter.LongTermDeadBand = true;
                longTermInfo.CustomTypeConverter = longTermConverter;
                m_PropertyInfoList.Add(longTermInfo);

                PropertyModifiableInfo longTermDdefInfo = new PropertyModifiableInfo(LongTermDeadbandDefinitionKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save);
                longTermDdefInfo.CustomTypeConverter = deadbandDefConverter;
                m_PropertyInfoList.Add(longTermDdefInfo);

                m_PropertyInfoList.Add(new PropertyModifiableInfo(IsVirtualHmiPointKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(HmiResourceKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Save));

                // The nine alarm-enable flags carry ChangeEffectLevel.Load, while most other
                // editable entries in this table use Save.
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableBQKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableHHHKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableHHKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableHKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableLLLKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableLLKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableLKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableRateFailureKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
                m_PropertyInfoList.Add(new PropertyModifiableInfo(EnableDeviationKey, Modifiable.IfUserHasAccess, ChangeEffectLevel.Load));
            }

            // Properties not in the table are handled by the base class, with special cases for
            // Name, ArrayLength, Value and DataType, and are returned directly. They skip the
            // access promotion and converter tailoring that follow.
            PropertyModifiableInfo info = m_PropertyInfoList[propName];
            if (info == null)
            {
                info = base.GetPropertyModifiableInfo(propName, authorizeModify);
                if (propName == "Name")
                {
                    // Wrapping Name lets a rename snapshot the connected variables beforehand and
                    // rewrite their connection strings afterwards, through
                    // RenamePropertyModifiableInfo's hooks.
                    info = new RenamePropertyModifiableInfo(info, this);
                }
                else if (propName == "ArrayLength")
                {

                    // ArrayLength is read-only for analog alarms and alarm sub-variables.
                    // Evaluating IsAnalogAlarm can itself reset alarm settings when the device
                    // does not support analog alarms.
                    if (IsAnalogAlarm || this is IAlarmSubVariable)
                    {
                        info = info.Clone();
                        info.Modifiable = Modifiable.No;
                    }
                    else
                    {
                        info = info.Clone();
                        // These hooks save the initial value before a length change and record it
                        // for undo afterwards.
                        info.OnBeforeModify = OnPreModifyArrayLength;
                        info.OnAfterModify = OnPostModifyArrayLength;
                    }
                }
                else if (propName == "Value")
                {
                    // override StringConverter to provide enumeration lists from FormatSpecSet
                    if (!(info.CustomTypeConverter is StringSelectConverterWithGetChoiceHandler) &&
                        !this.iIsArray &&
                        !this.iFormatSpecification.Equals(String.Empty))
                    {
                        ISystem mysys = this.iSystem;

                        if (mysys != null)
                        {
                            IFormatSpecification myFormatSpec = mysys.FormatSpecificationSets.GetFormatSpecification(this.iFormatSpecification);

                            if (myFormatSpec != null && myFormatSpec.HasEnumerations)
                            {
                                // The format specification is captured now, and its enumeration
                                // names are read by OnGetFormatSpecEnumNames each time the choices
                                // are requested.
                                GetStringChoicesFromListHandler<IFormatSpecification> getStringChoices = new GetStringChoicesFromListHandler<IFormatSpecification>(OnGetFormatSpecEnumNames);
                                StringSelectConverterWithGetChoiceFromListHandler<IFormatSpecification> converter = new StringSelectConverterWithGetChoiceFromListHandler<IFormatSpecification>(
                                    getStringChoices,
                                    false,
                                    true,
                                    myFormatSpec);
                                info = info.Clone();
                                info.CustomTypeConverter =converter;                                
                            }
                        }
                    }
                }
                else if (propName == "DataType" && IsAnalogAlarm)
                {
                    // DataType is locked for analog alarms, because the alarm definition depends
                    // on a numeric type.
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                }

                return info;
            }

            // Promotes IfUserHasAccess to Yes, on a clone, when CanAccess allows it for the
            // requested authorization. Otherwise the value stays IfUserHasAccess. Entries set to
            // No are never promoted.
            if (info.Modifiable == Modifiable.IfUserHasAccess && CanAccess(info.Access, authorizeModify))
            {
                info = info.Clone();
                info.Modifiable = Modifiable.Yes;
            }

            // The EGD page becomes a dropdown only when the variable belongs to a device. Without
            // a device the entry keeps its plain form.
            if (propName == EgdPageKey && iDevice != null)
            {
                info = info.Clone();
                info.CustomTypeConverter = new StringSelectConverterWithGetChoiceHandler(new GetStringChoicesHandler(OnGetEgdPageNames), true);
            }
            else if (propName == "FormatSpecification" || 
                     propName == AlarmClassKey || 
                     propName == HmiResourceKey ||
                     propName == PlantAreaKey)
            {
               // Selects a choice provider for each of the four lookup properties. Each provider
               // returns a list whose first entry is blank, so the user can clear the value.
               GetStringChoicesHandler getStringChoices=null;
               if (propName == "FormatSpecification")
               {
                  getStringChoices = new GetStringChoicesHandler(GetFormatSpecChoices);
               }
                else if (propName == AlarmClassKey)
                {
                getStringChoices = new GetStringChoicesHandler(GetAlarmClassChoices);
                }
                else if (propName == HmiResourceKey)
                {
                    getStringChoices = new GetStringChoicesHandler(GetHmiResourcesChoices);
               }
                else if (propName == PlantAreaKey)
                {
                    getStringChoices = new GetStringChoicesHandler(GetPlantAreaChoices);
                }
                   
               if (getStringChoices != null)
               {
                   StringSelectConverterWithGetChoiceHandler converter = new StringSelectConverterWithGetChoiceHandler(getStringChoices, true);
                   info = info.Clone();
                   info.CustomTypeConverter = converter;
               }                                  
            }
            else if (propName == ShortTermDeadbandKey && iDataType == DataType.BOOL)
            {
                info = info.Clone();
                info.CustomTypeConverter = new VariableDeadbandConverter(true);
            }
            else if (propName == LongTermDeadbandKey && iDataType == DataType.BOOL)
            {
                info = info.Clone();
                VariableDeadbandConverter converter = new VariableDeadbandConverter(true);
                converter.LongTermDeadBand = true;
                info.CustomTypeConverter = converter;
            }
            else if (propName == ShortTermDeadbandDefinitionKey || propName == LongTermDeadbandDefinitionKey)
            {
                // For BOOL variables the deadband definition is fixed at its current value and
                // cannot be edited.
                if (iDataType == DataType.BOOL)
                {
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                }
            }
            else if (propName == AlarmDefinitionKey)
            {
                // The alarm definition is a dropdown in three cases: a pin variable with no
                // device, a device that supports analog alarms, or a BOOL variable. Otherwise it
                // is hidden and read-only. Example: a REAL variable on a device without
                // analog-alarm support cannot see or set an alarm definition.
                DataType iType = iDataType;
                if ((iDevice == null && this is IPinVariable) 
                    || (iDevice != null && iDevice is IDeviceInternal && ((IDeviceInternal)iDevice).SupportsAnalogAlarms)
                    || (iType == DataType.BOOL))
                {
                    info = info.Clone();
                    info.CustomTypeConverter = new StringSelectConverterWithGetChoiceHandler(new GetStringChoicesHandler(GetAlarmDefinitionChoices), false);
                }
                else
                {
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                    info.Visible = false;
                }
            }
            else if (propName == EnableDeviationKey  || propName == EnableRateFailureKey || 
                propName == EnableHHHKey  || propName == EnableHHKey || propName == EnableHKey || 
                propName == EnableLLLKey || propName == EnableLLKey || propName == EnableLKey || propName == EnableBQKey )
            {
                // All of these options are mutually exclusive.
                if (IsAnalogAlarm == false)
                {
                    // Outside analog alarms the nine enable flags are both hidden and locked.
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                    info.Visible = false;
                }
            }
            else if (propName == "IsEvent" || propName == "IsHold")
            {
                // Event and hold flags can be edited only for BOOL variables; Validate reports
                // them on other types.
                if (iDataType != DataType.BOOL)
                {
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                }
            }
            else if (propName == AlarmOnZeroKey)
            {
                // AlarmOnZero can be edited only for a BOOL variable that is alarmed. Example: an
                // alarmed BOOL is editable, while an unalarmed BOOL or any INT is locked.
                if (iDataType != DataType.BOOL || 
                    (iDataType == DataType.BOOL && iIsAlarm == false) )
                {
                    info = info.Clone();
                    info.Modifiable = Modifiable.No;
                }
            }


            return info;
        }

        private string[] OnGetFormatSpecEnumNames(IFormatSpecification fspec)
        {
            // A null format specification yields an empty list instead of an exception.
            if (fspec != null)
            {
                return fspec.Enumerations.GetNames();
            }
            return new string[0];
        }

		/// <summary>
		/// Returns array of EGD page names.
		/// </summary>
		/// <returns></returns>
        private string[] OnGetEgdPageNames()
        {
            // Without a device, or with a device that has no EGD configuration, the list is empty.
            if (iDevice == null)
            {
                return new string[0];
            }

            IEgdConfig config = iDevice.EgdConfig;
            if (config != null)
            {
                // The array is one longer than the produced page names, so index 0 can hold the
                // blank "no page" entry and the names are copied from index 1.
                string[] pages = new string[config.ProducedPageNames.Length + 1];
                pages[0] = "";
                config.ProducedPageNames.CopyTo(pages, 1);

                if (this.iEgdPage != "")
                {
                    //Make sure we have this entry in the Combo - this is important
                    // for incorrect EGD pages or data directy changed to a CCA
                    bool found = false;
                    foreach (string s in pages)
                    {
                        // Case-insensitive match. The blank first entry never matches, because
                        // this branch runs only when the page is non-empty.
                        if (String.Compare(s, this.iEgdPage, true) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // Appends the current page at the end. Example: pages ["", "P1", "P2"]
                        // with current page "P9" become ["", "P1", "P2", "P9"].
                        string[] newpages = new string[pages.Length + 1];
                        int j = 0;
                        for (; j < pages.Length; j++)
                            newpages[j] = pages[j];
                        newpages[j] = this.iEgdPage;
                        pages = newpages;
                    }
                }
                return pages;
            }
            return new string[0];      
        }

		/// <summary>
		/// Returns array of Format specification names.
		/// </summary>
		/// <returns></returns>
        private string[] GetFormatSpecChoices()
        {
            // Blank first, then the system's flat format specification names. A variable without a
            // system gets only the blank entry.
            ISystem mysys = this.iSystem;

            if (mysys != null)
            {
                string[] choices = new string[mysys.FormatSpecificationSets.FlatFormatSpecificationNames.Length + 1];
                choices[0] = "";
                mysys.FormatSpecificationSets.FlatFormatSpecificationNames.CopyTo(choices, 1);

                return choices;
            }

            return (new string[] { ""});
        }

		/// <summary>
		/// Returns array of alarm class names.
		/// </summary>
		/// <returns></returns>
        private string[] GetAlarmClassChoices()
        {
            ISystem mysys = this.iSystem;

            if (mysys != null)
            {
                // Same layout as the format-specification list: blank entry first, then the
                // system's alarm class names, or just the blank entry when there is no system.
                string[] choices = new string[mysys.AlarmClasses.AlarmClassNames.Length + 1];
                choices[0] = "";
                mysys.AlarmClasses.AlarmClassNames.CopyTo(choices, 1);
                return choices;
            }

            return (new string[] { "" });
        }

        private string[] GetPlantAreaChoices()
        {
            ISystem system = this.iSystem;
            if (system != null)
            {
                string[] names;
                // Blank entry followed by the system's plant areas, in the order AreaArray returns
                // them.
                string[] array = system.PlantAreas.AreaArray();
                names = new string[array.Length + 1];
                names[0] = "";
                array.CopyTo(names, 1);
                return names;
            }

            return (new string[] { "" });
        }

		private string[] GetHmiResourcesChoices()
		{
			ISystem mysys = this.iSystem;

			if (mysys != null)
			{
				// Blank entry followed by the system's HMI resource names.
				string[] choices = new string[mysys.HmiResources.HmiResourceNames.Length + 1];
				choices[0] = "";
				mysys.HmiResources.HmiResourceNames.CopyTo(choices, 1);
				return choices;
			}

			return (new string[] { ""});
		}

        private string[] GetAlarmDefinitionChoices()
        {
            string[] choices;
            // This list is also the validation set for IsValidAlarmDef. A BOOL variable accepts
            // only these two fixed strings; other types accept "Not Alarmed" plus the system's
            // alarm definition names.
            if (iDataType == DataType.BOOL)
            {
                choices = new string[] { "Not Alarmed", "Alarmed"};
                return choices;
            }

            ISystem mysys = this.iSystem;

            if (mysys != null && mysys.AlarmDefinitions.AlarmDefinitionNames != null)
            {
                // Example: three system definitions produce a four-entry list, with "Not Alarmed"
                // at index 0 and the definitions at indexes 1 to 3.
                int len = mysys.AlarmDefinitions.AlarmDefinitionNames.GetLength(0);
                choices = new string[len + 1];
                choices[0] = "Not Alarmed";
                mysys.AlarmDefinitions.AlarmDefinitionNames.CopyTo(choices, 1);
                return choices;

            }
            else
            {
                return (new string[] { "Not Alarmed" });
            }


        }
        #endregion

        #region ICloneableSymbol Members


        /// <summary>
		/// Returns class instance CLONE of properties from this instance.
		/// </summary>
		/// <returns></returns>
        public override object Clone()
        {
            // Uses the copy constructor, which copies the base symbol and then calls CopyFrom.
            return new Variable(this);
        }



        #endregion

        #region ISearchable Members

        /// <summary>
		/// Performs search within the class instance.
		/// </summary>
		/// <param name="searchText"></param>
		/// <param name="howTo"></param>
		/// <param name="options"></param>
		/// <param name="results"></param>
		/// <returns></returns>
        public override bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
        {
            // Fields are checked in a fixed order: base fields, format specification, plant area,
            // EGD page, HMI resource, then address. The first match adds this variable to results
            // once and stops.
            if (base.Search(searchText, howTo, options, results))
                return true;

            // With ModifiableOnly set, a field counts as searchable only if its property is not
            // read-only. Without that option every field counts. The format specification is
            // searched even when empty; the later fields are skipped when empty.
            bool formatSpecModifiable = ((options & SearchOptions.ModifiableOnly) == 0 ||
                               GetPropertyModifiableInfo("FormatSpecification", false).Modifiable != Modifiable.No);

            if (SearchResults.SearchString(searchText, this.iFormatSpecification, howTo, options, formatSpecModifiable))
            {
                results.Add(this);
                return true;
            }

            if (!String.IsNullOrEmpty(this.iPlantArea))
            {
                bool plantAreaModifiable = ((options & SearchOptions.ModifiableOnly) == 0 ||
                                    GetPropertyModifiableInfo(PlantAreaKey, false).Modifiable != Modifiable.No);

                if (SearchResults.SearchString(searchText, this.iPlantArea, howTo, options, plantAreaModifiable))
                {
                    results.Add(this);
                    return true;
                }
            }

			if (!String.IsNullOrEmpty(this.iEgdPage))
			{
					bool egdPageModifiable = ((options & SearchOptions.ModifiableOnly) == 0 ||
									GetPropertyModifiableInfo(EgdPageKey, false).Modifiable != Modifiable.No);

					if (SearchResults.SearchString(searchText, this.iEgdPage, howTo, options, egdPageModifiable))
					{
							results.Add(this);
							return true;
					}
			}

            if (!String.IsNullOrEmpty(this.iHmiResource))
            {
                bool hmiResourceModifiable = ((options & SearchOptions.ModifiableOnly) == 0 ||
                                    GetPropertyModifiableInfo(HmiResourceKey, false).Modifiable != Modifiable.No);

                if (SearchResults.SearchString(searchText, this.iHmiResource, howTo, options, hmiResourceModifiable))
                {
                    results.Add(this);
                    return true;
                }
            }

            // The address is searched only for whole-word searches, and then with contains
            // matching. So a whole-word term can match inside a longer address.
            if (howTo == HowToSearch.WholeWord && SearchResults.SearchString(searchText, this.Address, HowToSearch.Contains, options))
            {
                results.Add(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs "find and replace" within the class instance.
        /// </summary>
        /// <param name="toBeReplaced"></param>
        /// <param name="toReplaceWith"></param>
        /// <param name="howTo"></param>
        /// <param name="options"></param>
        /// <param name="results"></param>
        /// <param name="undoRecord"></param>
        /// <param name="changeEffect"></param>
        /// <returns></returns>
        public override bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            // The base replacement runs first, and its undo record and change level are the
            // starting values that each later field merges into.
            bool ret = base.Replace(toBeReplaced, toReplaceWith, howTo, options, results, out undoRecord, out changeEffect);

            bool replaced = false;

            string newValue;
            if (SearchResults.ReplaceString(iFormatSpecification, out newValue, toBeReplaced, toReplaceWith, howTo, options))
            {
                UndoRecord_PropertyChange propertyChange;
                // Merging rules: an existing property-change record is reused and extended.
                // Otherwise a new one is made, becoming the undo record when there was none, or
                // wrapped together with the previous record in a composite named after this
                // variable. A later field that sees a composite wraps again, which nests the
                // records.
                if (undoRecord is UndoRecord_PropertyChange)
                {
                    propertyChange = (UndoRecord_PropertyChange)undoRecord;
                }
                else
                {
                    propertyChange = new UndoRecord_PropertyChange(this, "");
                    if (undoRecord != null)
                    {
                        IUndoRecordMultiple undoMultiple = new UndoRecord_Multiple(iName);
                        undoMultiple.UndoRecords.Add(undoRecord);
                        undoMultiple.UndoRecords.Add(propertyChange);
                        undoRecord = undoMultiple;
                    }
                    else
                    {
                        undoRecord = propertyChange;
                    }
                }
                // The old value is captured before the setter runs, so undo can restore the field.
                propertyChange.AddChangedValue(
                    "FormatSpecification",
                    this.iFormatSpecification,
                    newValue,
                    GetPropertyModifiableInfo("FormatSpecification", false).ChangeLevel);

                // changeEffect keeps the largest level seen so far, compared as integers. The
                // assignment that follows goes through the IVariable setter, so CheckModify and
                // UpdateDiffs run for this change.
                changeEffect = (ChangeEffectLevel)Math.Max(
                    (int)changeEffect,
                    (int)GetPropertyModifiableInfo("FormatSpecification", false).ChangeLevel);
                ((IVariable)this).FormatSpecification = newValue;
                replaced = true;
            }
            // Plant area: same merge-record, raise-level and assign sequence as the format
            // specification above.
            if (SearchResults.ReplaceString(iPlantArea, out newValue, toBeReplaced, toReplaceWith, howTo, options))
            {
                UndoRecord_PropertyChange propertyChange;
                if (undoRecord is UndoRecord_PropertyChange)
                {
                    propertyChange = (UndoRecord_PropertyChange)undoRecord;
                }
                else
                {
                    propertyChange = new UndoRecord_PropertyChange(this, "");
                    if (undoRecord != null)
                    {
                        IUndoRecordMultiple undoMultiple = new UndoRecord_Multiple(iName);
                        undoMultiple.UndoRecords.Add(undoRecord);
                        undoMultiple.UndoRecords.Add(propertyChange);
                        undoRecord = undoMultiple;
                    }
                    else
                    {
                        undoRecord = propertyChange;
                    }
                }
                propertyChange.AddChangedValue(
                    PlantAreaKey,
                    this.iPlantArea,
                    newValue,
                    GetPropertyModifiableInfo(PlantAreaKey, false).ChangeLevel);

                changeEffect = (ChangeEffectLevel)Math.Max(
                    (int)changeEffect,
                    (int)GetPropertyModifiableInfo(PlantAreaKey, false).ChangeLevel);
                ((IVariable)this).PlantArea = newValue;
                replaced = true;
            }


			// EGD page: same sequence. An empty page is not searched by Search, but is still
			// passed to ReplaceString here.
			if(SearchResults.ReplaceString(iEgdPage, out newValue, toBeReplaced, toReplaceWith, howTo, options))
			{
				UndoRecord_PropertyChange propertyChange;
				if(undoRecord is UndoRecord_PropertyChange)
				{
					propertyChange = (UndoRecord_PropertyChange)undoRecord;
				}
				else
				{
					propertyChange = new UndoRecord_PropertyChange(this, "");
					if(undoRecord != null)
					{
						IUndoRecordMultiple undoMultiple = new UndoRecord_Multiple(iName);
						undoMultiple.UndoRecords.Add(undoRecord);
						undoMultiple.UndoRecords.Add(propertyChange);
						undoRecord = undoMultiple;
					}
					else
					{
						undoRecord = propertyChange;
					}
				}
				propertyChange.AddChangedValue(
						EgdPageKey,
						this.iEgdPage,
						newValue,
						GetPropertyModifiableInfo(EgdPageKey, false).ChangeLevel);

				changeEffect = (ChangeEffectLevel)Math.Max(
								(int)changeEffect,
								(int)GetPropertyModifiableInfo(EgdPageKey, false).ChangeLevel);
				((IVariable)this).EgdPage = newValue;
				replaced = true;
			}

            // HMI resource: same sequence as the fields above.
            if (SearchResults.ReplaceString(iHmiResource, out newValue, toBeReplaced, toReplaceWith, howTo, options))
            {
                UndoRecord_PropertyChange propertyChange;
                if (undoRecord is UndoRecord_PropertyChange)
                {
                    propertyChange = (UndoRecord_PropertyChange)undoRecord;
                }
                else
                {
                    propertyChange = new UndoRecord_PropertyChange(this, "");
                    if (undoRecord != null)
                    {
                        IUndoRecordMultiple undoMultiple = new UndoRecord_Multiple(iName);
                        undoMultiple.UndoRecords.Add(undoRecord);
                        undoMultiple.UndoRecords.Add(propertyChange);
                        undoRecord = undoMultiple;
                    }
                    else
                    {
                        undoRecord = propertyChange;
                    }
                }
                propertyChange.AddChangedValue(
                    HmiResourceKey,
                    this.iHmiResource,
                    newValue,
                    GetPropertyModifiableInfo(HmiResourceKey, false).ChangeLevel);

                changeEffect = (ChangeEffectLevel)Math.Max(
                    (int)changeEffect,
                    (int)GetPropertyModifiableInfo(HmiResourceKey, false).ChangeLevel);
                ((IVariable)this).HmiResource = newValue;
                replaced = true;
            }

            // The result is true if the base or any of the four fields changed.
            if (ret)
                return true;

            return replaced;
        }
        #endregion

        /// <summary>
        /// Gets if this variable is undefined.
        /// </summary>
        public virtual bool IsUndefined
        {
            get
            {
                // A defined variable is never undefined. The property is virtual, and connection
                // validation treats a target whose IsUndefined is true as an unresolved reference.
                return false;
            }
        }

        #region Construction

        /// <summary>
		/// Constructor, default.
		/// </summary>
        public Variable()
            : base()
        {
            
        }

		/// <summary>
		/// Constructor which initializes list.
		/// </summary>
		/// <param name="List">List for variable.</param>
        public Variable(SymbolList List)
            : base(List)
        {
        }

		/// <summary>
		/// Constructor with name specified.
		/// </summary>
		/// <param name="name">Name of variable.</param>
        public Variable(string name)
            : base(name)
        {
        }

		/// <summary>
		/// Constructor with name,datatype specified.
		/// </summary>
		/// <param name="name">Name of variable.</param>
		/// <param name="type">Dat type vairable.</param>
        public Variable(string name, DataType type)
            : base(name, type)
        {
        }

		/// <summary>
		/// Constructor with name,datatype, value specified.
		/// </summary>
		/// <param name="name">Name of variable.</param>
		/// <param name="type">Dat type vairable.</param>
		/// <param name="val">Initial value.</param>
        public Variable(string name, DataType type, string val)
            : base(name, type, val)
        {
        }

		/// <summary>
		/// Constructor with name,datatype,value, description specified.
		/// </summary>
		/// <param name="name">Name of variable.</param>
		/// <param name="type">Dat type vairable.</param>
		/// <param name="val">Initial value.</param>
		/// <param name="desc">Description.</param>
        protected Variable(string name, DataType type, string val, string desc)
            : base(name, type, val, desc)
        {
        }

		/// <summary>
		/// Constructor with Variable as the argument.
		/// </summary>
		/// <param name="src">Source variable.</param>
        public Variable(IVariable src)
            : base(src)
        {
            // src must actually be a Variable; any other IVariable fails the cast with
            // InvalidCastException.
            CopyFrom((Variable)src);
        }

		/// <summary>
		/// Constructor with Variable, new name arguments.
		/// </summary>
		/// <param name="src">Source variable.</param>
		/// <param name="newName">New name for variable.</param>
        protected Variable(Variable src, string newName)
            : base(src, newName)
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Copies entire content of one variable to another.
        /// </summary>
        /// <param name="sym"></param>
        private void CopyFrom(Variable sym)
        {
            // CopyFrom copies mostly through the property-store-backed properties, so default
            // values stay absent in the copy as well.
            this.DeviceName = sym.DeviceName;
            this.iControlConstant = sym.iControlConstant;
            this.iFormatSpecification = sym.iFormatSpecification;
            // Display limits are copied only when set. Copying a missing limit would pass NaN,
            // which the setter treats as a request to clear.
            if (sym.HasDisplayLow)
                this.iDisplayLow = sym.iDisplayLow;
            if (sym.HasDisplayHigh)
                this.iDisplayHigh = sym.iDisplayHigh;
            this.iPrecision = sym.iPrecision;
            this.iUnits = sym.iUnits;
            this.iDisplayScreen = sym.iDisplayScreen;
            this.iAlarm = sym.iAlarm;
            this.iAlarmOnZero = sym.iAlarmOnZero;
            this.iEvent = sym.iEvent;
            this.iHold = sym.iHold;
            this.iSoe = sym.iSoe;
            this.iSoeDescription = sym.iSoeDescription;
            this.iShortTermDeadband = sym.iShortTermDeadband;
            this.iLongTermDeadband =sym.iLongTermDeadband;
            this.iShortTermDeadbandDefinition = sym.iShortTermDeadbandDefinition;
            this.iLongTermDeadbandDefinition = sym.iLongTermDeadbandDefinition;

            // Copying goes through the iConnection setter, so the string is parsed again relative
            // to this copy. If the copy has no OwnerList yet, it is stored as a plain string and
            // resolved later by FixConnections.
            this.iConnection = sym.iConnection;

            this.iEgdPage = sym.iEgdPage;
            this.HasHealth = sym.HasHealth;

            this.iAlarmClass  = sym.iAlarmClass ;

            // Each attribute is cloned, so the copy's attribute list does not share SymAttribute
            // objects with the source.
            if (sym.iHasAttributes)
            {
                foreach (SymAttribute sourceAttribute in sym.Attributes)
                {
                    ((AttributeList)this.Attributes).Add((SymAttribute)sourceAttribute.Clone());
                }
            }

            this.iIsVirtualHmiPoint = sym.iIsVirtualHmiPoint;
            this.iHmiResource = sym.iHmiResource;
            this.iPlantArea = sym.iPlantArea;
            this.iNormalSeverity = sym.iNormalSeverity;
            this.iActiveSeverity = sym.iActiveSeverity;
            this.iAlarmDefinition = sym.iAlarmDefinition;
            // The enable flags are copied only when the source is an analog alarm. Evaluating
            // sym.IsAnalogAlarm can reset the source's alarm settings when its device lacks
            // analog-alarm support.
            if (sym.IsAnalogAlarm)
            {
                this.iEnableBQ = sym.iEnableBQ;
                this.iEnableDeviation = sym.iEnableDeviation;
                this.iEnableH = sym.iEnableH;
                this.iEnableHH = sym.iEnableHH;
                this.iEnableHHH = sym.iEnableHHH;
                this.iEnableL = sym.iEnableL;
                this.iEnableLL = sym.iEnableLL;
                this.iEnableLLL = sym.iEnableLLL;
                this.iEnableRateFailure = sym.iEnableRateFailure;
            }    
        }
        #endregion

        #region IVariable Members

				string IVariable.AddressOfElement(int Index)
				{
						return this.AddressOfElement(Index);
				}

				/// <summary>
				/// The explicit IVariable setters below follow one pattern: skip an equal value,
				/// call CheckModify with the property's table key, assign the field, then pass the
				/// returned info and the device to UpdateDiffs.
				/// </summary>
				double IVariable.ShortTermDeadband
				{
						get
						{
								return iShortTermDeadband;
						}
						set
						{
								if (value != iShortTermDeadband)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(ShortTermDeadbandKey, this);
										iShortTermDeadband = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				bool IVariable.HasDisplayHigh
				{
						get
						{
								return HasDisplayHigh;
						}
						set
						{
								if (value != HasDisplayHigh)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("HasDisplayHigh", this);
										HasDisplayHigh = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				int IVariable.ConnectionIndex
				{
						get
						{
								return this.ConnectionIndex;
						}
				}

				int IVariable.LiveArrayLength
				{
						get
						{
								return this.LiveArrayLength;
						}
				}


				/// <summary>
				/// Setting through here changes iIsAlarm, which adds or removes the stored alarm
				/// number. Clearing it also clears the alarm class.
				/// </summary>
				bool IVariable.IsAlarm
				{
						get
						{
								return iIsAlarm;
						}
						set
						{
								if (value != iIsAlarm)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("IsAlarm", this);
										iIsAlarm = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				bool IVariable.AlarmOnZero
				{
						get
						{
								return iAlarmOnZero;
						}
						set
						{
								if (value != iAlarmOnZero)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(AlarmOnZeroKey, this);
										iAlarmOnZero = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				int IVariable.Precision
				{
						get
						{
								return iPrecision;
						}
						set
						{
								if (value != iPrecision)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(PrecisionKey, this);
										iPrecision = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				string IVariable.Address
				{
						get
						{
								return Address;
						}
				}

				IVariable IVariable.RootVariable
				{
						get
						{
								return RootVariable;
						}
				}

				string IVariable.Units
				{
						get
						{
								return iUnits;
						}
						set
						{
								if (value != iUnits)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(UnitsKey, this);
										iUnits = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

                /// <summary>
                /// This setter assigns iConnection, which re-parses the string in SetConnection.
                /// Malformed or disallowed strings throw after CheckModify has already run.
                /// </summary>
                string IVariable.Connection
				{
						get
						{
								return iConnection;
						}
						set
						{
								if (value != iConnection)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("Connection", this);
										iConnection = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				string IVariable.FormatSpecification
				{
						get
						{
								return iFormatSpecification;
						}
						set
						{
								if (value != iFormatSpecification)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("FormatSpecification", this);
										iFormatSpecification = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				double IVariable.DisplayLow
				{
						get
						{
								return iDisplayLow;
						}
						set
						{
								if (value != iDisplayLow)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(DisplayLowKey, this);
										iDisplayLow = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				/// <summary>
				/// Read-only here. The value comes from the first child connection that has an SOE
				/// number.
				/// </summary>
				int IVariable.Soe
				{
						get
						{
								return iSoe;
						}
				}

				bool IVariable.IsSoe
				{
						get
						{
								return iIsSoe;
						}
				}

				IVariable[] IVariable.ChildConnections
				{
						get
						{
								return ChildConnections;
						}
				}

				string IVariable.DeviceName
				{
						get
						{
								return DeviceName;
						}
						set
						{
								if (value != DeviceName)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(DeviceNameKey, this);
										DeviceName = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				IVariable[] IVariable.AllConnections
				{
						get
						{
								return AllConnections;
						}
				}

				double IVariable.LongTermDeadband
				{
						get
						{
								return iLongTermDeadband;
						}
						set
						{
								if (value != iLongTermDeadband)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(LongTermDeadbandKey, this);
										iLongTermDeadband = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}


				DeadbandDefinition IVariable.LongTermDeadbandDefinition
				{
						get
						{
								return iLongTermDeadbandDefinition;
						}
						set
						{
								if (value != iLongTermDeadbandDefinition)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(LongTermDeadbandDefinitionKey, this);
										iLongTermDeadbandDefinition = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}


				DeadbandDefinition IVariable.ShortTermDeadbandDefinition
				{
						get
						{
								return iShortTermDeadbandDefinition;
						}
						set
						{
								if (value != iShortTermDeadbandDefinition)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(ShortTermDeadbandDefinitionKey, this);
										iShortTermDeadbandDefinition = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				bool IVariable.IsHold
				{
						get
						{
								return iIsHold;
						}
						set
						{
								if (value != iIsHold)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("IsHold", this);
										iIsHold = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				IAttributeList IVariable.Attributes
				{
						get
						{
								return this.Attributes;
						}
				}

				string IVariable.SoeDescription
				{
						get
						{
								return iSoeDescription;
						}
				}

				string IVariable.PointModuleName
				{
						get
						{
								return iPointModuleName;
						}
				}

				double IVariable.DisplayHigh
				{
						get
						{
								return iDisplayHigh;
						}
						set
						{
								if (value != iDisplayHigh)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(DisplayHighKey, this);
										iDisplayHigh = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				DataType IVariable.LiveDataType
				{
						get
						{
								return LiveDataType;
						}
				}

				string IVariable.DisplayScreen
				{
						get
						{
								return iDisplayScreen;
						}
						set
						{
								if (value != iDisplayScreen)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(DisplayScreenKey, this);
										iDisplayScreen = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				bool IVariable.IsVirtualHmiPoint
				{
						get
						{
								return iIsVirtualHmiPoint;
						}
						set
						{
								if (value != iIsVirtualHmiPoint)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(IsVirtualHmiPointKey, this);
										iIsVirtualHmiPoint = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				string IVariable.HmiResource
				{
						get
						{
								return iHmiResource;
						}
						set
						{
								if (value != iHmiResource)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(HmiResourceKey, this);
										iHmiResource = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				int IVariable.Event
				{
						get
						{
								return iEvent;
						}
				}

				int IVariable.Alarm
				{
						get
						{
								return iAlarm;
						}
				}

				bool IVariable.EgdStatusVariable
				{
						get
						{
								return iEgdStatusVariable;
						}
				}

        string IVariable.EgdPage
        {
            get
            {
                return iEgdPage;
            }
            set
            {
                if (value != iEgdPage)
                {
                    PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EgdPageKey, this);
                    iEgdPage = value;
                    PropertyModifiableInfo.UpdateDiffs(info, iDevice);
                }
            }
        }
        bool IVariable.HasHealth
        {
            get
            {
                return HasHealth;
            }
            set
            {
                if (value != HasHealth)
                {
                    PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(HasHealthKey, this);
                    HasHealth = value;
                    PropertyModifiableInfo.UpdateDiffs(info, iDevice);
                }
            }
        }
        /// <summary>
        /// Reading it may remove an empty attribute list from the property store, because
        /// iHasAttributes cleans up as it checks.
        /// </summary>
        bool IVariable.HasAttributes
				{
						get
						{
								return this.iHasAttributes;
						}
				}

				bool IVariable.IsUndefined
				{
						get
						{
								return IsUndefined;
						}
				}

				int IVariable.Hold
				{
						get
						{
								return iHold;
						}
				}

				uint IVariable.ActiveSeverity
				{
						get
						{
								return this.iActiveSeverity;
						}
						set
						{
								if (value != iActiveSeverity)
								{
										// Values above 1000 are rejected before CheckModify, so
										// nothing is recorded or changed. Example: 1000 is
										// accepted and 1001 throws.
										if (value > 1000)
												throw new GEException(QuataTro.Automation.ExceptionResources.OpcSeverityValueOutOfRange);

										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(ActiveSeverityKey, this);
										iActiveSeverity = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				uint IVariable.NormalSeverity
				{
						get
						{
								return this.iNormalSeverity;
						}
						set
						{
								if (value != iNormalSeverity)
								{
										// Same 0 to 1000 range as the active severity. A value of
										// 0 removes the stored severity.
										if (value > 1000)
												throw new GEException(QuataTro.Automation.ExceptionResources.OpcSeverityValueOutOfRange);

										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(NormalSeverityKey, this);
										iNormalSeverity = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				string IVariable.PlantArea
				{
						get 
						{
								return iPlantArea;
						}
						set
						{
								if (value != iPlantArea)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(PlantAreaKey, this);
										iPlantArea = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				string IVariable.AlarmClass
				{
						get
						{
								return iAlarmClass;
						}
						set
						{
								if (value != iAlarmClass)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(AlarmClassKey, this);
										iAlarmClass = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				ControlConstant IVariable.ControlConstant
				{
						get
						{
								return iControlConstant;
						}
						set
						{
								if (value != iControlConstant)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(ControlConstantKey, this);
										iControlConstant = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				bool IVariable.IsEvent
				{
						get
						{
								return iIsEvent;
						}
						set
						{
								if (value != iIsEvent)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("IsEvent", this);
										iIsEvent = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}

				/// <summary>
				/// Maps the internal kind to the public ConnectionType. EGD maps to UnconnectedVar.
				/// Local maps to UndefinedGlobal when the stored depth is 0 and to Local for deeper
				/// connections.
				/// </summary>
				ConnectionType IVariable.ConnectionType
				{
						get
						{
								switch (ConnectionType2)
								{
										case ConnectionType2.None:
												return ConnectionType.None;
										case ConnectionType2.Numeric:
												return ConnectionType.Numeric;
										case ConnectionType2.Enumeration:
												return ConnectionType.Enumeration;
										case Automation.ConnectionType2.EGD:
												return Automation.ConnectionType.UnconnectedVar;
										default:
												if (m_ConnectionType == 0)
														return ConnectionType.UndefinedGlobal;
												else
														return ConnectionType.Local;
								}
						}
				}

				ConnectionType2 IVariable.ConnectionType2
				{
						get
						{
								return this.ConnectionType2;
						}
				}

				bool IVariable.HasDisplayLow
				{
						get
						{
								return HasDisplayLow;
						}
						set
						{
								if (value != HasDisplayLow)
								{
										PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("HasDisplayLow", this);
										HasDisplayLow = value;
										PropertyModifiableInfo.UpdateDiffs(info, iDevice);
								}
						}
				}	

				IVariable IVariable.ConnectedVariable
				{
						get
						{
								return ConnectedVariable;
						}
				}

				#endregion

        #region iDisplayLimit

        /// <summary>
        /// Returns either value of iDisplayLow or engineering min into fSpec.
        /// </summary>
        /// <param name="fSpec"></param>
        /// <returns></returns>
        public double GetFormatSpecDisplayLow(IFormatSpecification fSpec)
        {
            // Precedence: the variable's own display low, then the format specification's
            // engineering minimum, then NaN. Example: no own limit and a spec minimum of -10 gives
            // -10.
            if (HasDisplayLow)
            {
                return iDisplayLow;
            }
            else if (fSpec != null && fSpec.HasEngineeringMin)
            {
                return fSpec.EngineeringMin;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Returns either value of iDisplayHigh or engineering max into fSpec.
        /// </summary>
        /// <param name="fSpec"></param>
        /// <returns></returns>
        public double GetFormatSpecDisplayHigh(IFormatSpecification fSpec)
        {
            // Same precedence as the low limit: own display high, then the engineering maximum,
            // else NaN.
            if (HasDisplayHigh)
            {
                return iDisplayHigh;
            }
            else if (fSpec != null && fSpec.HasEngineeringMax)
            {
                return fSpec.EngineeringMax;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Returns either the difference of high and low display from property or
        /// the difference of engineering max and min from margument fSpec.
        /// </summary>
        /// <param name="fSpec"></param>
        /// <returns></returns>
        public double GetFormatSpecDisplayRange(IFormatSpecification fSpec)
        {
            // Both ends resolve through the same precedence. The range is NaN if either end is
            // missing.
            double displayLow = GetFormatSpecDisplayLow(fSpec);
            double displayHigh = GetFormatSpecDisplayHigh(fSpec);

            if (!double.IsNaN(displayLow) && !double.IsNaN(displayHigh))
            {
                // Absolute difference, so swapped limits still give a positive range. Example: low
                // 0 and high 200 give 200, and low 200 and high 0 also give 200.
                return Math.Abs(displayLow - displayHigh);
            }

            return double.NaN;
        }
        #endregion     

        #region Attributes

		/// <summary>
		/// Returns information if this instance has attributes.
		/// </summary>
        public bool  iHasAttributes
        {
            // This getter has a side effect: an attribute list that exists but is empty is
            // removed, and the getter returns false.
            get
            {
                object obj;
                if (this.PropertyStore.TryGetValue("Attributes",out obj))
                {
                    if (((AttributeList)obj).Count > 0)
                        return true;
                    else
                        this.PropertyStore.Remove("Attributes");
                }
                return false;
            }
        }

		/// <summary>
		/// Returns the attribute list of this instance, creating it when missing.
		/// </summary>
        public IAttributeList Attributes
        {
            get
            {
                // Reading Attributes when no list exists creates and stores an empty one. The next
                // iHasAttributes call removes it again if nothing was added.
                if (iHasAttributes)
                {
                    return (IAttributeList)PropertyStore["Attributes"];
                }
                AttributeList attributes = new AttributeList();
                PropertyStore["Attributes"] = attributes;
                return attributes;
            }
        }

		/// <summary>
		/// Returns if the underlying set of variables / format spec has enumerations.
		/// </summary>
        protected bool iHasFSpecEnumerations
        {
            get
            {
                // Caches the resolved specification object under FormatSpecificationValKey. When
                // the cached object's name no longer matches iFormatSpecification (compared
                // case-insensitively), it looks the name up again. Example: cached "FS1" but name
                // now "FS2" means "FS2" is looked up and cached if found.
                if (!String.IsNullOrEmpty(this.iFormatSpecification))
                {
                    object obj;
                    if (this.PropertyStore.TryGetValue(FormatSpecificationValKey, out obj))
                    {
                        if (!((IFormatSpecification)obj).Name.Equals(this.iFormatSpecification, StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.PropertyStore.Remove(FormatSpecificationValKey);
                            ISystem mysys = this.iSystem;
                            if (mysys != null)
                            {
                                obj = mysys.FormatSpecificationSets.GetFormatSpecification(this.iFormatSpecification);
                                if (obj != null)
                                    this.PropertyStore[FormatSpecificationValKey] = obj;
                            }
                        }
                        if (obj != null && ((IFormatSpecification)obj).HasEnumerations)
                            return true;
                    }
                    else
                    {
                        // First use: resolve through the system and cache the result. If the name
                        // is not found nothing is cached, and the next call tries again.
                        ISystem mysys = this.iSystem;
                        if (mysys != null)
                        {
                            IFormatSpecification myFspec = mysys.FormatSpecificationSets.GetFormatSpecification(this.iFormatSpecification);
                            if (myFspec != null)
                            {
                                this.PropertyStore[FormatSpecificationValKey] = myFspec;
                                return myFspec.HasEnumerations;
                            }
                        }
                    }
                }
                else if (this.HasPropertyStoreValues &&
                         this.PropertyStore.ContainsKey(FormatSpecificationValKey))
                {
                    // With no specification name, any stale cached object is dropped.
                    this.PropertyStore.Remove(FormatSpecificationValKey);
                }
                return false;
            }
        }

		/// <summary>
		/// Returns underlying enumeration list.
		/// </summary>
        protected IEnumerationList iFSpecEnumerations
        {
            get
            {
                // Relies on the cache that iHasFSpecEnumerations has just filled.
                if (this.iHasFSpecEnumerations)
                {
                    IFormatSpecification myFSpec = (IFormatSpecification)PropertyStore[FormatSpecificationValKey];
                    return myFSpec.Enumerations;
                }
                return null;
            }
        }
		#endregion

        #region iInitialValue

        /// <summary>
        /// Returns initial value.
        /// </summary>
        public override string iInitialValue
        {
            get
            {
                // The value comes from the connection when there is one. A connected variable
                // supplies its initial value, or one element of it when this variable is indexed
                // into an array target. An enumeration supplies its value, and a numeric
                // connection supplies its literal. Otherwise the variable's own value is used. The
                // target must be a Variable, or the cast fails.
                Variable conn = (Variable)this.ConnectedVariable;
                if (conn != null)
                {
                    if (ConnectionIndex >= 0 && conn.iIsArray)
                    {
                        // An index at or past the number of parsed values yields an empty string
                        // instead of an exception.
                        string[] list = conn.GetArrayValues(conn.iInitialValue);
                        if (ConnectionIndex < list.GetLength(0))
                            return list[ConnectionIndex];
                        else
                            return "";
                    }
                    else
                    {
                        return conn.iInitialValue;
                    }
                }                
                else if (ConnectionType2 == ConnectionType2.Enumeration && m_Connection is Enumeration)
                {
                    // Example: a connection "E:Open" that resolved to an enumeration returns that
                    // enumeration's value.
                    return ((Enumeration)m_Connection).iValue;
                }
                else if (ConnectionType2 == ConnectionType2.Numeric && m_Connection is string)
                {
                    return (string)m_Connection;
                }
                return base.iInitialValue;
            }
        }        
        #endregion

        #region Connections


        /// <summary>
        /// Returns list of children connections (variables).
        /// </summary>
        public VariableConnections Connections
        {
            get
            {
                // Created on first access, so reading Connections on a variable without children
                // allocates an empty list.
                if (m_ConnectionList == null)
                    m_ConnectionList = new VariableConnections();
                return m_ConnectionList;
            }
        }

        /// <summary>
		/// Validates connected variable's datatype is compatible with this instance's datatype.
		/// </summary>
		/// <param name="connectedVar">Connected variable.</param>
		/// <param name="errorContext">Error context.</param>
		/// <returns>Result of validation.</returns>
        protected virtual bool ValidateConnectionDataType(Variable connectedVar, IErrorContext errorContext)
        {
            // Compatibility is decided by DataType.IsCompatible with this variable's type as the
            // receiver. The error names both variables and both types.
            if (!this.iDataType.IsCompatible(connectedVar.iDataType))
            {
                ILocatable locatable = this;
                string errorString = string.Format(
                    SymbolConfigResources.IncompatibleType,
                    iFullName, connectedVar.iFullName, iDataType, connectedVar.iDataType);
                errorContext.ReportError(locatable.Location, ErrorType.Severe, errorString);
                return false;
            }
            return true;
        }

		/// <summary>
		/// Validates arraylength of connected variable is equal to array length of this variable.
		/// </summary>
		/// <param name="bldContext">Error context.</param>
		/// <returns>Result of validation.</returns>
        public virtual bool ValidateArrayLength(IErrorContext bldContext)
        {
            // Requires a connected Variable; the only caller here checks that first. Scalars,
            // whose array length is 0 or less, skip the check. Example: a length of 4 against a
            // target of length 8 reports an error.
            Variable connVar = (Variable)this.ConnectedVariable;
            if (this.iArrayLength > 0 && connVar.iArrayLength != this.iArrayLength)
            {
                bldContext.ReportError(Location, ErrorType.Severe,
                    string.Format(
                    SymbolConfigResources.ArrayLengthDoesNotMatch,
                    connVar.iArrayLength.ToString(),
                    iConnection,
                    iArrayLength.ToString(),
                    iName));
                return false;
            }
            return true;
        }

		/// <summary>
		/// Validates connection.
		/// </summary>
		/// <param name="ret">Result of validation.</param>
		/// <param name="bldContext">Error context.</param>
		/// <returns>Result of validation.</returns>
        protected bool ValidateConnection(bool ret, IErrorContext bldContext)
        {
            // ret arrives with earlier results and is only ever set to false here, so a failure
            // from a previous step is never reset.
            string sConnection = m_Connection as string;
            ILocatable locatable = this;
            if (this.ConnectionType2 == ConnectionType2.Numeric || this.ConnectionType2 == Automation.ConnectionType2.Enumeration)
            {
                try
                {
                    string valueToValidate = "";
                    bool undefinedEgdConnectionToSkip = false;
                    if (sConnection != null)
                    {
                        valueToValidate = sConnection;
                        // Without a device, a string that has '{' followed later by '}' is treated
                        // as an EGD reference that cannot be resolved yet and is not
                        // value-checked. Example: "a{b}c" is skipped, while "a}b{" is checked.
                        if (this.iDevice == null)
                        {
                            int egdStart = valueToValidate.IndexOf('{');
                            undefinedEgdConnectionToSkip = (egdStart > -1 && valueToValidate.IndexOf('}') > egdStart);
                        }
                    }
                    else if (m_Connection is Enumeration)
                    {
                        valueToValidate = ((Enumeration)m_Connection).iName;
                    }
                    if (!undefinedEgdConnectionToSkip)
                    {
                        // A numeric array literal is checked token by token. The first bad token
                        // throws, and a single error is reported for the whole string.
                        if (this.ConnectionType2 == Automation.ConnectionType2.Numeric && iIsArray && sConnection != null)
                        {
                            char[] delim = { ',' };
                            string[] tokens = sConnection.Split(delim);
                            foreach (string myVal in tokens)
                            {
                                ValidateValue(myVal, true);
                            }
                        }
                        else
                        {
                            ValidateValue(valueToValidate, true);
                        }
                    }
                }
                catch (Exception except)
                {
                    // Fatal exceptions pass through; any other validation failure becomes a severe
                    // error at this variable's location.
                    if (except is GEFatalException)
                        throw;

                    bldContext.ReportError(locatable.Location, ErrorType.Severe, except.Message);
                    ret = false;
                }
            }

            // Connection-tree checks run only when the target is a variable, not for literal or
            // enumeration connections.
            Variable connectedVar = (Variable)this.ConnectedVariable;
            
            if (connectedVar !=null )
            {
                if (connectedVar.IsUndefined)
                {
                    bool isError = true;
                    if (this.iDevice == null)
                    {
                        // Undefined connections are allowed on IPointModule variables.
                        if (ConnectionType2 == ConnectionType2.EGD)
                        {
                            isError = false;
                        }
                        else if ( ConnectionType2 == ConnectionType2.Local)
                        {
                            // An unresolved local target whose name contains '{' followed by '}'
                            // is also tolerated when the variable has no device.
                            int egdStart = connectedVar.iName.IndexOf('{');
                            if (egdStart > -1 && connectedVar.iName.IndexOf('}') > egdStart)
                            {
                                isError = false;
                            }
                        }
                    }
                    if (isError)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Severe, 
                            string.Format(SymbolConfigResources.UndefinedVariable, iConnection));
                        ret = false;
                    }
                }
                else
                {
                    // The type check and the array-length check both run. The shape checks that
                    // follow form an else-if chain, so at most one shape error is reported, and
                    // none when the array lengths already differ.
                    if (!ValidateConnectionDataType(connectedVar, bldContext))
                    {
                        ret = false;
                    }

                    if (!ValidateArrayLength(bldContext))
                    {
                        ret = false;
                    }
                    else if (this.iIsArray && !connectedVar.iIsArray && !SupportsArrayTokenForConnectedScalar)
                    {
                        // An array cannot connect to a scalar unless a derived class sets
                        // SupportsArrayTokenForConnectedScalar.
                        bldContext.ReportError(locatable.Location, ErrorType.Severe, 
                            string.Format(SymbolConfigResources.ConnectionNotArray, iConnection));
                        ret = false;
                    }
                    else if (!this.iIsArray && connectedVar.iIsArray && this.ConnectionIndex == -1)
                    {
                        // A scalar that connects to an array must name an element with "[n]".
                        bldContext.ReportError(locatable.Location, ErrorType.Severe, 
                            string.Format(SymbolConfigResources.ConnectionIsArray, iConnection));
                        ret = false;
                    }
                    else if (this.ConnectionIndex != -1)
                    {
                        // A connection with an element index fails validation only when this
                        // variable's array length is below 0 or above 1; the error is then reported.
                        if (this.iArrayLength < 0 || this.iArrayLength > 1)
                        {
                            bldContext.ReportError(Location, ErrorType.Severe,
                                string.Format(SymbolConfigResources.ArrayConnectionsCantHaveIndex, iName, connectedVar.iName));
                            ret = false;
                        }
                    }
                    // Runs independently of the chain above. Example: index 3 into a target of
                    // length 3 is out of range, because the valid indexes are 0 to 2.
                    if (ConnectionIndex > -1 && ConnectionIndex >= connectedVar.iArrayLength)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Severe, 
                            string.Format(SymbolConfigResources.ArrayIndexOutOfRange, this.ConnectionIndex.ToString()));
                        ret = false;
                    }
                }
            }           
            return ret;
        }

        /// <summary>
		/// Validates the entire variable in this class instance.
		/// </summary>
		/// <param name="bldContext">Error context.</param>
		/// <returns>Result of validation.</returns>
        public override bool Validate(IErrorContext bldContext)
        {
            // Every check runs and ret only becomes false, so a single pass reports all problems
            // instead of stopping at the first.
            bool ret = base.Validate(bldContext);
            ILocatable locatable = this;

            // The names "true" and "false" are reported as errors in any letter case.
            if (string.Compare(iName, "true", true) == 0 || String.Compare(iName, "false", true) == 0)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Error, SymbolConfigResources.InvalidSymbolName);
                ret = false;
            }
            ret = ValidateConnection(ret, bldContext);
            // For ANY or ANY_NUM, the concrete types across the whole connection tree (health
            // branches excluded) must be compatible. The first concrete type is the reference.
            // Example: INT first, then an incompatible type later reports at the INT variable. ANY
            // types, undefined placeholders and IModbusSlavePoint variables are not compared.
            if (this.iDataType == DataType.ANY || this.iDataType == DataType.ANY_NUM)
            {
                Variable dtCheckAlone = null;
                foreach (Variable checkMe in this.AllConnectionsExceptHealth)
                {
                    if (checkMe.iDataType == DataType.ANY || checkMe.iDataType == DataType.ANY_NUM || checkMe is UndefinedVariable)
                        continue;

                    if (dtCheckAlone == null)
                    {
                        dtCheckAlone = checkMe;
                        continue;
                    }
                    else if (!dtCheckAlone.iDataType.IsCompatible(checkMe.iDataType) && !(checkMe is IModbusSlavePoint) )
                    {
                        bldContext.ReportError(dtCheckAlone.Location, ErrorType.Severe,
                            string.Format(SymbolConfigResources.IncompatibleType,
                            dtCheckAlone.iFullName, checkMe.iFullName, dtCheckAlone.iDataType, checkMe.iDataType));
                        ret = false;
                    }
                }
            }

            if (this.iHasAttributes)
            {
                foreach (SymAttribute element in this.Attributes)
                {
                    if (!element.Validate(bldContext))
                    {
                        ret = false;
                    }
                }
            }

            if (HasDisplayHigh)
            {
                try
                {
                    // Display limits are checked as values of the variable's own type, formatted
                    // with the invariant culture so the decimal separator is always '.'.
                    this.ValidateValue(iDisplayHigh.ToString(CultureInfo.InvariantCulture), false);
                }
                catch (Exception except)
                {
                    if (except is GEFatalException)
                        throw;

                    bldContext.ReportError(Location, ErrorType.Severe, except.Message);
                    ret = false;
                }
            }
            if (HasDisplayLow)
            {
                try
                {
                    this.ValidateValue(iDisplayLow.ToString(CultureInfo.InvariantCulture), false);
                }
                catch (Exception except)
                {
                    if (except is GEFatalException)
                        throw;

                    bldContext.ReportError(Location, ErrorType.Severe, except.Message);
                    ret = false;
                }
            }

            // High must be strictly greater than low. Example: low 10 and high 10 is reported.
            if (this.HasDisplayLow && this.HasDisplayHigh && iDisplayHigh <= iDisplayLow)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe,
                    string.Format(SymbolConfigResources.DisplayHighLessThanDisplayLow));
                ret = false;
            }

            if (this.HasDisplayHigh || this.HasDisplayLow)
            {
                // Display limits are allowed only on numeric types.
                if (!this.iDataType.IsNumeric)
                {
                    bldContext.ReportError(locatable.Location, ErrorType.Severe,
                        string.Format(SymbolConfigResources.DisplayLimitNotAnalog));
                    ret = false;
                }
            }

            if (this.iHasEntryHighLimit || this.iHasEntryLowLimit)
            {
                if (!this.iDataType.IsNumeric)
                {
                    bldContext.ReportError(locatable.Location, ErrorType.Severe,
                        string.Format(SymbolConfigResources.EntryLimitNotAnalog));
                    ret = false;
                }
            }

            // A precision of -1 means unset, so any precision of 0 or more requires a numeric
            // type.
            if (this.iPrecision >= 0 && !this.iDataType.IsNumeric)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.PrecisionNotAnalog));
                ret = false;
            }

            // Alarms, events, holds, control constants and EGD pages each require global scope,
            // and each is reported separately.
            if (this.iIsAlarm && iScope != Scope.GlobalScope)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.AlarmNotGlobal, iName));
                ret = false;
            }

            if (this.iIsEvent && iScope != Scope.GlobalScope)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.EventNotGlobal, iName));
                ret = false;
            }

            if (this.iIsHold && iScope != Scope.GlobalScope)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.HoldNotGlobal, iName));
                ret = false;
            }

            if (this.iIsEvent && this.iDataType != DataType.BOOL)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.EventNotBool));
                ret = false;
            }

            if (this.iIsHold && this.iDataType != DataType.BOOL)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.HoldNotBool));
                ret = false;
            }

            if (iControlConstant != ControlConstant.None && iScope != Scope.GlobalScope)
            {
                bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.ConstantNotGlobal));
                ret = false;
            }

			// A variable on an EGD page must be global and cannot also be a virtual HMI point.
			if (this.iEgdPage != "")
			{
				if(iScope != Scope.GlobalScope)
				{
					bldContext.ReportError(locatable.Location, ErrorType.Severe, string.Format(SymbolConfigResources.EgdPageNotGlobal));
					ret = false;
				}
				if(this.iIsVirtualHmiPoint)
				{
					bldContext.ReportError(locatable.Location, ErrorType.Severe, String.Format(SymbolConfigResources.IsOnEgdAndIsVirtual,this.iName));
					ret = false;					
				}
			}
                               
      // Deadband rules are in ValidateDeadBands; any failure there clears ret.
      if ( !ValidateDeadBands(bldContext))
          ret = false;
     
      
     if (this.iDevice != null)
      {
          // Checks against the system's name lists are skipped for a generic EGD device that has
          // no system.
          if (!(this.iDevice is IGenericEgdDevice && !((IGenericEgdDevice)this.iDevice).HasSystem))
          {
              ISystem mysys = this.iDevice.TheSystem;
              // An unknown alarm class is reported only while the variable is alarmed, so a
              // leftover class on an unalarmed variable passes.
              if (this.iAlarmClass != "" &&
                  mysys.AlarmClasses.Contains(this.iAlarmClass) == false &&
                  this.iIsAlarm == true)
              {
                  bldContext.ReportError(locatable.Location, ErrorType.Error,
                      string.Format(SymbolConfigResources.UndefinedAlarmClass,
                      this.iAlarmClass, mysys.Name));
                  ret = false;
              }

              if (this.iFormatSpecification != "" &&
                  mysys.FormatSpecificationSets.GetFormatSpecification(this.iFormatSpecification) == null)
              {
                  bldContext.ReportError(locatable.Location, ErrorType.Error,
                      string.Format(SymbolConfigResources.UndefinedFormatSpecification,
                      this.iFormatSpecification, mysys.Name));
                  ret = false;
              }

              if (this.iHmiResource != "" &&
                  mysys.HmiResources.Contains(this.iHmiResource) == false)
              {
                  bldContext.ReportError(locatable.Location, ErrorType.Error,
                      string.Format(SymbolConfigResources.UndefinedHmiResource,
                      this.iHmiResource, mysys.Name));
                  ret = false;
              }
              if (!String.IsNullOrEmpty(this.iPlantArea) &&
                  !mysys.PlantAreas.Contains(this.iPlantArea))
              {
                  bldContext.ReportError(locatable.Location, ErrorType.Error,
                      string.Format(SymbolConfigResources.UndefinedPlantArea,
                      this.iPlantArea, mysys.Name));
                  ret = false;
              }
          }

          // Control constants must have initial values, except on EGD reference variables and
          // variables without a device.
          if (this.iDevice != null && !(this is IEgdRefVariable))
          {
              if (iControlConstant != ControlConstant.None)
              {
                  ret &= ValidateControlConstants(bldContext);
              }
          }
           
      }
											
			return ret;
		}

        /// <summary>
		/// Validates the control constants contained in this class instance.
		/// </summary>
		/// <param name="bldcontext">Error context.</param>
		/// <returns>Result of validation.</returns>
        protected virtual bool ValidateControlConstants(IErrorContext bldcontext)
        {
            ILocatable locatable = this;
            bool retVal = true;
            if (this.iIsArray)
            {
                // Each element of an array constant needs a non-empty value. Example: length 3
                // with values ["1", ""] reports "Name[1]" and "Name[2]".
                for (int myIndex = 0; myIndex < this.iArrayLength; myIndex++)
                {                    

                    if (iArrayValues.Length <= myIndex || iArrayValues[myIndex].Length == 0 )
                    {
                        string sControlConstant = String.Format("{0}[{1}]", this.iName, myIndex.ToString());
                        bldcontext.ReportError(locatable.Location,
                            ErrorType.Severe,
                            string.Format(SymbolConfigResources.ControlConstantInitialValueRequired, sControlConstant));
                        retVal = false;
                    }
                }
            }
            else 
            {
                // A scalar control constant needs a non-empty initial value, which may come from
                // its connection through iInitialValue.
                if (this.iInitialValue.Length == 0)
                {
                    bldcontext.ReportError(locatable.Location,
                            ErrorType.Severe,
                            string.Format(SymbolConfigResources.ControlConstantInitialValueRequired, this.iName));
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
		/// Validates "deadbands" between populated items in this class instance.
		/// </summary>
		/// <param name="bldContext">Error context.</param>
		/// <returns>Result of validation.</returns>
        protected virtual bool ValidateDeadBands(IErrorContext bldContext)
        {
            bool ret = true;
            ILocatable locatable = this;

            double longTermDeadband = iLongTermDeadband;
            // A deadband of 0 or more is set, and -1 is the getter's value for unset. Any set
            // deadband without an EGD page is an error. The range checks nested here apply only in
            // that no-page case and without a device.
            if (longTermDeadband >= 0.0 && iEgdPage == "")
            {
				bldContext.ReportError(locatable.Location, ErrorType.Error,
                   string.Format(SymbolConfigResources.LTDeabandMissingEgdPage, iFullName));
                ret = false;
                if (iDataType != DataType.BOOL && iDevice == null)
                {
                    // Percent-of-range long-term deadbands may not exceed 50. Example: 60 is
                    // reported and 50 passes.
                    if (iLongTermDeadbandDefinition == DeadbandDefinition.PercentOfRange && longTermDeadband > 50.0)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error,
                            string.Format(SymbolConfigResources.LTDeadbandPercentOfRangeGreaterThanRange, m_Name, longTermDeadband));
                        ret = false;
                    }
                    // Without a format specification, the variable needs its own low and high
                    // limits. This check applies here whatever the deadband definition.
                    if (Double.IsNaN(iDisplayLow) && iFormatSpecification == String.Empty)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error, 
                            string.Format(SymbolConfigResources.LTDeadBandRequiresLow, iFullName));
                        ret = false;
                    }
                    if (Double.IsNaN(iDisplayHigh) && iFormatSpecification == String.Empty)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error, 
                            string.Format(SymbolConfigResources.LTDeadBandRequiresHigh, iFullName));
                        ret = false;
                    }
                }
            }

            double shortTermDeadband = iShortTermDeadband;
            // The short-term deadband is checked like the long-term one, but with a limit of 100
            // percent.
            if (shortTermDeadband >= 0.0 && iEgdPage == "")
            {
				bldContext.ReportError(locatable.Location, ErrorType.Error,
						string.Format(SymbolConfigResources.STDeabandMissingEgdPage, iFullName));
                ret = false;
                // Unlike the long-term block, these nested checks apply only to percent-of-range
                // definitions, with a limit of 100.
                if (iDataType != DataType.BOOL && iDevice == null && iShortTermDeadbandDefinition == DeadbandDefinition.PercentOfRange)
                {
                    if (shortTermDeadband > 100.0)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error,string.Format(SymbolConfigResources.STDeadbandPercentOfRangeGreaterThanRange, m_Name, shortTermDeadband));
                        ret = false;
                    }
                    if (Double.IsNaN(iDisplayLow) && iFormatSpecification == String.Empty)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error, 
                            string.Format(SymbolConfigResources.STDeadBandPercentOfRangeRequiresLow, iFullName));
                        ret = false;
                    }
                    if (Double.IsNaN(iDisplayHigh) && iFormatSpecification == String.Empty)
                    {
                        bldContext.ReportError(locatable.Location, ErrorType.Error, 
                            string.Format(SymbolConfigResources.STDeadBandPercentOfRangeRequiresHigh, iFullName));
                        ret = false;
                    }
                }
            }

            // Device-based checks run whether or not an EGD page is set, using the display limits
            // resolved from the variable or its format specification.
            if (iDataType != DataType.BOOL && this.iDevice != null)
            {
                if (!(this.iDevice is IGenericEgdDevice && !((IGenericEgdDevice)this.iDevice).HasSystem))
                {
                    IFormatSpecification ifspec = null;
                    ISystem mysys = this.iSystem;
                    if (mysys != null)
                    {
                        ifspec = mysys.FormatSpecificationSets.GetFormatSpecification(this.iFormatSpecification);
                    }

                    if (longTermDeadband >= 0)
                    {
                        double displowval = GetFormatSpecDisplayLow(ifspec);
                        double disphighval = GetFormatSpecDisplayHigh(ifspec);
                        // Percent-of-range needs both resolved limits and a value of at most 50.
                        if (iLongTermDeadbandDefinition == DeadbandDefinition.PercentOfRange)
                        {
                            if (longTermDeadband > 50.0)
                            {
                                bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                    string.Format(SymbolConfigResources.LTDeadbandPercentOfRangeGreaterThanRange, m_Name, longTermDeadband));
                                ret = false;
                            }
                            if (double.IsNaN(displowval))
                            {
                                bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                    string.Format(SymbolConfigResources.LTDeadBandPercentOfRangeRequiresLow, m_Name));
                                ret = false;
                            }
                            if (double.IsNaN(disphighval))
                            {
                                bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                    string.Format(SymbolConfigResources.LTDeadBandPercentOfRangeRequiresHigh, m_Name));
                                ret = false;
                            }
                        }
                        else
                        {
                            // In engineering units, twice the deadband may not exceed the range.
                            // Example: a range of 100 with a deadband of 60 gives 120 and is
                            // reported, while a deadband of 50 gives exactly 100 and passes.
                            double displayrange = GetFormatSpecDisplayRange(ifspec);
                            if (Double.IsNaN(displayrange))
                            {
                                if (Double.IsNaN(displowval))
                                {
                                    bldContext.ReportError(locatable.Location, ErrorType.Error,
                                        string.Format(SymbolConfigResources.LTDeadBandRequiresLow, m_Name));
                                    ret = false;
                                }
                                if (Double.IsNaN(disphighval))
                                {
                                    bldContext.ReportError(locatable.Location, ErrorType.Error,
                                        string.Format(SymbolConfigResources.LTDeadBandRequiresHigh, m_Name));
                                    ret = false;
                                }
                            }
                            else if (longTermDeadband * 2.0 > displayrange)
                            {
                                bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                   string.Format(SymbolConfigResources.LTDeadbandGreaterThanRange, m_Name,
                                   longTermDeadband, displayrange));
                                ret = false;
                            }
                        }
                    }

                    // The short-term deadband is checked here only for percent-of-range: at most
                    // 100, with both limits resolvable.
                    shortTermDeadband = iShortTermDeadband;
                    if (shortTermDeadband >= 0 && iShortTermDeadbandDefinition == DeadbandDefinition.PercentOfRange)
                    {
                        double displowval = GetFormatSpecDisplayLow(ifspec);
                        double disphighval = GetFormatSpecDisplayHigh(ifspec);

                        if (shortTermDeadband > 100.0)
                        {
                            bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                string.Format(SymbolConfigResources.STDeadbandPercentOfRangeGreaterThanRange, m_Name, shortTermDeadband));
                            ret = false;
                        }
                        if (Double.IsNaN(displowval))
                        {
                            bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                string.Format(SymbolConfigResources.STDeadBandPercentOfRangeRequiresLow, m_Name));
                            ret = false;
                        }
                        if (Double.IsNaN(disphighval))
                        {
                            bldContext.ReportError(locatable.Location, ErrorType.Severe,
                                string.Format(SymbolConfigResources.STDeadBandPercentOfRangeRequiresHigh, m_Name));
                            ret = false;
                        }
                    }
                }
            }

            return ret;
        }

		/// <summary>
		/// Converts sValue string from "enumerated" to "numeric" values.
		/// </summary>
		/// <param name="sValue">Value to be converted. </param>
		/// <returns></returns>
		protected override string ConvertValueFromEnumToNumeric(string sValue)
		{
			// Own enumerations take precedence, and then the format specification's. A name that
			// neither knows is returned unchanged. Example: if the specification maps "Open" to
			// "1", "Open" becomes "1" and "5" stays "5".
			if (this.iHasEnumerations)
			{
				return base.ConvertValueFromEnumToNumeric(sValue);
			}
			else if (this.iHasFSpecEnumerations)
			{
				IEnumeration tempEnum = this.iFSpecEnumerations[sValue];
				if (tempEnum != null)
					return tempEnum.Value;
			}
			return sValue;
		}
        #endregion

        #region iConnection Members

		/// <summary>
		/// Returns if there are any connections in this class instance.
		/// </summary>
        public bool HasConnections
        {
            get
            {
                // Drops an empty list, so after the last child disconnects the field returns to
                // null and HasConnections reports false.
                if (m_ConnectionList != null && m_ConnectionList.Count == 0)
                    m_ConnectionList = null;

                return !(m_ConnectionList == null);
            }
        }

		/// <summary>
		/// Overloaded virtual function - default onconnect behavior.
		/// </summary>
		/// <param name="connectionType"></param>
		/// <param name="arrayElement"></param>
		/// <returns></returns>
        protected virtual bool OnConnect(ConnectionType2 connectionType, bool arrayElement)
        {
            // Only variables or enums support consecutive connections.
            return ((connectionType == ConnectionType2.EGD || connectionType == ConnectionType2.None ) && arrayElement == false);   
        }

        /// <summary>
        /// Gets / sets connection string.
        /// </summary>
        public virtual string iConnection
        {
            get
            {
                // Rebuilds the string from the stored target instead of keeping the text that was
                // set, so renames of the target show up automatically. A resolved EGD target gives
                // its full name, and each other kind adds its prefix.
                string myConnection = "";
                switch (this.ConnectionType2)
                {
                    case Automation.ConnectionType2.EGD:
                        if (m_Connection is string)
                        {
                            myConnection = (string)m_Connection;
                        }
                        else if (m_Connection is Variable)
                        {
                            myConnection = ((Variable)m_Connection).iFullName;
                        }
                        break;
                    case Automation.ConnectionType2.Local:
                        if (m_Connection is string)
                        {
                            myConnection = "L:" + (string)m_Connection;
                        }
                        else if (m_Connection as Variable != null)
                        {
                            Variable conVar = m_Connection as Variable;
                            StringBuilder sb = new StringBuilder();
                            sb.Append(conVar.iName);
                            SymbolList ownerlist = conVar.OwnerList;
                            // Puts one owner-list name in front for each level of depth. Example:
                            // depth 2 with target "X" in list "P", whose owner is "FB", gives
                            // "L:FB.P.X".
                            for (int i = 0; i < m_ConnectionType; ++i)
                            {
                                sb.Insert(0, ownerlist.iName + ".");
                                ownerlist = (SymbolList)ownerlist.Owner;
                            }
                            myConnection = "L:" + sb.ToString();
                        }
                        break;
                    case ConnectionType2.Enumeration:
                        if (m_Connection is string)
                        {
                            myConnection = "E:" + (string)m_Connection;
                        }
                        else if (m_Connection is IEnumeration)
                        {
                            myConnection = "E:" + ((IEnumeration)m_Connection).Name;
                        }
                        break;
                    case Automation.ConnectionType2.Numeric:
                        if (m_Connection is string)
                        {
                            myConnection = "N:" + (string)m_Connection;
                        }
                        break;
                    case ConnectionType2.None:
                        // Reading the connection of an unconnected variable also clears any
                        // leftover target object.
                        m_Connection = null;
                        break;

                }
                // Example: an EGD target "Arr" with index 2 gives "Arr[2]".
                if (ConnectionIndex > -1)
                {
                    myConnection = myConnection + "[" + ConnectionIndex + "]";
                }

                return myConnection;
            }
            set
            {
                SetConnection(value);
            }
        }


		/// <summary>
		/// Sets "connection" property based on scalar data member.
		/// </summary>
		/// <param name="value">Connection string.</param>
        protected void SetConnection(string value)
        {
            // Parsing order: trim, handle empty, strip the prefix, split off the index, ask
            // OnConnect, resolve the target, and store the kind and index last.
            int connectionIndex = -1;
            string myValue = "";
            if (value != null)
                myValue = value.Trim();

            if (myValue == "") // == "" means none, N:, E:, G:, and  L: forces non EGD connect
            {
                if (!OnConnect(Automation.ConnectionType2.None, false))
                    throw new GEException(
                        QuataTro.Automation.ExceptionResources.IllegalConnectionType, myValue);
                
                // Disconnecting removes this variable from the old target's children. An undefined
                // placeholder target is removed entirely once it has no children left.
                ConnectionType2 = ConnectionType2.None;
                if (m_Connection is Variable)
                {
                    Variable conVar = (Variable)m_Connection;
                    if (conVar.HasConnections)
                    {
                        conVar.Connections.Remove(this);
                        UndefinedVariable uVar = conVar as UndefinedVariable;
                        if (uVar != null && conVar.Connections.Count == 0)
                        {
                            uVar.Remove();
                        }
                    }
                }
                m_Connection = null;
                m_ConnectionIndex = -1;         
                return;
            }
            ConnectionType2 connectionType = ConnectionType2.EGD;
            int depth = 0;
            // A prefix needs a second character ':' and at least one character after it. An
            // unknown letter keeps the EGD default but is still stripped. Example: "X:Foo"
            // connects by EGD to "Foo", while "N:" on its own is taken as a name.
            if (myValue.Length > 2 && myValue[1] == ':')
            {
                string tempString = myValue.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture);
                switch (tempString)
                {
                    case "N":
                        connectionType = ConnectionType2.Numeric;
                        break;
                    case "E":
                        connectionType = ConnectionType2.Enumeration;
                        break;
                    case "L":
                        connectionType = ConnectionType2.Local;
                        break;                    
                    case "G":
                        connectionType = ConnectionType2.EGD;
                        break;
                }
                myValue = myValue.Remove(0, 2);
            }

            if (connectionType == ConnectionType2.EGD || connectionType == ConnectionType2.Local)
            {
                // Only EGD and Local connections take an index. Example: "Foo[3]" gives the name
                // "Foo" and index 3. "Foo[1][2]" or "Foo[3]x" throws. Values above 65535 overflow
                // the ushort and throw as well.
                char[] delim = { '[' };
                string[] tokens = myValue.Split(delim);
                if (tokens.Length > 1)
                {
                    string strConnectionIndex = tokens[1];
                    if (tokens.Length > 2 || strConnectionIndex[strConnectionIndex.Length - 1] != ']')
                    {
                        throw new GEException(QuataTro.Automation.ExceptionResources.InvalidElementReference, myValue);
                    }
                    strConnectionIndex = strConnectionIndex.Substring(0, strConnectionIndex.Length - 1).Trim();

                    try
                    {
                        // No need to handle negative numbers because ushort.Parse will throw exception if we try to
                        // convert a negative number to ushort.
                        connectionIndex = ushort.Parse(strConnectionIndex, CultureInfo.InvariantCulture);
                    }
                    catch (OverflowException)
                    {
                        throw new GEException(QuataTro.Automation.ExceptionResources.InvalidElementReference, myValue);
                    }

                    catch (FormatException)
                    {
                        throw new GEException(QuataTro.Automation.ExceptionResources.InvalidElementReference, myValue);
                    }
                    myValue = tokens[0];
                }
            }

            // The base OnConnect accepts only EGD or None, and only without an element index. For
            // a plain Variable, "N:5", "E:Open", "L:X" or "G:Arr[2]" all throw here. Derived
            // classes widen this by overriding OnConnect.
            if (!OnConnect(connectionType, (connectionIndex >= 0)))
                throw new GEException(
                    QuataTro.Automation.ExceptionResources.IllegalConnectionType, value);

            switch (connectionType)
            {
                // Assigning the empty string first runs the disconnect path above, which also
                // detaches from any previous variable target. Only then is the literal stored.
                case ConnectionType2.Numeric:
                    // must be an analog variable type or asking for an element of a variable
                    iConnection = "";
                    m_Connection = myValue;
                    break;
                case ConnectionType2.Enumeration:
                    if (!iHasEnumerations || iEnumerations[myValue] == null)
                    {
                        // A name with no matching enumeration is stored as a string, and
                        // ConnectionType2 is still set to Enumeration further down.
                        m_Connection = myValue;
                    }
                    else
                    {
                        iConnection = "";
                        m_Connection = iEnumerations[myValue];
                    }
                    break;
                case ConnectionType2.Local:
                case ConnectionType2.EGD:
                    if (OwnerList == null)
                    {
                        // Temporarily - during paste - we might not have an owner.
                        // In this case, just store the string - it will be connected
                        // when insert into the proper list.
                        new TolerantVariable().ValidateName(myValue);
                        iConnection = "";
                        m_Connection = myValue;
                        break;
                    }

                    // Lists must be wired together before resolving. A missing global list is a
                    // fatal error, not a user error.
                    if (GlobalList == null)
                    {
                        throw new GEFatalException("Unable to find global list.  All lists must be added prior to connecting.");
                    }
                    Symbol searchConnection;
                    SymbolList searchList;
                    // Local lookups walk the local lists and report in 'depth' how many levels
                    // were crossed, which becomes m_ConnectionType below.
                    if (connectionType == ConnectionType2.Local)
                    {
                        searchList = LocalList;
                        if (searchList == null)
                            throw new GEException(QuataTro.Automation.ExceptionResources.LocalConnectionLevel);
                        searchConnection = searchList.FindSymbolAndCountDepth(myValue, ref depth);
                    }
                    else
                    {
                        searchList = GlobalList;
                        searchConnection = (Symbol)searchList[myValue];
                    }
                    if (searchConnection == null && searchList.HasUndefinedSymbols)
                    {
                        // An unresolved name is first looked up among the list's existing
                        // undefined placeholders, so several variables that connect to the same
                        // missing name share one placeholder.
                        searchConnection = (Symbol)searchList.UndefinedSymbols[myValue];
                    }
                    if (searchConnection == null)
                    {
                        // dynamically create an undefinedsymbol as a UndefinedBool or a UndefinedVariable class
                        // pass the name and the scope scope
                        searchConnection = new UndefinedVariable(myValue, searchList.UndefinedSymbols);
                    }

                    Variable targetVariable =  searchConnection as Variable;
                    if (targetVariable == null)
                    {
                        // Connecting to an interface pin list means connecting to the pin's
                        // variable.
                        InterfaceVariableSymbolList interfacePinList = searchConnection as InterfaceVariableSymbolList;
                        if (interfacePinList != null)
                        {
                            targetVariable = interfacePinList.Variable;
                        }
                        if (targetVariable == null)
                        {
                            // This connection type was not a recognized connection type.
                            throw new GEException(
                                QuataTro.Automation.ExceptionResources.InvalidConnectionType, myValue);
                        }
                    }

                    // Walks the target's own chain of connections. If the chain reaches this
                    // variable, the connection would form a loop and is refused. Example: A
                    // already connects to B, and B now tries to connect to A: the walk visits A
                    // and then B, which is this, and throws.
                    for (IVariable test = targetVariable; test != null; test = test.ConnectedVariable)
                    {
                        if ((object)test == (object)this)
                        {
                            throw new GEException(
                                QuataTro.Automation.ExceptionResources.RecursiveConnection, iName, myValue);
                        }
                    }
                    // An existing variable is found with the given name; it is connected to a
                    // variable of type(auto) "Variable" or one of its derived types
                    if (!object.ReferenceEquals(targetVariable, m_Connection))
                    {
                        // Changing the target detaches from the old one, joins the new target's
                        // children and stores the new target. Reconnecting to the same object
                        // leaves both lists unchanged, so no duplicate child entry is added.
                        iConnection = "";
                        targetVariable.Connections.Add(this);
                        m_Connection = targetVariable;
                    }
                    break;
            }
            // Local connections store the counted depth directly in m_ConnectionType. Going
            // through the ConnectionType2 setter would keep the previous depth.
            if (connectionType != ConnectionType2.Local)
            {
                ConnectionType2 = connectionType;
            }
            else
            {
                // handle Depth for Local connections
                m_ConnectionType = depth;
            }
            // The index is stored last, after the target was accepted, so a failed connect leaves
            // the previous index untouched.
            m_ConnectionIndex = connectionIndex;
        }

        /// <summary>
        /// Returns the length / size of live array (used when /or which device is on line).
        /// If variable is not an array, 1 is always returned.
        /// </summary>
        public virtual int LiveArrayLength
        {
            get
            {
                // A negative length counts as one element. Example: -1 gives 1, while 0 and 8 are
                // returned as they are.
                if (this.iArrayLength < 0)
                    return 1;
                else
                    return this.iArrayLength;
            }
        }

        ///<summary>
        ///Returns the live data type of the variable.
        ///</summary>
        public virtual DataType LiveDataType
        {
            get
            {
                // The base class has no live data type; derived types may override this.
                return DataType.UNDEFINED;
            }
        }

        /// <summary>
        /// Gets the index of the connected array element, or -1.
        /// </summary>
        public int ConnectionIndex
        {
            get
            {
                return m_ConnectionIndex;
            }
        }

        /// <summary>
        /// Property to access vatiable connection.
        /// </summary>
        public IVariable ConnectedVariable
        {
            get
            {
                return m_Connection as IVariable;
            }
        }
        #endregion

        #region iEgdStatusVariable

		/// <summary>
		/// Gets / sets information if this variable is Egd status variable.
		/// </summary>
        public bool iEgdStatusVariable
        {
            get
            {
                // A flag that exists only as a key. Its stored value is null and is never read.
                return this.HasPropertyStoreValues &&
                       this.PropertyStore.ContainsKey(EgdStatusVariable);
            }
            set
            {
                if (value)
                {
                    this.PropertyStore[EgdStatusVariable] = null;
                }
                else if (this.HasPropertyStoreValues)
                {
                    this.PropertyStore.Remove(EgdStatusVariable);
                    // Clearing the status flag also clears the EGD page. During import this runs
                    // after the page attribute has been read.
                    this.iEgdPage = null;
                }
            }
        }
        #endregion

        #region iEgdPage
        /// <summary>
		/// Gets / sets information of Egd page in this class instance.
		/// </summary>
        public virtual string iEgdPage
        {
            get
            {
                object obj;
                if (this.PropertyStore.TryGetValue(EgdPageKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                // Both null and empty clear the page. The getter returns "" for a missing key, so
                // callers never see null from it.
                if (string.IsNullOrEmpty(value) == false)
                {
                    PropertyStore[EgdPageKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(EgdPageKey);
                }
            }
        }
        #endregion

        #region iHmiResource
        
		/// <summary>
		/// Gets / sets Hmi resource string.
		/// </summary>
        public virtual string iHmiResource
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(HmiResourceKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                // Only the exact empty string clears the value. Other setters in this class treat
                // null differently.
                if (value != "")
                {
                    PropertyStore[HmiResourceKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(HmiResourceKey);
                }
            }
        }
        #endregion

        #region iIsVirtualHmiPoint
        /// <summary>
		/// Gets / sets information if this variable is virtual HMI point.
		/// </summary>
        public virtual bool iIsVirtualHmiPoint
        {
            get
            {
                // A flag that exists only as a key, with the same pattern as HasHealth and
                // AlarmOnZero.
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(IsVirtualHmiPointKey);
            }
            set
            {
                if (value)
                {
                    PropertyStore[IsVirtualHmiPointKey] = null;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(IsVirtualHmiPointKey);
                }
            }
        }
        #endregion

        #region HasHealth

        /// <summary>
        /// Gets / sets informatoin if this variable has a health variable.
        /// </summary>
        public virtual bool HasHealth
        {
            get
            {
                // Only the key's presence matters. The stored value is null.
                return HasPropertyStoreValues && PropertyStore.ContainsKey(HasHealthKey);
            }
            set
            {
                if (value)
                {
                    PropertyStore[HasHealthKey] = null;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(HasHealthKey);
                }
            }
        }

        #endregion

        #region Connection Links

        /// <summary>
		/// Fixes the connection to consider the renaming a variable.
		/// </summary>
        protected void FixConnections()			//Fix Connection when EGD object is Renamed
        {
            // Assigning the connection to itself re-parses the string against the current lists,
            // which resolves a stored name or moves to a newly defined variable.
            iConnection = iConnection;
            while (HasConnections)
            {
                // There's a discrepancy between Connection and the connection lists -
                // this fixes up the connections.
                int origCount = Connections.Count;
                // Each child reconnects in the same way. The loop depends on that reconnect
                // removing the child from this list; if the count does not drop, the loop would
                // never end, so a fatal exception is thrown instead.
                Variable connectionVar = (Variable)Connections[0];
                connectionVar.iConnection = connectionVar.iConnection;
                if (origCount == Connections.Count)
                {
                    throw new GEFatalException("Connection did not remove from the connection list");
                }
            }
        }

		/// <summary>
		/// Overload of OnAdded for variables - performs
		/// variable renaming, egd address assignments, and such
		/// </summary>
		/// <param name="list"> </param>
		public override void OnAdded(SymbolList list)
		{
			// Runs the base handling first, then acts only when this variable was added to its own
			// owner list.
			base.OnAdded(list);

            if (list != OwnerList)
            {
                return;
            }

            if (RootList == null)
            {
                throw new GEFatalException("Unable to find root list.  All lists must be added prior to connecting.");
            }

            // Connections are fixed first for this variable. Then any undefined placeholder that
            // has the same name moves its waiting children onto this variable.
            FixConnections();

            Variable undef;
            if (OwnerList.HasUndefinedSymbols)
            {
                undef = (Variable)OwnerList.UndefinedSymbols[iName];
                if (undef != null)
                {
                    undef.FixConnections();
                }
            }

            if (LocalList != null && LocalList.HasUndefinedSymbols)
            {
                // A sub-pin's local placeholder is named "block.pin.name". Example: sub-pin "S" of
                // pin "P" in block "FB" looks for "FB.P.S".
                if (IsSubPin)
                {
                    // We could know the Owner is an interface pin (owner owner is a list) because this is a subPin and therefore cannot be added to a "regular" global list.
                    SymbolList funcBlock = OwnerList.Owner as SymbolList;
                    if (funcBlock != null)
                    {
                        Variable subPin = (Variable)LocalList.UndefinedSymbols[funcBlock.iName + "." + OwnerList.iName + "." + iName];
                        if (subPin != null)
                        {
                            subPin.FixConnections();
                        }
                    }
                }
                else
                {
                    // Other variables are looked up in the local placeholders as "ownerlist.name".
                    // Example: "In" in list "FB" looks for "FB.In".
                    undef = (Variable)LocalList.UndefinedSymbols[OwnerList.iName + "." + iName];
                    if (undef != null)
                    {
                        undef.FixConnections();
                    }
                }
            }

            if (RootList != null && RootList.HasUndefinedSymbols)
            {
                // Root-level placeholders are looked up by full name.
                undef = (Variable)RootList.UndefinedSymbols[iFullName];
                if (undef != null)
                {
                    undef.FixConnections();
                }
            }
		}

        /// <summary>
		/// Overloaded method that called when removed from list.
		/// </summary>
		/// <param name="list"></param>
        public override void OnRemoved(SymbolList list)
        {
            // Running FixConnections both before and after the base removal makes children that
            // connected to this variable resolve again against the lists as they are without it.
            FixConnections();			// Fix connection more than once - cannot harm
            base.OnRemoved(list);
            FixConnections();
        }

        /// <summary>
		/// Returns child connections of this class instance.
		/// </summary>
        public IVariable[] ChildConnections
        {
            get
            {
                // Returns a snapshot array, empty when there are no children. Later changes to
                // Connections do not affect an array already returned.
                int count = 0;
                if (this.HasConnections)
                {
                    count = Connections.Count;
                }

                IVariable[] retVal = new IVariable[count];
                if (this.HasConnections)
                {
                    int loc = 0;
                    foreach (IVariable var in Connections)
                    {
                        retVal[loc] = var;
                        ++loc;
                    }
                }

                return retVal;
            }
        }

		/// <summary>
		/// Adds connections to the list.
		/// </summary>
		/// <param name="list">List to which we add connection.</param>
		/// <param name="excludeHealthConnections">Exclude "health variable" connections?</param>
        private void AddConnections(ArrayList list, bool excludeHealthConnections)
        {
            // Depth-first, with each parent before its children. When health connections are
            // excluded, a health variable and everything below it are skipped.
            if (excludeHealthConnections && iHealthConnection)
            {
                return;
            }
            
            list.Add(this);
            if (this.HasConnections)
            {
                foreach (Variable var in this.Connections)
                {
                    var.AddConnections(list, excludeHealthConnections);
                }
            }
        }

		/// <summary>
		/// Returns all connections in this class instance.
		/// </summary>
        public IVariable[] AllConnections
        {
            get
            {
                // Starts at the root, so every variable in one connection tree returns the same
                // set, including itself.
                ArrayList list = new ArrayList();
                ((Variable)this.RootVariable).AddConnections(list, false);
                
                // If we have issues, we can switch to a new resizable array class that is
                // 100% thread safe using lock/unlock statements whenever accessing the
                // array contents.  For now, since this is highly used, we'll use a readonly
                // method here.
                IVariable[] retVal = new IVariable[list.Count];
                list.CopyTo(retVal);

                return retVal;
            }
        }

        /// <summary>
        /// Returns all connections except health connections.
        /// </summary>
        private IVariable[] AllConnectionsExceptHealth
        {
            get
            {
                ArrayList list = new ArrayList();
                // Starts at the first health connection on the way up, or at the root when there
                // is none.
                this.RootVariableNoHealth.AddConnections(list, true);

                // If we have issues, we can switch to a new resizable array class that is
                // 100% thread safe using lock/unlock statements whenever accessing the
                // array contents.  For now, since this is highly used, we'll use a readonly
                // method here.
                IVariable[] retVal = new IVariable[list.Count];
                list.CopyTo(retVal);

                return retVal;
            }
        }

        /// <summary>
        /// Gets the "root" connection to inherit the definition to the connections and so on.
        /// </summary>
        public IVariable RootVariable
        {
            get
            {
                // Follows ConnectedVariable until it reaches a variable that is not connected to
                // another variable; literal and enumeration connections end the walk.
                if (this.ConnectedVariable != null)
                {
                    return this.ConnectedVariable.RootVariable;
                }
                else
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// Gets the "root" connection to inherit the definition to the connections and so on 
        /// and excluding the health connections.
        /// </summary>
        public Variable RootVariableNoHealth
        {
            get
            {
                // A health connection acts as its own root. The upward walk also stops when the
                // target is not a Variable.
                if (this.iHealthConnection)
                {
                    return this;
                }
                Variable conn = this.ConnectedVariable as Variable;
                if (conn != null)
                {
                    return conn.RootVariableNoHealth;
                }
                else
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// Gets / sets connection type from m_ConnectionType.
        /// </summary>
        protected ConnectionType2 ConnectionType2
        {
            get
            {
                // Any value of 0 or more reads as Local, and the value is the depth.
                switch (m_ConnectionType)
                {
                    case -1:
                        return ConnectionType2.None;
                    case -2:
                        return ConnectionType2.Numeric;
                    case -3:
                        return ConnectionType2.Enumeration;
                    case -4:
                        return ConnectionType2.EGD;
                    default:
                        return ConnectionType2.Local;
                }
            }
            set
            {
                switch (value)
                {
                    case ConnectionType2.None:
                        m_ConnectionType = -1;
                        break;
                    case ConnectionType2.Numeric:
                        m_ConnectionType = -2;
                        break;
                    case ConnectionType2.Enumeration:
                        m_ConnectionType = -3;
                        break;
                    case ConnectionType2.EGD:
                        m_ConnectionType = -4;
                        break;
                    case ConnectionType2.Local:
                        // Setting Local keeps an existing depth and uses 0 only when the previous
                        // kind was not Local.
                        if (m_ConnectionType < 0)
                        {
                            m_ConnectionType = 0;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Gets / sets the device, which owns this variable name.
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(DeviceNameKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                if (value != null && value != String.Empty)
                {
                    // Device names are interned, so the many variables on one device share a
                    // single string instance.
                    PropertyStore[DeviceNameKey] = string.Intern(value);
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(DeviceNameKey);
                }
            }
        }



        /// <summary>
        /// Gets / sets if the variable value is supposed to be writable.
        /// </summary>
        public virtual ControlConstant iControlConstant
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(ControlConstantKey, out obj))
                {
                    return (ControlConstant)obj;
                }
                return ControlConstant.None;
            }
            set
            {
                // None is the default and is stored by removing the key.
                if (value != ControlConstant.None)
                {
                    PropertyStore[ControlConstantKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(ControlConstantKey);
                }
            }
        }


        /// <summary>
        /// Gets / sets initial value of this class instance.
        /// </summary>
        public override string iValue
        {
            get
            {
                return base.iValue;
            }
            set
            {
                // Records the previous initial value only when the current value is non-empty and
                // differs ignoring case. Example: "5" to "6" records "5", while "abc" to "ABC"
                // records nothing.
                if (!String.IsNullOrEmpty(base.iValue) && String.Compare(base.iValue, value, true) != 0)
                {
                    // With comma lists, the value is recorded only if the current list has a
                    // non-empty token. Example: "1,2" is recorded, while "," is not.
                    if (base.iValue.Contains(",") || value.Contains(","))
                    {
                        char[] delim = { ',' };
                        string[] curTokens = (base.iValue).Split(delim, System.StringSplitOptions.RemoveEmptyEntries);
                        if (curTokens != null && curTokens.Length != 0)
                            iPreviousInitialValue = base.iValue;
                    }
                    else
                    {
                        iPreviousInitialValue = base.iValue;
                    }
                }
                base.iValue = value;
            }
        }

        /// <summary>
        /// Gets / sets the previous initial value of this variable.
        /// </summary>
        public virtual string iPreviousInitialValue
        {
            get
            {
                // Null and empty values clear the key, so the getter returns "" in both cases.
                if (HasPropertyStoreValues)
                {
                    object obj;
                    if (PropertyStore.TryGetValue(PreviousInitialValueKey, out obj))
                    {
                        return (string)obj;
                    }
                    return "";
                }
                return "";
            }
            set
            {
                if (value != null && value != "")
                {
                    PropertyStore[PreviousInitialValueKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(PreviousInitialValueKey);
                }
            }
        }

        /// <summary>
        /// OnLine initial value. Specific to EGD/GSM download.
        /// </summary>
        public virtual string iOnlineInitialValue
        {
            get
            {
                if (HasPropertyStoreValues)
                {
                    object obj;
                    if (PropertyStore.TryGetValue(OnlineInitialValueKey, out obj))
                    {
                        return (string)obj;
                    }
                    return "";
                }
                return "";
            }
            set
            {
                if (value != null && value != "")
                {
                    PropertyStore[OnlineInitialValueKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(OnlineInitialValueKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets if this variable is browseable.
        /// </summary>
        public virtual bool iIsBrowseable
        {
            get
            {
                object obj;
                // Defaults to true. Only false is stored, and setting true removes the key.
                return (!HasPropertyStoreValues || (!PropertyStore.TryGetValue(IsBrowseableValueKey, out obj) || (bool)obj));
			}
			set
			{
				if (value != iIsBrowseable)
				{
					if (!value)
					{
						this.PropertyStore[IsBrowseableValueKey] = value;
					}
					else if (HasPropertyStoreValues)
					{
							PropertyStore.Remove(IsBrowseableValueKey);
					}
                }
            }
        }
        #endregion

        #region Variable Members

		/// <summary>
		/// Gets / sets address (used in EGD download).
		/// </summary>
        public virtual string Address
        {
            get
            {
                return "";
            }
            set
            {
                // The base Variable has no address to set. Importing an "Address" attribute into a
                // plain Variable therefore throws unless a derived class overrides this setter.
                throw new GEFatalException("Internal Error: Must override Address setter.");
            }
        }

		/// <summary>
		/// Returns address of the element within array.
		/// </summary>
		/// <param name="Index">Element index.</param>
		/// <returns>Address.</returns>
        public virtual string AddressOfElement(int Index)
        {
            // Without an override, each element reports the whole variable's address.
            return Address;
        }

        /// <summary>
		/// Gets / sets format specification for this class instance.
		/// </summary>
        public virtual string iFormatSpecification
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(FormatSpecificationKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                // Only the exact empty string removes the name. iHasFSpecEnumerations then drops
                // any cached specification object.
                if (value != "")
                {
                    PropertyStore[FormatSpecificationKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(FormatSpecificationKey);
                }
            }
        }

        /// <summary>
		/// Gets / sets low display property.
		/// </summary>
        public virtual double iDisplayLow
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(DisplayLowKey, out obj))
                {
                    return (double)obj;
                }
                return double.NaN;
            }
            set
            {
                // Double.CompareTo treats NaN as equal to NaN, so assigning NaN clears the limit
                // instead of storing NaN.
                if (value.CompareTo(double.NaN) == 0)
                {
                    HasDisplayLow = false;
                }
                else
                {
                    PropertyStore[DisplayLowKey] = value;
                }
            }
        }

		/// <summary>
		/// Gets / sets if there's low display property in this class instance.
		/// </summary>
        public bool HasDisplayLow
        {
            get
            {
                return HasPropertyStoreValues && PropertyStore.ContainsKey(DisplayLowKey);
            }
            set
            {
                // Setting true does nothing; a limit appears only when iDisplayLow is assigned a
                // number. Setting false removes the stored value.
                if (!value && HasPropertyStoreValues)
                {
                    PropertyStore.Remove(DisplayLowKey);
                }
            }
        }

		/// <summary>
		/// Gets / sets display high property.
		/// </summary>
        public virtual double iDisplayHigh
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(DisplayHighKey, out obj))
                {
                    return (double)obj;
                }
                return double.NaN;
            }
            set
            {
                if (value.CompareTo(double.NaN) == 0)
                {
                    HasDisplayHigh = false;
                }
                else
                {
                    PropertyStore[DisplayHighKey] = value;
                }
            }
        }

		/// <summary>
		/// Gets / sets if there's high display property in this class instance.
		/// </summary>
        public bool HasDisplayHigh
        {
            get
            {
                return HasPropertyStoreValues && PropertyStore.ContainsKey(DisplayHighKey);
            }
            set
            {
                // As with the low limit, only false has an effect here.
                if (!value && HasPropertyStoreValues)
                {
                    PropertyStore.Remove(DisplayHighKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets precision level in this class instance.
        /// </summary>
        public virtual int iPrecision
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(PrecisionKey, out obj))
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                // -1 is the unset value. Any other number, including other negative numbers, is
                // stored.
                if (value == -1)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(PrecisionKey);
                }
                else
                {
                    PropertyStore[PrecisionKey] = value;
                }
            }
        }

        /// <summary>
        /// Gets / sets engineering units property.
        /// </summary>
        public virtual string iUnits
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(UnitsKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                if (value != "")
                {
                    PropertyStore[UnitsKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(UnitsKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets display screen property.
        /// </summary>
        public virtual string iDisplayScreen
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(DisplayScreenKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                if (value != "")
                {
                    PropertyStore[DisplayScreenKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(DisplayScreenKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets plant area property.
        /// </summary>
        public virtual string iPlantArea
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(PlantAreaKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                if (value != "")
                {
                    PropertyStore[PlantAreaKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(PlantAreaKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets normal severity property.
        /// </summary>
        public virtual uint iNormalSeverity
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(NormalSeverityKey, out obj))
                {
                    return (uint)obj;
                }
                return 0;
            }
            set
            {
                // 0 means no severity, so 0 removes the key.
                if (value != 0)
                {
                    PropertyStore[NormalSeverityKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(NormalSeverityKey);
                }
            }
        }
        /// <summary>
        /// Gets / sets active severity property.
        /// </summary>
        public virtual uint iActiveSeverity
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(ActiveSeverityKey, out obj))
                {
                    return (uint)obj;
                }
                return 0;
            }
            set
            {
                if (value != 0)
                {
                    PropertyStore[ActiveSeverityKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(ActiveSeverityKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets alarm class property.
        /// </summary>
        public virtual string iAlarmClass
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(AlarmClassKey, out obj))
                {
                    return (string)obj;
                }
                return "";
            }
            set
            {
                if (value != "")
                {
                    PropertyStore[AlarmClassKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(AlarmClassKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets if there's alarm property in this class instance.
        /// </summary>
        public virtual bool iIsAlarm
        {
            get
            {
                // Alarmed means an alarm number of 0 or more. Setting true on an unalarmed
                // variable assigns 0; setting false clears both the alarm class and the number.
                return iAlarm >= 0;
            }
            set
            {
                if (value && iAlarm < 0)
                {
                    iAlarm = 0;
                }
                else
                {
                    iAlarmClass = "";
                    iAlarm = -1;
                }
            }
        }

        /// <summary>
        /// Gets / sets alarm property.
        /// </summary>
        public virtual int iAlarm
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(AlarmKey, out obj))
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                // -1 removes the key, and any other value, including other negative numbers, is
                // stored.
                if (value == -1)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(AlarmKey);
                }
                else
                {
                    PropertyStore[AlarmKey] = value;
                }
            }
        }

        /// <summary>
        /// Gets / sets if the "zero" is in alarm property (only for bools).
        /// </summary>
        public virtual bool iAlarmOnZero
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(AlarmOnZeroKey);
            }
            set
            {
                if (value)
                {
                    PropertyStore[AlarmOnZeroKey] = null;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(AlarmOnZeroKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets if there's event property.
        /// </summary>
        public virtual bool iIsEvent
        {
            get
            {
                // Same scheme as the alarm: an event number of 0 or more means the variable is an
                // event, and false stores -1.
                return iEvent >= 0;
            }
            set
            {
                if (value && iEvent < 0)
                {
                    iEvent = 0;
                }
                else
                {
                    iEvent = -1;
                }
            }
        }

        /// <summary>
        /// Gets / sets event property.
        /// </summary>
        public virtual int iEvent
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(EventKey, out obj))
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                if (value == -1)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(EventKey);
                }
                else
                {
                    PropertyStore[EventKey] = value;
                }
            }
        }

        /// <summary>
        /// Gets / sets if there's hold property.
        /// </summary>
        public virtual bool iIsHold
        {
            get
            {
                // Same scheme for hold: a hold number of 0 or more means hold, and false stores
                // -1.
                return iHold >= 0;
            }
            set
            {
                if (value && iHold < 0)
                {
                    iHold = 0;
                }
                else
                {
                    iHold = -1;
                }
            }
        }

        /// <summary>
        /// Gets / sets hold property.
        /// </summary>
        public virtual int iHold
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(HoldKey, out obj))
                {
                    return (int)obj;
                }
                return -1;
            }
            set
            {
                if (value == -1)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(HoldKey);
                }
                else
                {
                    PropertyStore[HoldKey] = value;
                }
            }
        }

        /// <summary>
        /// Gets if there's soe property.
        /// </summary>
        public virtual bool iIsSoe
        {
            get
            {
                return iSoe >= 0;
            }
        }

        /// <summary>
        /// Gets / sets soe property.
        /// </summary>
        public virtual int iSoe
        {
            get
            {
                // The SOE number is taken from the first child that has one. The setter ignores
                // its value.
                if (HasConnections)
                {
                    foreach (Variable v in Connections)
                    {
                        if (v.iSoe >= 0)
                            return v.iSoe;
                    }
                }
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets / sets soe description property (only for bools).
        /// </summary>
        public virtual string iSoeDescription
        {
            get
            {
                // The description comes from the same first child with an SOE number, so the
                // number and the description always come from one variable.
                if (HasConnections)
                {
                    foreach (Variable v in Connections)
                    {
                        if (v.iSoe >= 0)
                            return v.iSoeDescription;
                    }
                }
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets point module name property.
        /// </summary>
        public virtual string iPointModuleName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
		/// Gets / sets short term deadband property.
		/// </summary>
        public virtual double iShortTermDeadband
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(ShortTermDeadbandKey, out obj))
                {
                    return (double)obj;
                }
                return -1.0;
            }
            set
            {
                // BOOL deadbands may not exceed 1.0. Negative values clear the deadband. Example:
                // 1.0 on a BOOL is stored, 1.5 throws, and -0.5 removes the value.
                if (value > 1.0 && this.iDataType == DataType.BOOL)
                {
                    throw new GEException(QuataTro.Automation.ExceptionResources.InvalidBoolVariableDeadBand, value);
                }
                if (value < 0.0)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(ShortTermDeadbandKey);
                }
                else
                {
                    PropertyStore[ShortTermDeadbandKey] = value;
                }
            }
        }

        /// <summary>
		/// Gets / sets long term deadband property.
		/// </summary>
        public virtual double iLongTermDeadband
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(LongTermDeadbandKey, out obj))
                {
                    return (double)obj;
                }
                return -1.0;
            }
            set
            {
                // Same rules as the short-term deadband.
                if (value > 1.0 && this.iDataType == DataType.BOOL)
                {
                    throw new GEException(QuataTro.Automation.ExceptionResources.InvalidBoolVariableDeadBand, value);
                }
                if (value < 0.0)
                {
                    if (HasPropertyStoreValues)
                        PropertyStore.Remove(LongTermDeadbandKey);
                }
                else
                {
                    PropertyStore[LongTermDeadbandKey] = value;
                }
            }
        }

        /// <summary>
		/// Gets / sets short term deadband definition property.
		/// </summary>
        public virtual DeadbandDefinition iShortTermDeadbandDefinition
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(ShortTermDeadbandDefinitionKey, out obj))
                {
                    return (DeadbandDefinition)obj;
                }
                return DeadbandDefinition.EngineeringUnits;
            }
            set
            {
                // EngineeringUnits is the default and is stored by removing the key.
                if (value != DeadbandDefinition.EngineeringUnits)
                {
                    PropertyStore[ShortTermDeadbandDefinitionKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(ShortTermDeadbandDefinitionKey);
                }
            }
        }

        /// <summary>
		/// Gets / sets long term daedband definition property.
		/// </summary>
        public virtual DeadbandDefinition iLongTermDeadbandDefinition
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(LongTermDeadbandDefinitionKey, out obj))
                {
                    return (DeadbandDefinition)obj;
                }
                return DeadbandDefinition.EngineeringUnits;
            }
            set
            {
                if (value != DeadbandDefinition.EngineeringUnits)
                {
                    PropertyStore[LongTermDeadbandDefinitionKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(LongTermDeadbandDefinitionKey);
                }
            }
        }

        string IVariable.AlarmDefinition
        {
            get
            {
                return iAlarmDefinition;
            }
            set
            {
                // An empty string or a name missing from GetAlarmDefinitionChoices is ignored
                // without error. "Not Alarmed" clears the alarm. Any other definition makes the
                // variable alarmed and scalar, with array length 0.
                if (value != "" && IsValidAlarmDef(value))
                {
                    PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(AlarmDefinitionKey, this);
                    iAlarmDefinition = value;
                    if (value == "Not Alarmed")
                    {
                        iIsAlarm = false;
                    }
                    else
                    {
                        if (iIsAlarm == false)
                            iIsAlarm = true;
                        iArrayLength = 0;
                    }
                    PropertyModifiableInfo.UpdateDiffs(info, iDevice);
                }
            }
        }

        /// <summary>
        /// Returns validation information about if the given alarm definition is within
        /// hte variable's internal alarm definition list.
        /// </summary>
        /// <param name="alarmDef"></param>
        /// <returns></returns>
        protected bool IsValidAlarmDef(string alarmDef)
        {
            // Matching is exact and case-sensitive against the same list the dropdown shows.
            string[] alarmDefs = GetAlarmDefinitionChoices();
            if (alarmDefs != null)
                foreach (string def in alarmDefs)
                {
                    if (def == alarmDef)
                        return true;
                }

            return false;
        }
        /// <summary>
        /// Gets / sets instance's alarm definition property.
        /// </summary>
        public virtual string iAlarmDefinition
        {
            get
            {
                object obj;
                if (PropertyStore.TryGetValue(AlarmDefinitionKey, out obj))
                {
                    return (string)obj;
                }
                // A missing key reads as "Not Alarmed", so an unalarmed variable stores nothing.
                return "Not Alarmed";
            }
            set
            {
                if (value != "")
                {
                    PropertyStore[AlarmDefinitionKey] = value;
                }
                else if (HasPropertyStoreValues)
                {
                    PropertyStore.Remove(AlarmDefinitionKey);
                }
            }
        }

        /// <summary>
        /// Gets / sets "enable Bad Quality Alarm" property.
        /// </summary>
        public virtual bool iEnableBQ
        {
            get
            {
                // A missing key reads as false. The setter always stores the bool, including
                // false.
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableBQKey) && (bool)this.PropertyStore[EnableBQKey];
            }
            set
            {
                PropertyStore[EnableBQKey] = value;
            }
        }
        bool IVariable.EnableBQ
        {
            get
            {
                return this.iEnableBQ;
            }
            set
            {
                // Unlike the other IVariable setters, this one has no equality check, so
                // CheckModify and UpdateDiffs run even when the value does not change. The other
                // eight enable flags work the same way.
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableBQKey, this);
                this.iEnableBQ = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable High High High Alarm" property.
        /// </summary>
        public virtual bool iEnableHHH
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableHHHKey) && (bool)this.PropertyStore[EnableHHHKey];
            }
            set
            {
                PropertyStore[EnableHHHKey] = value;
            }
        }
        bool IVariable.EnableHHH
        {
            get
            {
                return this.iEnableHHH;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableHHHKey, this);
                this.iEnableHHH = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable High High Alarm" property.
        /// </summary>
        public virtual bool iEnableHH
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableHHKey) && (bool)this.PropertyStore[EnableHHKey];
            }
            set
            {
                PropertyStore[EnableHHKey] = value;
            }
        }
        bool IVariable.EnableHH
        {
            get
            {
                return this.iEnableHH;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableHHKey, this);
                this.iEnableHH = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable High Alarm" property.
        /// </summary>
        public virtual bool iEnableH
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableHKey) && (bool)this.PropertyStore[EnableHKey];
            }
            set
            {
                PropertyStore[EnableHKey] = value;
            }
        }
        bool IVariable.EnableH
        {
            get
            {
                return this.iEnableH;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableHKey, this);
                this.iEnableH = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable Low Low Low Alarm" property.
        /// </summary>
        public virtual bool iEnableLLL
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableLLLKey) && (bool)this.PropertyStore[EnableLLLKey];
            }
            set
            {
                PropertyStore[EnableLLLKey] = value;
            }
        }
        bool IVariable.EnableLLL
        {
            get
            {
                return this.iEnableLLL;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableLLLKey, this);
                this.iEnableLLL = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable Low Low Alarm" property.
        /// </summary>
        public virtual bool iEnableLL
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableLLKey) && (bool)this.PropertyStore[EnableLLKey];
            }
            set
            {
                PropertyStore[EnableLLKey] = value;
            }
        }
        bool IVariable.EnableLL
        {
            get
            {
                return this.iEnableLL;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableLLKey, this);
                this.iEnableLL = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable Low Alarm" property.
        /// </summary>
        public virtual bool iEnableL
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableLKey) && (bool)this.PropertyStore[EnableLKey];
            }
            set
            {
                PropertyStore[EnableLKey] = value;
            }
        }
        bool IVariable.EnableL
        {
            get
            {
                return this.iEnableL;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableLKey, this);
                this.iEnableL = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable Rate Of Change Alarm" property.
        /// </summary>
        public virtual bool iEnableRateFailure
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableRateFailureKey) && (bool)this.PropertyStore[EnableRateFailureKey];
            }
            set
            {
                PropertyStore[EnableRateFailureKey] = value;
            }
        }
        bool IVariable.EnableRateFailure
        {
            get
            {
                return this.iEnableRateFailure;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableRateFailureKey, this);
                this.iEnableRateFailure = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        /// <summary>
        /// Gets / sets "enable Deviation Alarm" property.
        /// </summary>
        public virtual bool iEnableDeviation
        {
            get
            {
                return HasPropertyStoreValues && this.PropertyStore.ContainsKey(EnableDeviationKey) && (bool)this.PropertyStore[EnableDeviationKey];
            }
            set
            {
                PropertyStore[EnableDeviationKey] = value;
            }
        }
        bool IVariable.EnableDeviation
        {
            get
            {
                return this.iEnableDeviation;
            }
            set
            {
                PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify(EnableDeviationKey, this);
                this.iEnableDeviation = value;
                PropertyModifiableInfo.UpdateDiffs(info, iDevice);
            }
        }

        public bool IsAnalogAlarm
        {
            get
            {
                // This getter has a side effect. On a device without analog-alarm support, a
                // non-BOOL variable is set to unalarmed and its definition to "Not Alarmed"
                // whenever this is read.
                DataType.Types iType = this.iDataType.TypeEnum;
                IDeviceInternal iDev = this.iDevice as IDeviceInternal;
                if (iDev !=null && !iDev.SupportsAnalogAlarms)
                {
                    if ((DataType)iType != DataType.BOOL)
                        { 
                        this.iIsAlarm = false;
                        this.iAlarmDefinition = "Not Alarmed";
                    }
                    return false;
                }
                else if ((DataType)iType == DataType.DINT ||
                  (DataType)iType == DataType.INT ||
                  (DataType)iType == DataType.LINT ||
                  (DataType)iType == DataType.LREAL ||
                  (DataType)iType == DataType.REAL ||
                  (DataType)iType == DataType.SINT ||
                  (DataType)iType == DataType.UDINT ||
                  (DataType)iType == DataType.UINT ||
                  (DataType)iType == DataType.ULINT ||
                  (DataType)iType == DataType.USINT ||
                  iType.ToString() == "AnalogWithStatus")
                {
                    if (this.iAlarmDefinition != "Not Alarmed")
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region Export/Import

        /// <summary>
        /// Virtual function used in exporting the address of a variable.
        /// </summary>
        /// <param name="writer">Output writer.</param>
        protected virtual void ExportAddress(IXmlTextWriterEx writer)
        {
            // The address is written only when non-empty, and not when the writer is in export
            // mode.
            if (this.Address != "" && writer.ExportMode == false)
            {
                writer.WriteAttr("Address", this.Address);
            }
        }

		/// <summary>
		/// Extends base class version of ExportXmlAttributes. Called by Export()
		/// Overloaded virtual - writes all variable attributes to xml stream as attributes.
		/// </summary>
		/// <param name="writer"></param>
        public override void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // Attributes are written only for non-default values, so on import a missing attribute
            // leaves the default in place.
            base.ExportXmlAttributes(writer);
            if (this.DeviceName != "")
            {
                writer.WriteAttr(DeviceNameKey, this.DeviceName);
            }

            if (this.iControlConstant != ControlConstant.None)
            {
                writer.WriteAttr(ControlConstantKey, this.iControlConstant);
            }

            if (this.iPreviousInitialValue != "")
            {
                writer.WriteAttr(PreviousInitialValueKey, this.iPreviousInitialValue);
            }

            if (this.iOnlineInitialValue != "")
            {
                writer.WriteAttr(OnlineInitialValueKey, this.iOnlineInitialValue);
            }

            // Only false is written, since true is the default.
            if (!this.iIsBrowseable)
            {
                writer.WriteAttr(IsBrowseableValueKey, this.iIsBrowseable);
            }

            ExportAddress(writer);

            if (this.iFormatSpecification != "")
            {
                writer.WriteAttr("FormatSpecification", this.iFormatSpecification);
            }

            if (this.HasDisplayLow)
            {
                writer.WriteAttr(DisplayLowKey, this.iDisplayLow);
            }

            if (this.HasDisplayHigh)
            {
                writer.WriteAttr(DisplayHighKey, this.iDisplayHigh);
            }

            if (this.iPrecision >= 0)
            {
                writer.WriteAttr(PrecisionKey, this.iPrecision);
            }

            if (this.iUnits != "")
            {
                writer.WriteAttr(UnitsKey, this.iUnits);
            }

            if (this.iDisplayScreen != "")
            {
                writer.WriteAttr(DisplayScreenKey, this.iDisplayScreen);
            }

            if (this.iAlarm >= 0)
            {
                writer.WriteAttr(AlarmKey, this.iAlarm);
            }

            if (this.iAlarmOnZero)
            {
                writer.WriteAttr(AlarmOnZeroKey, true);
            }

            if (this.iAlarmClass != "")
            {
                writer.WriteAttr(AlarmClassKey, this.iAlarmClass);
            }

            if (this.iEvent >= 0)
            {
                writer.WriteAttr(EventKey, this.iEvent);
            }

            if (this.iHold >= 0)
            {
                writer.WriteAttr(HoldKey, this.iHold);
            }

            if (this.iShortTermDeadband >= 0.0)
            {
                writer.WriteAttr(ShortTermDeadbandKey, this.iShortTermDeadband);
            }

            if (this.iLongTermDeadband >= 0.0)
            {
                writer.WriteAttr(LongTermDeadbandKey, this.iLongTermDeadband);
            }

            if (this.iShortTermDeadbandDefinition != DeadbandDefinition.EngineeringUnits)
            {
                writer.WriteAttr(ShortTermDeadbandDefinitionKey, this.iShortTermDeadbandDefinition);
            }

            if (this.iLongTermDeadbandDefinition != DeadbandDefinition.EngineeringUnits)
            {
                writer.WriteAttr(LongTermDeadbandDefinitionKey, this.iLongTermDeadbandDefinition);
            }

            if (this.iConnection != "")
            {
                writer.WriteAttr("Connection", this.iConnection);
            }				

            if (this.iEgdPage != "")
            {
                writer.WriteAttr(EgdPageKey, this.iEgdPage);
            }

            if (this.HasHealth)
            {
                writer.WriteAttr(HasHealthKey, this.HasHealth);
            }

            if (this.iIsVirtualHmiPoint)
            {
                writer.WriteAttr("IsVirt", this.iIsVirtualHmiPoint);
            }

            if (this.iHmiResource != "")
            {
                writer.WriteAttr("HmiRes", this.iHmiResource);
            }

            if (this.iPlantArea != "")
            {
                writer.WriteAttr(PlantAreaKey, this.iPlantArea);
            }

            if (this.iNormalSeverity != 0)
            {
                writer.WriteAttr(NormalSeverityKey, this.iNormalSeverity);
            }

            if (this.iActiveSeverity != 0)
            {
                writer.WriteAttr(ActiveSeverityKey, this.iActiveSeverity);
            }

            // "Not Alarmed" is the default and is not written.
            if (this.iAlarmDefinition.Length > 0 && this.iAlarmDefinition != "Not Alarmed")
                writer.WriteAttr(AlarmDefinitionKey, this.iAlarmDefinition);

            if (iEgdStatusVariable)
            {
                writer.WriteAttr(EgdStatusVariable, iEgdStatusVariable);
            }

            // All nine flags are written whenever a non-BOOL variable is alarmed, including those
            // that are false.
            if (iDataType != DataType.BOOL && this.iAlarmDefinition != "Not Alarmed")
            {
                writer.WriteAttr(EnableBQKey, this.iEnableBQ);
                writer.WriteAttr(EnableHHHKey, this.iEnableHHH);
                writer.WriteAttr(EnableHHKey, this.iEnableHH);
                writer.WriteAttr(EnableHKey, this.iEnableH);
                writer.WriteAttr(EnableLLLKey, this.iEnableLLL);
                writer.WriteAttr(EnableLLKey, this.iEnableLL);
                writer.WriteAttr(EnableLKey, this.iEnableL);
                writer.WriteAttr(EnableRateFailureKey, this.iEnableRateFailure);
                writer.WriteAttr(EnableDeviationKey, this.iEnableDeviation);
            }
        }

        /// <summary>
        /// Extends base class version of ImportXmlAttributes. Which is called by Import()
        ///  Overloaded virtual - reads all xml stream attributes to loaded variable instances
        /// </summary>
        /// <param name="reader"></param>
        public override void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // The order of reads matters. The alarm number is read before the BOOL definition is
            // derived from it, an explicit AlarmDefinition attribute then overrides that, and the
            // enable flags are read only when the resulting definition is alarmed.
            base.ImportXmlAttributes(reader);

            if (reader.HasAttribute(DeviceNameKey))
            {
                this.DeviceName = reader.AttrToString();
            }

            if (reader.HasAttribute(ControlConstantKey))
            {
                string readStr = reader.AttrToString();
                try
                {
                    // Accepts an enum member name or, failing that, a boolean string. Anything
                    // else makes Boolean.Parse throw.
                    this.iControlConstant = (ControlConstant)Enum.Parse(typeof(ControlConstant), readStr);
                }
                catch (ArgumentException)
                {
                    // This must be a boolean value.
                    bool isConstant = Boolean.Parse(readStr);
                    if (isConstant)
                    {
                        // A true value maps to one of two constant kinds, depending on whether the
                        // global values contain "SymbolHasNoAccess".
                        if (Global.Values.Contains("SymbolHasNoAccess"))
                        {
                            this.iControlConstant = ControlConstant.ControlConstantNoAccess;
                        }
                        else
                        {
                            this.iControlConstant = ControlConstant.ControlConstant;
                        }
                    }
                    else
                    {
                        this.iControlConstant = ControlConstant.None;
                    }
                }
            }

            if (reader.HasAttribute(PreviousInitialValueKey))
            {
                this.iPreviousInitialValue = reader.AttrToString();
            }

            if (reader.HasAttribute(OnlineInitialValueKey))
            {
                this.iOnlineInitialValue = reader.AttrToString();
            }

            if (reader.HasAttribute(IsBrowseableValueKey))
            {
                this.iIsBrowseable = reader.AttrToBoolean();
            }

            if (reader.HasAttribute("Address"))
            {
                // For a plain Variable this setter throws, so such an attribute is only usable by
                // derived classes that override Address.
                this.Address = reader.AttrToString();
            }

            if (reader.HasAttribute("FormatSpecification"))
            {
                this.iFormatSpecification = reader.AttrToString();
            }

            if (reader.HasAttribute(DisplayLowKey))
            {
                this.iDisplayLow = reader.AttrToDouble();
            }

            if (reader.HasAttribute(DisplayHighKey))
            {
                this.iDisplayHigh = reader.AttrToDouble();
            }

            if (reader.HasAttribute(PrecisionKey))
            {
                this.iPrecision = reader.AttrToInt32();
            }

            if (reader.HasAttribute(UnitsKey))
            {
                this.iUnits = reader.AttrToString();
            }

            if (reader.HasAttribute(DisplayScreenKey))
            {
                this.iDisplayScreen = reader.AttrToString();
            }

            if (reader.HasAttribute(AlarmKey))
            {
                this.iAlarm = reader.AttrToInt32();
            }

            if (reader.HasAttribute(AlarmOnZeroKey))
            {
                this.iAlarmOnZero = reader.AttrToBoolean();
            }

            if (reader.HasAttribute(AlarmClassKey))
            {
                this.iAlarmClass = reader.AttrToString();
            }

            if (reader.HasAttribute(EventKey))
            {
                this.iEvent = reader.AttrToInt32();
            }

            if (reader.HasAttribute(HoldKey))
            {
                this.iHold = reader.AttrToInt32();
            }

            if (reader.HasAttribute(ShortTermDeadbandKey))
            {
                this.iShortTermDeadband = reader.AttrToDouble();
            }

            if (reader.HasAttribute(LongTermDeadbandKey))
            {
                this.iLongTermDeadband = reader.AttrToDouble();
            }

            if (reader.HasAttribute("Connection"))
            {
                // The connection string is parsed during import. Before an owner list exists it is
                // stored as text and resolved later by FixConnections in OnAdded.
                this.iConnection = reader.AttrToString();
            }

            if (reader.HasAttribute(EgdPageKey))
            {
                this.iEgdPage = reader.AttrToString();
            }

            if (reader.HasAttribute(HasHealthKey))
            {
                this.HasHealth = reader.AttrToBoolean();
            }

            if (reader.HasAttribute("IsVirt"))
            {
                this.iIsVirtualHmiPoint = reader.AttrToBoolean();
            }

            if (reader.HasAttribute("HmiRes"))
            {
                this.iHmiResource = reader.AttrToString();
            }

            if (reader.HasAttribute(ShortTermDeadbandDefinitionKey))
            {
                this.iShortTermDeadbandDefinition = (DeadbandDefinition)reader.AttrToObj(typeof(DeadbandDefinition));
            }

            if (reader.HasAttribute(LongTermDeadbandDefinitionKey))
            {
                this.iLongTermDeadbandDefinition = (DeadbandDefinition)reader.AttrToObj(typeof(DeadbandDefinition));
            }

            if (reader.HasAttribute(PlantAreaKey))
            {
                this.iPlantArea = reader.AttrToString();
            }

            if (reader.HasAttribute(NormalSeverityKey))
            {
                // Severities are read as 16-bit values and stored as uint.
                this.iNormalSeverity = reader.AttrToUInt16();
            }

            if (reader.HasAttribute(ActiveSeverityKey))
            {
                this.iActiveSeverity = reader.AttrToUInt16();
            }

            // For BOOL variables the definition follows the alarm number read above: "Alarmed"
            // when the number is 0 or more.
            if (iDataType == DataType.BOOL)
            {
                if (iIsAlarm)
                {
                    iAlarmDefinition = "Alarmed";
                }
                else
                {
                    iAlarmDefinition = "Not Alarmed";
                }
            }

			if (reader.HasAttribute(EgdStatusVariable))
			{
				// Reading false here also clears the EGD page read earlier in this method, through
				// the iEgdStatusVariable setter.
				this.iEgdStatusVariable = reader.AttrToBoolean();
			}

            if (reader.HasAttribute(AlarmDefinitionKey))
                iAlarmDefinition = reader.AttrToString();

            // The enable flags are read only for an alarmed non-BOOL variable, matching the
            // condition used by export.
            if (iDataType != DataType.BOOL && this.iAlarmDefinition != "Not Alarmed")
            {
                if (reader.HasAttribute(EnableBQKey))
                    this.iEnableBQ = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableHHHKey))
                    this.iEnableHHH = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableHHKey))
                    this.iEnableHH = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableHKey))
                    this.iEnableH = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableLLLKey))
                    this.iEnableLLL = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableLLKey))
                    this.iEnableLL = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableLKey))
                    this.iEnableL = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableRateFailureKey))
                    this.iEnableRateFailure = reader.AttrToBoolean();
                if (reader.HasAttribute(EnableDeviationKey))
                    this.iEnableDeviation = reader.AttrToBoolean();
            }
        }

        /// <summary>
        /// Extends base class version of ExportXmlElements. Called by Export()
		/// Overloaded virtual - writes all symbol child elements (if any) to xml stream as attributes
        /// </summary>
        /// <param name="writer"></param>
        public override void ExportXmlElements(IXmlTextWriterEx writer)
        {
            base.ExportXmlElements(writer);

            // Child attribute elements are written only when the list is non-empty.
            if (this.iHasAttributes)
            {
                ((AttributeList)this.Attributes).ExportXmlElements(writer);
            }
        }

        /// <summary>
		/// Extends base class version of ImportXmlElement. Called by Symbol.ImportXmlElements() during Import()
		/// Overloaded virtual - reads all xml stream elements to loaded variables instance child symbols
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
        public override bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (base.ImportXmlElement(reader))
                return true;

            // Each "Attribute" element is added to the attribute list. Reading Attributes creates
            // the list if it does not exist yet.
            if (reader.Name == "Attribute")
            {
                ((AttributeList)Attributes).ImportXmlElement(reader);
                return true;
            }

            return false;

        }
        #endregion

        #region ISubPinVariable Members

		/// <summary>
		/// Gets information if this instance is a sub-pin. This member is part of ISubPinVariable implementation.
		/// </summary>
        public virtual bool IsSubPin
        {
            get
            {
                // A sub-pin is a variable whose owner list is an interface pin list.
                return this.OwnerList is InterfaceVariableSymbolList;
            }
        }

		/// <summary>
		/// Gets parent pin as IVariable.
		/// </summary>
        public virtual IVariable ParentInterfacePin
        {
            get
            {
                // Returns null for variables that are not sub-pins.
                InterfaceVariableSymbolList sList = this.OwnerList as InterfaceVariableSymbolList;
                if (sList == null)
                    return null;
                return sList.Variable;
            }
        }

        /// <summary>
        /// Gets if an array variable may be connected to a scalar variable.
        /// </summary>
        protected virtual bool SupportsArrayTokenForConnectedScalar
        {
            get
            {
                // The base class refuses array-to-scalar connections; ValidateConnection reports
                // them unless a derived class returns true here.
                return false;
            }
        }

        /// <summary>
        /// Gets / sets information to weather this variable is a health variable.
        /// This member is part of ISubPinVariable implementation.
        /// </summary>
        public virtual bool iHealthConnection
        {
            get
            {
                // Never true in the base class, and the setter ignores its value. The
                // health-excluding walks skip nothing unless a derived class overrides this.
                return false;
            }
            set
            {

            }
        }
        #endregion

        /// <summary>
        /// Property info for Name that ties a rename to the connected variables. Before the change
        /// it snapshots which connections must be rewritten. After the change it rewrites them and
        /// returns their undo records. It asks the variable for a warning only when it is not
        /// inside a copy.
        /// </summary>
        public class RenamePropertyModifiableInfo : PropertyModifiableInfo
        {
            private Variable m_Variable;
            private IList<IVariable> m_PreRenameConnectedVariables;
            /// <summary>
            /// Set while the base class copies from another info, so BeforeModifyMessage returns
            /// null then instead of asking the variable, which would gather connections and may
            /// load demand-loaded objects.
            /// </summary>
            private bool m_AvoidBeforeModifyCallDuringConstruction = false;

            public RenamePropertyModifiableInfo(PropertyModifiableInfo info, Variable var)
                : base(info)
            {
                m_Variable = var;
                // The pre-change hook is fixed at construction. The post-change hook is attached
                // only once a snapshot finds connections.
                OnBeforeModify = OnPreModifyName;
            }

            protected override void InitFromOtherInfo(PropertyModifiableInfo src)
            {
                try
                {
                    // The flag is reset in finally, so an exception during the copy cannot leave
                    // the warning suppressed.
                    m_AvoidBeforeModifyCallDuringConstruction = true;
                    base.InitFromOtherInfo(src);
                }
                finally
                {
                    m_AvoidBeforeModifyCallDuringConstruction = false;
                }
            }

            public override PropertyModifiableInfo Clone()
            {
                try
                {
                    m_AvoidBeforeModifyCallDuringConstruction = true;
                    // The flag is raised on this source object while the new instance copies from
                    // it, so the copy's read of the source's message returns null.
                    return new RenamePropertyModifiableInfo(this, m_Variable);
                }
                finally
                {
                    m_AvoidBeforeModifyCallDuringConstruction = false;
                }
            }

            private void OnPreModifyName(object oldValue, object newValue, out IUndoRecord undo)
            {
                undo = null;
                // The snapshot is taken before the name changes, so OnPostModifyName works from
                // the variables that were connected under the old name.
                m_PreRenameConnectedVariables = m_Variable.GetListOfConnectedRenamableVariables();
                if (m_PreRenameConnectedVariables.Count > 0)
                {
                    // Once attached, the post hook stays on this info object for later renames,
                    // which then use their own fresh snapshots.
                    OnAfterModify = OnPostModifyName;
                }
            }

            private void OnPostModifyName(object oldValue, object newValue, out IUndoRecord undo)
            {
                // Forwards to the variable, which rewrites each snapshot variable's connection
                // string and returns a composite undo record.
                m_Variable.OnPostModifyName(m_PreRenameConnectedVariables, oldValue, newValue, out undo);
            }


            public override string BeforeModifyMessage
            {
                get
                {
                    if (m_AvoidBeforeModifyCallDuringConstruction)
                        return null;

                    return m_Variable.BeforeModifyMessage;
                }
            }

            public override MessageBoxButtons BeforeModifyMessageButtons
            {
                get
                {
                    // Same buttons as the variable's own BeforeModifyMessageButtons.
                    return MessageBoxButtons.AbortRetryIgnore;
                }
            }
        }

        /// <summary>
        /// Specialized variable that does not validate the name of the variable.
        /// This is used to tolerate special quote based variable names when pasting
        /// (and possibly creating) variables.
        /// </summary>
        class TolerantVariable : ConfigurableSymbol
        {
            /// <summary>
            /// Used only in SetConnection to check a connection name when there is no owner list
            /// yet. It accepts curly braces, and adds '.' to the valid name characters.
            /// </summary>
            protected override bool CurlyBracesAllowedInLibrary
            {
                get
                {
                    return true; //Used internally to tolerate locals with connections to EGD due to select paste 
                }
            }
            protected override string ValidNameCharacters
            {
                get
                {
                    return base.ValidNameCharacters + '.';
                }
            }
        }
    }
}

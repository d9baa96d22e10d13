/*
 * Tests Variable through its IVariable and ISymbol interfaces, on a stub device whose system
 * supplies the format specs, HMI resources, plant areas and alarm definitions the variable refers
 * to. The tests cover setters that check rights and kinds, connections that link, re-link and get
 * rewritten when the source is renamed, undo records built by PropertyModifiableInfo, XML
 * export/import and Clone, and the messages Validate writes into an ErrorContext. Helper methods
 * add global variables to the device's root list and turn resource names into the expected message
 * text. Several tests set the i-prefixed fields directly, bypassing the checking setters, to
 * create states that only validation catches.
 */
using System;
using System.IO;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	public class VariableTests
	{
		/// <summary>
		/// Each test gets a fresh system named "Sys" with one device "D". That is the "Sys" that
		/// appears in validation messages.
		/// </summary>
		private static StubDevice NewDevice()
		{
			return new StubSystem("Sys", Path.GetTempPath()).AddDevice("D");
		}

		/// <summary>Adds a global variable to the device's root list.</summary>
		private static T Add<T>(StubDevice device, T variable, int arrayLength = 0, string value = null) where T : Variable
		{
			// Global scope is set before the variable joins the list, because several checks
			// reject local variables.
			variable.iScope = Scope.GlobalScope;
			variable.iArrayLength = arrayLength;
			if (value != null)
				variable.iValue = value;
			device.RootList.Add(variable);
			return variable;
		}

		private static IFormatSpecification AddSpec(ISystem system, string name, double min, double max)
		{
			// Each call makes its own set and keys it by Description, so the spec and its set
			// share the name the caller passes. The measurement system is always "SI", with units
			// degC.
			FormatSpecificationSet set = new FormatSpecificationSet((FormatSpecificationSetList)system.FormatSpecificationSets);
			set.Description = name;
			return set.Add(name, "SI", "degC", min, max, 1);
		}

		/// <summary>
		/// Pass null to accept either result. On a mismatch the exception text lists the messages
		/// found, so a failing row shows why.
		/// </summary>
		private static ErrorContext Validate(Variable variable, bool? expected)
		{
			ErrorContext context = new ErrorContext();
			bool valid = variable.Validate(context);
			if (expected != null && valid != expected)
				throw new Exception("Validate gave " + valid + ": " + string.Join(" | ", context.Entries.Select(e => e.Message)));
			return context;
		}

		private static string Res(string name, params object[] args)
		{
			// The resource is looked up by name, so theory rows can name the message as a string
			// and pass its format arguments.
			return string.Format(SymbolConfigResources.ResourceManager.GetString(name), args);
		}

		private static string[] Messages(ErrorContext context)
		{
			return context.Entries.Select(e => e.Message).ToArray();
		}

		private static string BaseText(Action action)
		{
			return Assert.Throws<GEException>(action).ExceptionBaseText;
		}

		[Fact]
		public void DisplayFormatAndHmiSettingsAreChangedThroughIVariable()
		{
			StubDevice device = NewDevice();
			ISystem system = device.TheSystem;
			IFormatSpecification spec = AddSpec(system, "Temp", 0, 200);
			system.HmiResources.Add("Panel");
			((PlantAreas)system.PlantAreas).Areas.Add("Plant", null);
			// DataType.REAL is used directly here, while other tests parse type names.
			Variable v = Add(device, new Variable("T", DataType.REAL));
			IVariable iv = v;

			iv.FormatSpecification = "Temp";
			iv.DisplayLow = 10;
			iv.DisplayHigh = 110;
			// Explicit limits 10 and 110 give a range of 100. After the low is cleared to NaN,
			// HasDisplayLow is false and the range becomes 110.
			Assert.Equal(100, v.GetFormatSpecDisplayRange(spec));
			iv.DisplayLow = double.NaN;
			Assert.False(iv.HasDisplayLow);
			Assert.Equal(110, v.GetFormatSpecDisplayRange(spec));

			iv.Precision = 2;
			iv.Units = "degC";
			iv.PlantArea = "Plant";
			iv.HmiResource = "Panel";
			iv.EgdPage = "Page1";
			// 1000 is accepted and 1001 is refused with OpcSeverityValueOutOfRange, so
			// ActiveSeverity stays 0.
			iv.NormalSeverity = 1000;
			Assert.Equal(ExceptionResources.OpcSeverityValueOutOfRange, BaseText(() => iv.ActiveSeverity = 1001));
			((ISymbol)v).Value = "5";
			((ISymbol)v).Value = "7";

			// Setting Value twice leaves the first value, "5", as iPreviousInitialValue.
			Assert.Equal(new object[] { 2, "degC", "Plant", "Panel", "Page1", 1000u, 0u, "5" },
				new object[] { iv.Precision, iv.Units, iv.PlantArea, iv.HmiResource, iv.EgdPage, iv.NormalSeverity, iv.ActiveSeverity, v.iPreviousInitialValue });
			Assert.Equal(0, Validate(v, true).Errors);

			// Without the Edit right the setter throws PropertyNotModifiable and the units stay as
			// they were.
			device.GrantedRights.Remove(AccessRight.Edit);
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => iv.Units = "K"));
			Assert.Equal("degC", iv.Units);
		}

		/// <summary>
		/// An alarm definition the system does not know leaves the variable non-alarmed. A known
		/// analog definition makes it an analog alarm and clears its array length from 3 to 0. The
		/// reserved name "Not Alarmed" turns the alarm off and empties the class. A BOOL ignores
		/// the analog definition but takes "Alarmed".
		/// </summary>
		[Fact]
		public void AlarmDefinitionEventHoldAndDeadbandSettingsFollowTheSystemsChoices()
		{
			StubDevice device = NewDevice();
			device.TheSystem.AlarmDefinitions.Add("AnalogAlarmDefault");
			Variable level = Add(device, new Variable("Level", DataType.REAL), 3);
			IVariable iv = level;

			iv.AlarmDefinition = "NoSuchDefinition";
			Assert.False(iv.IsAlarm);
			iv.AlarmDefinition = "AnalogAlarmDefault";
			Assert.True(iv.IsAlarm);
			Assert.Equal(0, level.iArrayLength);
			Assert.True(level.IsAnalogAlarm);
			iv.AlarmClass = "alarm";
			iv.EnableHH = true;
			iv.LongTermDeadband = 2.5;
			iv.LongTermDeadbandDefinition = DeadbandDefinition.PercentOfRange;
			Assert.Equal(new object[] { "alarm", true, 2.5, DeadbandDefinition.PercentOfRange },
				new object[] { iv.AlarmClass, iv.EnableHH, iv.LongTermDeadband, iv.LongTermDeadbandDefinition });
			iv.AlarmDefinition = "Not Alarmed";
			Assert.False(iv.IsAlarm);
			Assert.Equal("", iv.AlarmClass);

			IVariable trip = Add(device, new Variable("Trip", DataType.BOOL));
			trip.AlarmDefinition = "AnalogAlarmDefault";
			Assert.False(trip.IsAlarm);
			trip.AlarmDefinition = "Alarmed";
			trip.AlarmOnZero = true;
			trip.IsEvent = true;
			trip.IsHold = true;
			Assert.True(trip.IsAlarm && trip.AlarmOnZero && trip.IsEvent && trip.IsHold);
			// A BOOL deadband of 2 is refused. 1 and -1 are accepted, and -1 reads back as stored.
			Assert.Equal(ExceptionResources.InvalidBoolVariableDeadBand, BaseText(() => trip.ShortTermDeadband = 2));
			trip.ShortTermDeadband = 1;
			trip.ShortTermDeadband = -1;
			Assert.Equal(-1.0, trip.ShortTermDeadband);
		}

		/// <summary>
		/// Connecting to a name that does not exist yet holds an undefined placeholder. Adding
		/// "Later" resolves it and records Child in Later's ChildConnections. A malformed element
		/// reference and a connection back to Child are refused, and the existing link is kept. An
		/// empty string disconnects from both sides.
		/// </summary>
		[Fact]
		public void ConnectionLinksDetachesRefusesAndRelinksAnUndefinedName()
		{
			StubDevice device = NewDevice();
			Variable child = Add(device, new Variable("Child", DataType.INT));
			IVariable ic = child;

			ic.Connection = "Later";
			Assert.True(ic.ConnectedVariable.IsUndefined);
			Variable later = Add(device, new Variable("Later", DataType.INT));
			Assert.Same(later, ic.ConnectedVariable);
			Assert.Equal(new IVariable[] { child }, later.ChildConnections);
			Assert.Same(later, ic.RootVariable);

			Assert.Equal(ExceptionResources.InvalidElementReference, BaseText(() => ic.Connection = "Later[x]"));
			Assert.Equal(ExceptionResources.RecursiveConnection, BaseText(() => ((IVariable)later).Connection = "Child"));
			Assert.Equal("Later", ic.Connection);

			ic.Connection = "";
			Assert.Null(ic.ConnectedVariable);
			Assert.Empty(later.ChildConnections);
			Assert.Equal("", ic.Connection);
		}

		/// <summary>
		/// Renaming the source through ISymbol rewrites every child connection, whether it is to
		/// the whole array or to one element, and the links stay on the same object.
		/// </summary>
		[Fact]
		public void RenameRewritesConnectedChildrenAndArrayLengthRecordsTheValueChange()
		{
			StubDevice device = NewDevice();
			Variable old = Add(device, new Variable("Old", DataType.INT), 3);
			IVariable child = Add(device, new StubControllerVariable("Child", DataType.INT));
			IVariable whole = Add(device, new Variable("Whole", DataType.INT));
			child.Connection = "Old[2]";
			whole.Connection = "Old";

			((ISymbol)old).Name = "New";
			Assert.Equal(new[] { "New[2]", "New" }, new[] { child.Connection, whole.Connection });
			Assert.Same(old, child.ConnectedVariable);

			// Setting iName between CheckModify and UpdateDiffs bypasses the setter. UpdateDiffs
			// then rewrites the connections and gathers one property change per child into a
			// multiple undo record.
			PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("Name", old);
			old.iName = "Newer";
			PropertyModifiableInfo.UpdateDiffs(info, device);
			Assert.Equal(new[] { "Newer[2]", "Newer" }, new[] { child.Connection, whole.Connection });
			Assert.Equal(new[] { "Connection:New[2]>Newer[2]", "Connection:New>Newer" },
				((UndoRecord_Multiple)info.UndoRecord).UndoRecords.Cast<UndoRecord_PropertyChange>()
					.Select(r => r.ChangedValues.Single()).Select(c => c.PropertyName + ":" + c.OldValue + ">" + c.NewValue));

			// ArrayLength runs its handlers through CheckModify and UpdateDiffs as its setter does.
			old.iValue = "1,2,3";
			PropertyModifiableInfo lengthInfo = PropertyModifiableInfo.CheckModify("ArrayLength", old);
			old.iArrayLength = 2;
			PropertyModifiableInfo.UpdateDiffs(lengthInfo, device);
			// Shrinking the length from 3 to 2 trims the value from "1,2,3" to "1,2". That change
			// is the record at index 1 of the multiple undo record.
			UndoRecord_PropertyChange.ChangedValue valueChange = ((UndoRecord_PropertyChange)((UndoRecord_Multiple)lengthInfo.UndoRecord).UndoRecords[1]).ChangedValues.Single();
			Assert.Equal(new object[] { "Value", "1,2,3", "1,2" }, new[] { valueChange.PropertyName, valueChange.OldValue, valueChange.NewValue });
		}

		// The last occurrence of the old name is rewritten, and only a local variable writes "L:".
		[Theory]
		[InlineData("Box", "X", Scope.GlobalScope, "Box.X", "Y", "Box.Y")]
		[InlineData(null, "Src", Scope.None, "Src", "Src2", "Src2")]
		public void RenameRewritesTheOldNameInTheChildsConnection(string list, string name, Scope scope, string connection, string newName, string expected)
		{
			StubDevice device = NewDevice();
			Variable source = new Variable(name, DataType.INT);
			source.iScope = scope;
			if (list == null)
				device.RootList.Add(source);
			else
				((SymbolList)device.RootList.AddList(list)).Add(source);
			IVariable child = Add(device, new Variable("Child", DataType.INT));
			child.Connection = connection;

			((ISymbol)source).Name = newName;

			Assert.Equal(expected, child.Connection);
			Assert.Same(source, child.ConnectedVariable);
		}

		/// <summary>
		/// With an alarm, a class, a spec, an HMI resource and a plant area that the system does
		/// not define, one message is written for each, in that order. Each message names "Sys",
		/// and every entry sits at the variable's own location.
		/// </summary>
		[Fact]
		public void ValidateReportsNamesTheSystemDoesNotDefineAtTheVariablesLocation()
		{
			StubDevice device = NewDevice();
			Variable v = Add(device, new Variable("Flow", DataType.REAL, "0"));
			Assert.Equal(0, Validate(v, true).Errors);

			v.iIsAlarm = true;
			v.iAlarmClass = "NoClass";
			v.iFormatSpecification = "NoSpec";
			v.iHmiResource = "NoRes";
			v.iPlantArea = "NoArea";
			ErrorContext context = Validate(v, false);

			Assert.Equal(new[] {
					Res("UndefinedAlarmClass", "NoClass", "Sys"),
					Res("UndefinedFormatSpecification", "NoSpec", "Sys"),
					Res("UndefinedHmiResource", "NoRes", "Sys"),
					Res("UndefinedPlantArea", "NoArea", "Sys") },
				context.Entries.Select(e => e.Message));
			Assert.All(context.Entries, e => Assert.Equal(v.Location, e.Location));
		}

		/// <summary>
		/// Search ignores case ("xres" finds "XRes") and adds v to the results once. Replace
		/// changes the spec, area, page and resource fields in a single property-change undo record
		/// whose old values follow that same order. The reported effect level is PROJECT.
		/// </summary>
		[Fact]
		public void SearchFindsAndReplaceChangesTheVariablesOwnFieldsInOneUndoRecord()
		{
			StubDevice device = NewDevice();
			Variable v = Add(device, new Variable("V", DataType.REAL));
			v.iFormatSpecification = "XSpec";
			v.iPlantArea = "XArea";
			v.iEgdPage = "XPage";
			v.iHmiResource = "XRes";
			SearchResults results = new SearchResults();

			Assert.True(v.Search("xres", HowToSearch.Contains, SearchOptions.None, results));
			Assert.False(v.Search("Nowhere", HowToSearch.Contains, SearchOptions.None, results));
			Assert.Equal(new object[] { v }, results.ToArray());

			IUndoRecord undo;
			ChangeEffectLevel effect;
			Assert.True(v.Replace("X", "Y", HowToSearch.Contains, SearchOptions.None, results, out undo, out effect));
			IVariable iv = v;
			Assert.Equal(new[] { "YSpec", "YArea", "YPage", "YRes" }, new[] { iv.FormatSpecification, iv.PlantArea, iv.EgdPage, iv.HmiResource });
			Assert.Equal(new[] { "XSpec", "XArea", "XPage", "XRes" },
				((UndoRecord_PropertyChange)undo).ChangedValues.Select(c => (string)c.OldValue));
			Assert.Equal(ChangeEffectLevel.PROJECT, effect);
		}

		/// <summary>Every setting of a variable, as one string; history = the values CopyFrom leaves out.</summary>
		private static string Settings(Variable v, bool history)
		{
			// The object array lists each field once and joins them with ";", so a single string
			// comparison covers them all. Attributes are written as name=value pairs joined by
			// "/".
			IVariable iv = v;
			object[] all = {
				v.iName, v.iDataType, v.iValue, v.DeviceName, v.iControlConstant, v.iFormatSpecification, v.iDisplayLow, v.iDisplayHigh,
				v.iPrecision, v.iUnits, v.iDisplayScreen, v.iAlarm, v.iAlarmOnZero, v.iAlarmClass, v.iEvent, v.iHold,
				v.iShortTermDeadband, v.iLongTermDeadband, v.iShortTermDeadbandDefinition, v.iLongTermDeadbandDefinition,
				v.iConnection, v.iEgdPage, v.HasHealth, v.iIsVirtualHmiPoint, v.iHmiResource, v.iPlantArea,
				v.iNormalSeverity, v.iActiveSeverity, v.iAlarmDefinition, v.iEnableBQ, v.iEnableHHH, v.iEnableHH, v.iEnableH,
				v.iEnableLLL, v.iEnableLL, v.iEnableL, v.iEnableRateFailure, v.iEnableDeviation,
				string.Join("/", v.iHasAttributes ? v.Attributes.Cast<IAttribute>().Select(a => a.Name + "=" + a.Value) : new string[0]),
				history ? v.iPreviousInitialValue + "|" + v.iOnlineInitialValue + "|" + v.iIsBrowseable : "" };
			return string.Join(";", all);
		}

		[Fact]
		public void ExportImportAndCloneKeepEverySetting()
		{
			Variable v = new Variable("Level", DataType.REAL);
			v.iValue = "1.5";
			// Setting the value twice makes iPreviousInitialValue "1.5", so the export must carry
			// a previous value that differs from the current one.
			v.iValue = "2.5";
			v.iOnlineInitialValue = "3";
			v.iIsBrowseable = false;
			v.DeviceName = "Dev";
			v.iControlConstant = ControlConstant.ControlConstantNoAccess;
			v.iFormatSpecification = "Temp";
			v.iDisplayLow = -1.25;
			v.iDisplayHigh = 99.5;
			v.iPrecision = 3;
			v.iUnits = "m";
			v.iDisplayScreen = "Main";
			v.iAlarm = 4;
			v.iAlarmOnZero = true;
			v.iAlarmClass = "alarm";
			v.iEvent = 5;
			v.iHold = 6;
			v.iShortTermDeadband = 0.5;
			v.iLongTermDeadband = 1.5;
			v.iShortTermDeadbandDefinition = DeadbandDefinition.PercentOfRange;
			v.iLongTermDeadbandDefinition = DeadbandDefinition.PercentOfRange;
			v.iConnection = "Source";
			v.iEgdPage = "Page1";
			v.HasHealth = true;
			v.iIsVirtualHmiPoint = true;
			v.iHmiResource = "Panel";
			v.iPlantArea = "Plant";
			v.iNormalSeverity = 100;
			v.iActiveSeverity = 900;
			v.iAlarmDefinition = "AnalogAlarmDefault";
			v.iEnableBQ = v.iEnableHHH = v.iEnableL = v.iEnableDeviation = true;
			((AttributeList)v.Attributes).Add(new SymAttribute("Tag", DataType.INT, "7"));

			StringWriter text = new StringWriter();
			// The writer is disposed before the text is read, so all of the output is in the
			// StringWriter by then.
			using (XmlTextWriterEx writer = new XmlTextWriterEx(text, true))
			{
				writer.Export(v, Variable.XmlElementName);
			}
			Variable imported = new Variable();
			new XmlTextReaderEx(new StringReader(text.ToString()), null).Import(imported);

			// The export round trip is compared including the history fields, while Clone is
			// compared without them.
			Assert.Equal(Settings(v, true), Settings(imported, true));
			Assert.Equal(Settings(v, false), Settings((Variable)v.Clone(), false));
		}

		// The prefix picks the kind, "[n]" the element, and the initial value comes through the link.
		[Theory]
		[InlineData("N:5", "N:5", -1, "5")]
		[InlineData("e:Red", "E:Red", -1, "")]
		[InlineData("G:Arr[1]", "Arr[1]", 1, "20")]
		[InlineData("X:Arr", "Arr", -1, "10,20,30")]
		[InlineData(" Src ", "Src", -1, "9")]
		public void ConnectionStringIsParsedByPrefixAndElementIndex(string connection, string expected, int index, string initialValue)
		{
			StubDevice device = NewDevice();
			Add(device, new Variable("Arr", DataType.INT), 3, "10,20,30");
			Add(device, new Variable("Src", DataType.INT, "9"));
			StubControllerVariable child = Add(device, new StubControllerVariable("C", DataType.INT));

			((IVariable)child).Connection = connection;

			Assert.Equal(new object[] { expected, index, initialValue },
				new object[] { ((IVariable)child).Connection, child.ConnectionIndex, child.iInitialValue });
		}

		[Theory]
		[InlineData(true, "Arr[x]", "InvalidElementReference")]
		[InlineData(true, "Arr[1][2]", "InvalidElementReference")]
		[InlineData(true, "Arr[70000]", "InvalidElementReference")]
		[InlineData(true, "L:Arr", "LocalConnectionLevel")]
		[InlineData(false, "N:5", "IllegalConnectionType")]
		[InlineData(false, "Arr[1]", "IllegalConnectionType")]
		public void ConnectionStringIsRefusedAndLeavesTheVariableUnconnected(bool elementVariable, string connection, string resource)
		{
			StubDevice device = NewDevice();
			Add(device, new Variable("Arr", DataType.INT), 3, "10,20,30");
			Variable child = Add(device, elementVariable ? new StubControllerVariable("C", DataType.INT) : new Variable("C", DataType.INT));

			Assert.Equal(ExceptionResources.ResourceManager.GetString(resource), BaseText(() => ((IVariable)child).Connection = connection));
			// The setter throws before linking, so the connection stays empty.
			Assert.Equal("", ((IVariable)child).Connection);
		}

		// On connections, the first row is the slip mended in ValidateConnection.
		[Theory]
		[InlineData(0, 3, "P[2]", true)]
		[InlineData(3, 3, "P[1]", false, "ArrayConnectionsCantHaveIndex", "C", "P")]
		[InlineData(0, 3, "P[5]", false, "ArrayIndexOutOfRange", "5")]
		[InlineData(0, 3, "P", false, "ConnectionIsArray", "P")]
		[InlineData(2, 3, "P", false, "ArrayLengthDoesNotMatch", "3", "P", "2", "C")]
		[InlineData(-1, 0, "P", false, "ConnectionNotArray", "P")]
		[InlineData(0, 0, "Nowhere", false, "UndefinedVariable", "Nowhere")]
		public void ValidateChecksTheConnectionsShapeAndTarget(int childLength, int targetLength, string connection, bool valid, params string[] expected)
		{
			StubDevice device = NewDevice();
			Add(device, new Variable("P", DataType.INT), targetLength, targetLength > 0 ? "1,2,3" : "1");
			StubControllerVariable child = Add(device, new StubControllerVariable("C", DataType.INT), childLength, childLength > 0 ? "1,2,3" : "1");
			((IVariable)child).Connection = connection;

			ErrorContext context = Validate(child, valid);

			Assert.Equal(expected.Length == 0 ? new string[0] : new[] { Res(expected[0], expected.Skip(1).ToArray()) }, Messages(context));
		}

		// The data types a connection may join.
		[Theory]
		[InlineData("INT", "INT", true)]
		[InlineData("DINT", "INT", false)]
		[InlineData("REAL", "ANY", true)]
		[InlineData("ANY_NUM", "DINT", true)]
		[InlineData("ANY_NUM", "BOOL", false)]
		public void ValidateReportsAConnectionBetweenIncompatibleTypes(string childType, string targetType, bool compatible)
		{
			StubDevice device = NewDevice();
			Add(device, new Variable("P", DataType.Parse(targetType), "1"));
			Variable child = Add(device, new Variable("C", DataType.Parse(childType), "1"));
			((IVariable)child).Connection = "P";

			ErrorContext context = Validate(child, compatible);

			Assert.Equal(compatible ? new string[0] : new[] { Res("IncompatibleType", "C", "P", childType, targetType) }, Messages(context));
		}

		// Each fault once, at the variable's location, with its message.
		[Theory]
		[InlineData("AlarmNotGlobal", "REAL")]
		[InlineData("EventNotGlobal", "BOOL")]
		[InlineData("HoldNotGlobal", "BOOL")]
		[InlineData("ConstantNotGlobal", "REAL")]
		[InlineData("EgdPageNotGlobal", "REAL")]
		[InlineData("EventNotBool", "REAL")]
		[InlineData("HoldNotBool", "REAL")]
		[InlineData("DisplayHighLessThanDisplayLow", "REAL")]
		[InlineData("DisplayLimitNotAnalog", "BOOL")]
		[InlineData("EntryLimitNotAnalog", "BOOL")]
		[InlineData("PrecisionNotAnalog", "BOOL")]
		[InlineData("LTDeabandMissingEgdPage", "BOOL")]
		[InlineData("IsOnEgdAndIsVirtual", "REAL")]
		[InlineData("InvalidSymbolName", "REAL")]
		public void ValidateReportsEachFaultOnceAtTheVariablesLocation(string fault, string type)
		{
			StubDevice device = NewDevice();
			// The reserved word "True" as a name triggers InvalidSymbolName. No row uses ANY, so
			// every variable here gets "1" as its value.
			Variable v = Add(device, new Variable(fault == "InvalidSymbolName" ? "True" : "V", DataType.Parse(type), type == "ANY" ? "" : "1"));
			// Every fault ending in "NotGlobal" also sets local scope, so only the scope rule is
			// broken.
			if (fault.EndsWith("NotGlobal"))
				v.iScope = Scope.LocalScope;
			switch (fault)
			{
				case "AlarmNotGlobal": v.iIsAlarm = true; break;
				case "EventNotGlobal": case "EventNotBool": v.iIsEvent = true; break;
				case "HoldNotGlobal": case "HoldNotBool": v.iIsHold = true; break;
				case "ConstantNotGlobal": v.iControlConstant = ControlConstant.ControlConstant; break;
				case "EgdPageNotGlobal": v.iEgdPage = "P"; break;
				// Equal display limits already count as high less than low.
				case "DisplayHighLessThanDisplayLow": v.iDisplayLow = 5; v.iDisplayHigh = 5; break;
				case "DisplayLimitNotAnalog": v.iDisplayHigh = 1; break;
				case "EntryLimitNotAnalog": v.iEntryHighLimit = 1; break;
				case "PrecisionNotAnalog": v.iPrecision = 2; break;
				case "LTDeabandMissingEgdPage": v.iLongTermDeadband = 1; break;
				case "IsOnEgdAndIsVirtual": v.iEgdPage = "P"; v.iIsVirtualHmiPoint = true; break;
			}

			ErrorContext context = Validate(v, false);

			Assert.Equal(new[] { Res(fault, v.iName) }, Messages(context));
			Assert.Equal(v.Location, context.Entries[0].Location);
		}

		// A control constant needs a value, or the variable fails validation.
		[Fact]
		public void ControlConstantWithoutAValueFailsValidation()
		{
			// ANY with an empty value gives the control constant nothing to hold.
			Variable v = Add(NewDevice(), new Variable("V", DataType.ANY, ""));
			v.iControlConstant = ControlConstant.ControlConstant;

			Assert.Equal(new[] { Res("ControlConstantInitialValueRequired", "V") }, Messages(Validate(v, false)));
		}

		// Deadbands against the display range (from the limits or the format specification) and the EGD page.
		[Theory]
		[InlineData(true, DeadbandDefinition.EngineeringUnits, 40, 0, 100, false, true, true)]
		[InlineData(true, DeadbandDefinition.EngineeringUnits, 60, 0, 100, false, true, false, "LTDeadbandGreaterThanRange")]
		[InlineData(true, DeadbandDefinition.EngineeringUnits, 60, double.NaN, double.NaN, true, true, true)]
		[InlineData(true, DeadbandDefinition.EngineeringUnits, 10, double.NaN, double.NaN, false, true, false, "LTDeadBandRequiresLow", "LTDeadBandRequiresHigh")]
		[InlineData(true, DeadbandDefinition.PercentOfRange, 60, 0, 100, false, true, false, "LTDeadbandPercentOfRangeGreaterThanRange")]
		[InlineData(true, DeadbandDefinition.PercentOfRange, 10, double.NaN, 100, false, true, false, "LTDeadBandPercentOfRangeRequiresLow")]
		[InlineData(true, DeadbandDefinition.EngineeringUnits, 10, 0, 100, false, false, false, "LTDeabandMissingEgdPage")]
		[InlineData(false, DeadbandDefinition.EngineeringUnits, 10, double.NaN, double.NaN, false, true, true)]
		[InlineData(false, DeadbandDefinition.PercentOfRange, 10, 0, double.NaN, false, true, false, "STDeadBandPercentOfRangeRequiresHigh")]
		[InlineData(false, DeadbandDefinition.PercentOfRange, 150, 0, 10, false, true, false, "STDeadbandPercentOfRangeGreaterThanRange")]
		[InlineData(false, DeadbandDefinition.PercentOfRange, 10, 0, 100, false, false, false, "STDeabandMissingEgdPage")]
		public void ValidateChecksDeadbandsAgainstRangeAndEgdPage(bool longTerm, DeadbandDefinition definition, double deadband, double low, double high, bool spec, bool egdPage, bool valid, params string[] expected)
		{
			StubDevice device = NewDevice();
			AddSpec(device.TheSystem, "Temp", 0, 200);
			IVariable v = Add(device, new Variable("V", DataType.REAL, "1"));
			v.DisplayLow = low;
			v.DisplayHigh = high;
			v.FormatSpecification = spec ? "Temp" : "";
			v.EgdPage = egdPage ? "P" : "";
			if (longTerm)
			{
				v.LongTermDeadbandDefinition = definition;
				v.LongTermDeadband = deadband;
			}
			else
			{
				v.ShortTermDeadbandDefinition = definition;
				v.ShortTermDeadband = deadband;
			}

			ErrorContext context = Validate((Variable)v, valid);

			Assert.Equal(expected.Select(r => Res(r, "V", deadband, high - low)), Messages(context));
		}

		// A BOOL deadband is 0 or 1, a negative one clears it; other types take any value.
		[Theory]
		[InlineData("BOOL", 1, 1)]
		[InlineData("BOOL", 1.5, double.NaN)]
		[InlineData("BOOL", -0.5, -1)]
		[InlineData("REAL", 2, 2)]
		public void DeadbandOfABoolIsAtMostOne(string type, double deadband, double stored)
		{
			IVariable v = Add(NewDevice(), new Variable("V", DataType.Parse(type)));
			if (double.IsNaN(stored))
			{
				Assert.Equal(ExceptionResources.InvalidBoolVariableDeadBand, BaseText(() => v.LongTermDeadband = deadband));
				// The refused set leaves the initial value, which the test expects to be -1.
				stored = -1;
			}
			else
				v.LongTermDeadband = deadband;

			Assert.Equal(stored, v.LongTermDeadband);
		}

		// Settings a variable's kind does not allow are refused under change tracking.
		[Theory]
		[InlineData("REAL", "EnableHH")]
		[InlineData("REAL", "IsEvent")]
		[InlineData("REAL", "AlarmDefinition")]
		[InlineData("BOOL", "AlarmOnZero")]
		[InlineData("BOOL", "ShortTermDeadbandDefinition")]
		public void SettingTheVariablesKindDoesNotAllowIsRefused(string type, string property)
		{
			StubDevice device = NewDevice();
			// The device says it has no analog alarms, so REAL alarm settings such as EnableHH and
			// AlarmDefinition are refused. IsEvent is refused on a REAL. On a BOOL with no alarm
			// set, AlarmOnZero and a deadband definition are refused.
			device.SupportsAnalogAlarms = false;
			IVariable v = Add(device, new Variable("V", DataType.Parse(type)));
			Action set;
			switch (property)
			{
				case "EnableHH": set = () => v.EnableHH = true; break;
				case "IsEvent": set = () => v.IsEvent = true; break;
				case "AlarmDefinition": set = () => v.AlarmDefinition = "Not Alarmed"; break;
				case "AlarmOnZero": set = () => v.AlarmOnZero = true; break;
				default: set = () => v.ShortTermDeadbandDefinition = DeadbandDefinition.PercentOfRange; break;
			}

			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(set));
		}
	}
}

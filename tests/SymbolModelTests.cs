/*
 * Tests for the symbol model itself: naming rules, list keys and membership, renames, access
 * checks on edits, property-modifiable info, enumerations, array attributes, validation, cloning,
 * undefined variables and interface-variable wrappers. Most tests build a free-standing
 * RootSymbolList tree. Tests that need access rights attach symbols to a stub device from
 * NewDevice and remove rights from its GrantedRights. Errors are checked through BaseText, which
 * compares the unformatted base text with an ExceptionResources string. The one test that changes
 * the static Symbol.AlternateLanguage restores it in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Config.Symbols;
using QuataTro.Config.Symbols.Stubs;
using QuataTro.Util;
using Xunit;

namespace QuataTro.Config.Symbols.Tests
{
	public class SymbolModelTests
	{
		/// <summary>
		/// A stub device that also implements IComboDevice. A symbol added to it gets different
		/// property info; see PromptForInput in AttributeListJoinsItsOwnerAndBoolAttributesRead.
		/// </summary>
		private class ComboDevice : StubDevice, IComboDevice
		{
			public ComboDevice(StubSystem system) : base(system, "Combo") {}
		}

		private static StubDevice NewDevice()
		{
			// Each call makes a new system, so removing rights in one test cannot affect a device
			// in another.
			return new StubSystem("Sys", Path.GetTempPath()).AddDevice("C1");
		}

		private static string BaseText(Action action)
		{
			// Assert.Throws requires exactly GEException, not a subtype. The base text is returned
			// so it can be compared with the resource string without the formatted arguments.
			return Assert.Throws<GEException>(action).ExceptionBaseText;
		}

		[Fact]
		public void TreeFindsByDottedNameAndRemoveClearsAndDetaches()
		{
			RootSymbolList root = new RootSymbolList();
			SymbolList tank = (SymbolList)root.AddList("Tank1");
			Symbol level = new Symbol("Level");
			tank.Add(level);
			tank.Add(new Symbol("Temp"));

			// A dotted path from the root reaches a symbol inside a nested list, and ToString
			// gives the same full name.
			Assert.Same(level, root["Tank1.Level"]);
			Assert.Equal("Tank1.Level", level.ToString());
			Assert.Equal("Tank1.Level", level.iFullName);
			Assert.Same(root, level.RootList);
			// "level" differs from "Level" only in case, yet it is refused as a name already in
			// use.
			Assert.Equal(ExceptionResources.AddNameInUse, BaseText(() => tank.Add(new Symbol("level"))));

			// Removing a list also empties it and detaches its children from the root.
			root.Remove("Tank1");
			Assert.Null(root["Tank1"]);
			Assert.Empty(tank);
			Assert.Null(level.RootList);
		}

		[Fact]
		public void TypedListsRefuseOtherSymbolsAndFlatListKeysByFullName()
		{
			// Typed lists refuse a plain Symbol with a fatal exception rather than a GEException.
			Assert.Throws<GEFatalException>(() => new VariableList().Add(new Symbol("x")));
			Assert.Throws<GEFatalException>(() => new EnumerationList().Add(new Symbol("x")));
			Assert.Throws<GEFatalException>(() => new AttributeList().Add(new Symbol("x")));

			RootSymbolList root = new RootSymbolList();
			SymbolList tank = (SymbolList)root.AddList("Tank1");
			Symbol level = new Symbol("Level");
			tank.Add(level);
			FlatSymbolList flat = new FlatSymbolList();
			flat.Add(level);
			// A flat list keys entries by full name, so the short name is not found.
			Assert.True(flat.Contains("Tank1.Level"));
			Assert.False(flat.Contains("Level"));

			// Clear on the root also empties the nested list and detaches its symbols.
			root.Clear();
			Assert.Empty(root);
			Assert.Empty(tank);
			Assert.Null(level.RootList);
		}

		[Theory]
		[InlineData("", "BlankName")]
		[InlineData("a b", "InvalidCharacterInName")]
		[InlineData("123", "NameNotNumber")]
		public void SymbolNameRulesRefuse(string name, string resource)
		{
			// Attribute arguments must be constants, so the resource name arrives as a string and
			// its static property is read by reflection.
			string expected = (string)typeof(ExceptionResources).GetProperty(resource).GetValue(null, null);
			Assert.Equal(expected, BaseText(() => new Symbol(name)));
		}

		[Fact]
		public void InvalidCharacterNamesTheCharacter()
		{
			GEException ex = Assert.Throws<GEException>(() => new Symbol("a b"));
			// The formatted message includes both the rejected name and the offending character,
			// here a space.
			Assert.Equal(string.Format(ExceptionResources.InvalidCharacterInName, "a b", ' '), ex.Message);
		}

		[Fact]
		public void EnumerationAndUndefinedVariableNamesHaveTheirOwnRules()
		{
			// Enumeration names can be number-like or made of symbols, unlike Symbol names such as
			// "123" above.
			Assert.Equal("2.5", new Enumeration("2.5").iName);
			Assert.Equal("<=>", new Enumeration("<=>").iName);
			Enumeration two = new Enumeration("2");
			// An enumeration whose name looks like a number refuses a value that differs from it;
			// the value stays empty.
			Assert.Equal(ExceptionResources.EnumValueWhereNameLooksLikeNumber, BaseText(() => two.iValue = "3"));
			Assert.Equal("", two.iValue);
			// "2.0" is accepted for the name "2" where "3" was refused.
			two.iValue = "2.0";
			Assert.Equal("2.0", two.iValue);

			FlatSymbolList undefined = new FlatSymbolList();
			// Undefined variables keep dotted and braced names as given, while a Variable refuses
			// the braced name.
			Assert.Equal("a.b", new UndefinedVariable("a.b", undefined).iName);
			Assert.Equal("x{y.z}", new UndefinedVariable("x{y.z}", undefined).iName);
			Assert.Equal(ExceptionResources.InvalidCharacterInName, BaseText(() => new Variable("x{y.z}")));
		}

		[Fact]
		public void RenameRekeysTheOwnerAndChildFullNames()
		{
			RootSymbolList root = new RootSymbolList();
			SymbolList tank = (SymbolList)root.AddList("Tank1");
			Symbol level = new Symbol("A");
			tank.Add(level);

			((ISymbol)level).Name = "B";
			// A rename re-keys the owning list: the new key finds the symbol and the old one is
			// gone.
			Assert.Same(level, tank["B"]);
			Assert.Null(tank["A"]);

			((ISymbol)tank).Name = "Tank2";
			Assert.Same(tank, root["Tank2"]);
			Assert.Null(root["Tank1"]);
			// Renaming a list changes the full names of its children.
			Assert.Equal("Tank2.B", level.iFullName);
		}

		[Fact]
		public void RenameToATakenNameRollsBack()
		{
			RootSymbolList root = new RootSymbolList();
			SymbolList tank = (SymbolList)root.AddList("Tank1");
			root.AddList("Tank2");
			Symbol a = new Symbol("A");
			tank.Add(a);
			tank.Add(new Symbol("B"));

			// "b" clashes with "B" ignoring case, so the rename is refused and rolled back: name
			// and key are both unchanged.
			Assert.Equal(ExceptionResources.AddNameInUse, BaseText(() => ((ISymbol)a).Name = "b"));
			Assert.Equal("A", a.iName);
			Assert.Same(a, tank["A"]);

			// The same rollback applies to a list renamed to "TANK2".
			Assert.Equal(ExceptionResources.AddNameInUse, BaseText(() => ((ISymbol)tank).Name = "TANK2"));
			Assert.Equal("Tank1", tank.iName);
			Assert.Same(tank, root["Tank1"]);
		}

		[Fact]
		public void VariableRenameRunsUnderTheAccessCheck()
		{
			StubDevice device = NewDevice();
			Variable a = new Variable("A", DataType.INT);
			device.RootList.Add(a);
			// A variable's Name info is a dedicated rename type, and the rename below goes through
			// it.
			Assert.IsType<Variable.RenamePropertyModifiableInfo>(a.GetPropertyModifiableInfo("Name", true));
			((ISymbol)a).Name = "B";
			Assert.Same(a, device.RootList["B"]);

			// Without Edit, a rename is refused, and the name and key stay as they were.
			device.GrantedRights.Remove(AccessRight.Edit);
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => ((ISymbol)a).Name = "C"));
			Assert.Equal("B", a.iName);
			Assert.Same(a, device.RootList["B"]);
		}

		[Fact]
		public void EditsRunUnderTheDevicesAccessRights()
		{
			StubDevice device = NewDevice();
			SymAttribute attr = new SymAttribute("Level", DataType.INT, "1");
			device.RootList.Add(attr);

			((ISymbol)attr).Value = "2";
			((IConfigurableSymbol)attr).DataType = DataType.REAL;
			((IConfigurableSymbol)attr).EntryHighLimit = 10.0;
			// With the device's default rights, value, data type and limit edits all take effect.
			Assert.Equal("2", attr.iValue);
			Assert.Equal(DataType.REAL, attr.iDataType);
			Assert.Equal(10.0, attr.iEntryHighLimit);

			// Removing both rights makes value, type and array-length edits throw, and each field
			// keeps its earlier value; ArrayLength stays 0.
			device.GrantedRights.Remove(AccessRight.CHANGE_VALUE);
			device.GrantedRights.Remove(AccessRight.Edit);
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => ((ISymbol)attr).Value = "3"));
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => ((IConfigurableSymbol)attr).DataType = DataType.INT));
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => ((IConfigurableSymbol)attr).ArrayLength = 2));
			Assert.Equal("2", attr.iValue);
			Assert.Equal(DataType.REAL, attr.iDataType);
			Assert.Equal(0, attr.iArrayLength);
		}

		[Fact]
		public void SymbolInfoGivesLevelsRightsAndConverters()
		{
			Symbol free = new Symbol("Free");
			// The symbol is on no device, so its info has no device rights to consult.
			PropertyModifiableInfo value = free.GetPropertyModifiableInfo("Value", false);
			Assert.Equal(Modifiable.READ_WRITE, value.Modifiable);
			Assert.Equal(ChangeEffectLevel.DOWNLOAD, value.ChangeLevel);
			Assert.Equal(AccessRight.CHANGE_VALUE, value.Access);
			Assert.IsType<SymbolValueCulturallyAwareConverter>(value.CustomTypeConverter);
			Assert.Equal(ChangeEffectLevel.PROJECT, free.GetPropertyModifiableInfo("Description", false).ChangeLevel);
			// Name is left out of multiple selection.
			Assert.False(free.GetPropertyModifiableInfo("Name", false).VisibleInMultipleSelect);
			Assert.Equal("Unrecognized property Bogus",
				Assert.Throws<GEFatalException>(() => free.GetPropertyModifiableInfo("Bogus", false)).Message);

			StubDevice device = NewDevice();
			Symbol locked = new Symbol("Locked");
			device.RootList.Add(locked);
			device.GrantedRights.Remove(AccessRight.CHANGE_VALUE);
			// On the device without CHANGE_VALUE, Value becomes NONE. The same call for the free
			// symbol stays READ_WRITE.
			Assert.Equal(Modifiable.NONE, locked.GetPropertyModifiableInfo("Value", true).Modifiable);
			Assert.Equal(Modifiable.READ_WRITE, free.GetPropertyModifiableInfo("Value", true).Modifiable);
		}

		[Fact]
		public void DescriptionAltIsHiddenWithoutAnAlternateLanguage()
		{
			Symbol sym = new Symbol("S");
			// AlternateLanguage is static, so it is saved and restored in finally to keep it from
			// leaking into other tests when an assert fails.
			CultureInfo saved = Symbol.AlternateLanguage;
			try
			{
				Symbol.AlternateLanguage = null;
				// With no alternate language, DescriptionAlt is hidden.
				Assert.False(sym.GetPropertyModifiableInfo("DescriptionAlt", false).Visible);
				Symbol.AlternateLanguage = new CultureInfo("de");
				PropertyModifiableInfo alt = sym.GetPropertyModifiableInfo("DescriptionAlt", false);
				Assert.True(alt.Visible);
				Assert.Equal(GlobalResources.Description, alt.Clone().Category);
				// Once a language is set, the display name is built from that language's
				// DisplayName, and the category is Description.
				Assert.Equal(string.Format(GlobalResources.xDescription, Symbol.AlternateLanguage.DisplayName), alt.DisplayName);
			}
			finally
			{
				Symbol.AlternateLanguage = saved;
			}
		}

		[Fact]
		public void IntrinsicHmiResourceLocksItsNameAndDescription()
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			HmiResources resources = (HmiResources)sys.HmiResources;
			// The XML import creates "Alarm" as intrinsic and "Pump" as ordinary.
			new XmlTextReaderEx(new StringReader("<HmiResources><HmiResource Name=\"Alarm\" IsIntrinsic=\"true\"/><HmiResource Name=\"Pump\"/></HmiResources>"), null).Import(resources);
			HmiResource alarm = (HmiResource)resources["Alarm"];

			// For the intrinsic resource, Name and Description report Create, and a rename throws
			// PropertyNotModifiable.
			Assert.Equal(Modifiable.Create, alarm.GetPropertyModifiableInfo("Name", true).Modifiable);
			Assert.Equal(Modifiable.Create, alarm.GetPropertyModifiableInfo("Description", true).Modifiable);
			Assert.Equal(ExceptionResources.PropertyNotModifiable, BaseText(() => ((IHmiResource)alarm).Name = "Other"));
			// The ordinary resource renames, and the lower-case lookup "fan" finds it under its
			// new key.
			resources["Pump"].Name = "Fan";
			Assert.NotNull(resources["fan"]);
		}

		[Fact]
		public void ConfigurableInfoHidesLimitsAndOffersChoices()
		{
			SymAttribute num = new SymAttribute("N", DataType.INT);
			// For an INT attribute, the low limit is visible, has level DownloadOnly and turns a
			// blank entry into NaN.
			PropertyModifiableInfo low = num.GetPropertyModifiableInfo("EntryLowLimit", true);
			Assert.True(low.Visible);
			Assert.Equal(ChangeEffectLevel.DownloadOnly, low.ChangeLevel);
			Assert.True(((DoubleConverterEx)low.CustomTypeConverter).ConvertBlankToNan);
			Assert.Equal(ChangeEffectLevel.Structural, num.GetPropertyModifiableInfo("ArrayValues", true).ChangeLevel);
			Assert.Equal(AccessRight.Settable, num.GetPropertyModifiableInfo("ArrayValues", true).Access);
			Assert.Equal(Modifiable.ModeAndReadOnly, num.GetPropertyModifiableInfo("IsArray", true).Modifiable);

			// The DataType converter offers "LREAL" but is not exclusive, so values outside its
			// list may also be entered.
			DataTypeConverter types = (DataTypeConverter)num.GetPropertyModifiableInfo("DataType", true).CustomTypeConverter;
			Assert.Contains("LREAL", types.GetStandardValues(null).Cast<string>());
			Assert.False(types.GetStandardValuesExclusive(null));

			// Entry limits are hidden for a BOOL attribute, and also once an attribute has
			// enumerations.
			Assert.False(new SymAttribute("B", DataType.BOOL).GetPropertyModifiableInfo("EntryHighLimit", true).Visible);
			num.iEnumerations.Add("On");
			Assert.False(num.GetPropertyModifiableInfo("EntryHighLimit", true).Visible);
			StringSelectConverter choices = (StringSelectConverter)num.GetPropertyModifiableInfo("Value", true).CustomTypeConverter;
			// With enumerations, Value offers an empty choice followed by the enumeration names. A
			// plain Symbol keeps the culture-aware converter.
			Assert.Equal(new[] { "", "On" }, choices.GetStandardValues(null).Cast<string>());
			Assert.IsType<SymbolValueCulturallyAwareConverter>(new Symbol("S").GetPropertyModifiableInfo("Value", true).CustomTypeConverter);
		}

		[Fact]
		public void EnumerationValuesRoundTripAndGiveTheInitialValue()
		{
			string sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			SymAttribute attr = new SymAttribute("Mode", DataType.INT, "On");
			((EnumerationList)attr.iEnumerations).Add("Off", "0").Description = "stopped" + sep + " idle";
			((EnumerationList)attr.iEnumerations).Add("On", "1").DescriptionAlt = "l\"auf\"";

			// Each enumeration gives four fields: name, value, description and alternate
			// description. A field that contains the separator is quoted, and inner quotes are
			// doubled. Off therefore gives Off, 0, "stopped<sep> idle" and an empty alternate; On
			// gives On, 1, an empty description and "l""auf""".
			string text = attr.iEnumerationValues;
			Assert.Equal("Off" + sep + "0" + sep + "\"stopped" + sep + " idle\"" + sep
				+ sep + "On" + sep + "1" + sep + sep + "\"l\"\"auf\"\"\"", text);

			// Feeding the text back rebuilds the same enumerations, including the separator inside
			// the description.
			attr.iEnumerationValues = text;
			Assert.Equal(text, attr.iEnumerationValues);
			Assert.Equal("stopped" + sep + " idle", attr.iEnumerations["Off"].Description);
			// The attribute's value "On" maps through its enumeration to the initial value "1",
			// which NumValue reads as 1.0.
			Assert.Equal("1", attr.iInitialValue);
			Assert.Equal(1.0, attr.NumValue);

			// Clearing the text removes all enumerations, and the initial value falls back to the
			// raw "On".
			attr.iEnumerationValues = "";
			Assert.False(attr.iHasEnumerations);
			Assert.Equal("On", attr.iInitialValue);
		}

		[Fact]
		public void EnumerationValuesSortTextuallyByValueThenName()
		{
			SymAttribute attr = new SymAttribute("Mode", DataType.INT);
			((EnumerationList)attr.iEnumerations).Add("B", "2");
			((EnumerationList)attr.iEnumerations).Add("A", "10");
			((EnumerationList)attr.iEnumerations).Add("C", "2");
			string sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			string[] fields = CsvFileReader.CsvSplit(attr.iEnumerationValues, sep);
			// Sorting compares values as text, so "10" comes before "2". B and C tie on "2" and
			// are then ordered by name. With four fields per entry, the names sit at indexes 0, 4
			// and 8.
			Assert.Equal(new[] { "A", "B", "C" }, new[] { fields[0], fields[4], fields[8] });
		}

		[Fact]
		public void RejectedEnumerationValueLeavesNoEntry()
		{
			RootSymbolList owner = new RootSymbolList();
			EnumerationList list = new EnumerationList("Choices", owner);
			// After its first entry, the list appears in its owner under its own name.
			list.Add("1", "1");
			Assert.Same(list, owner["Choices"]);
			// Value "3" for name "2" breaks the number-like name rule, and the failed Add leaves
			// nothing behind.
			Assert.Throws<GEException>(() => list.Add("2", "3"));
			Assert.Null(list["2"]);
			Assert.Single(list);
		}

		[Fact]
		public void AttributeListJoinsItsOwnerAndBoolAttributesRead()
		{
			RootSymbolList owner = new RootSymbolList();
			AttributeList attrs = new AttributeList("Attrs", owner);
			// After Add, the list sits in its owner, and lookup ignores case ("A" finds "a").
			IAttribute a = attrs.Add("a");
			Assert.Same(attrs, owner["Attrs"]);
			Assert.Same(a, attrs["A"]);

			SymAttribute flag = new SymAttribute("Flag", DataType.BOOL, "true");
			// A BOOL attribute with "true" reads as true, as 1.0 and as the text "true".
			Assert.True(flag.BoolValue);
			Assert.Equal(1.0, flag.NumValue);
			Assert.Equal("true", flag.StringValue);
			Assert.Equal(Modifiable.Create, flag.GetPropertyModifiableInfo("BoolValue", true).Modifiable);
			Assert.True(flag.GetPropertyModifiableInfo("PromptForInput", true).Visible);
			ComboDevice combo = new ComboDevice(new StubSystem("Sys", Path.GetTempPath()));
			combo.RootList.Add(flag);
			// On a combo device, PromptForInput is hidden.
			Assert.False(flag.GetPropertyModifiableInfo("PromptForInput", true).Visible);

			// Removing the last attribute takes the list out of its owner again.
			attrs.Remove("a");
			Assert.Null(owner["Attrs"]);
		}

		// A named list that emptied re-joins its owner on its next first item,
		// and a rename of its only item keeps it there.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void NamedListThatEmptiedReJoinsItsOwner(bool enumerations)
		{
			RootSymbolList owner = new RootSymbolList();
			SymbolList map = enumerations ? (SymbolList)new EnumerationList("Map", owner) : new AttributeList("Map", owner);
			// Each item has the type its list accepts, since typed lists refuse other symbols.
			Func<string, Symbol> item = name => enumerations ? (Symbol)new Enumeration(name) : new SymAttribute(name);
			map.Add(item("a"));
			map.Remove("a");
			Symbol b = item("b");
			map.Add(b);
			Assert.Same(map, owner["Map"]);

			((ISymbol)b).Name = "c";
			Assert.Same(map, owner["Map"]);
			Assert.Same(b, map["c"]);
		}

		[Fact]
		public void BadAttributeReadsThrow()
		{
			// BoolValue on an INT attribute and on a BOOL holding "x" throw different
			// GEExceptions. NumValue on the bad BOOL throws a plain FormatException instead.
			Assert.Equal(ExceptionResources.AttributeNotBool, BaseText(() => { bool b = new SymAttribute("N", DataType.INT, "1").BoolValue; }));
			SymAttribute bad = new SymAttribute("F", DataType.BOOL, "x");
			Assert.Equal(ExceptionResources.InvalidValueForBoolAttribute, BaseText(() => { bool b = bad.BoolValue; }));
			Assert.Throws<FormatException>(() => bad.NumValue);
			Assert.Equal(2.5, new SymAttribute("R", DataType.REAL, "2.5").NumValue);
		}

		[Fact]
		public void ArrayLengthRepadsOrCutsTheValue()
		{
			SymAttribute attr = new SymAttribute("Arr", DataType.INT);
			attr.iArrayLength = 3;
			attr.iArrayValues = new[] { "1", "2", "3" };
			// Array elements are joined with commas into the single value string.
			Assert.Equal("1,2,3", attr.iValue);
			Assert.True(attr.iIsArray);

			// Growing the array pads it with empty elements ("1,2,3,"), and shrinking it cuts from
			// the end.
			attr.iArrayLength = 4;
			Assert.Equal("1,2,3,", attr.iValue);
			Assert.Equal(new[] { "1", "2", "3", "" }, attr.iArrayValues);
			attr.iArrayLength = 2;
			Assert.Equal("1,2", attr.iValue);
		}

		[Theory]
		[InlineData(70000)]
		[InlineData(-2)]
		public void ArrayLengthOutOfRangeThrows(int length)
		{
			SymAttribute attr = new SymAttribute("Arr", DataType.INT, "5");
			// Both lengths are refused, and length and value stay unchanged.
			Assert.Equal(ExceptionResources.InvalidArrayLength, BaseText(() => attr.iArrayLength = length));
			Assert.Equal(0, attr.iArrayLength);
			Assert.Equal("5", attr.iValue);
		}

		[Fact]
		public void ArrayElementWithACommaThrows()
		{
			SymAttribute attr = new SymAttribute("Arr", DataType.INT);
			attr.iArrayLength = 2;
			// An element containing a comma is refused, since the comma separates elements in the
			// value.
			Assert.Equal(ExceptionResources.InvalidCharacter, BaseText(() => attr.iArrayValues = new[] { "1,5", "2" }));
		}

		[Fact]
		public void ValidateReportsEveryFaultAtTheSymbolsLocation()
		{
			StubDevice device = NewDevice();
			SymAttribute attr = new SymAttribute("Level", DataType.INT, "200");
			device.RootList.Add(attr);
			// The low limit is set above the high limit, the value 200 lies above the high limit,
			// and one enumeration has the value "x".
			attr.iEntryLowLimit = 150;
			attr.iEntryHighLimit = 100;
			((EnumerationList)attr.iEnumerations).Add("Bad", "x");
			ErrorContext context = new ErrorContext();

			// Validation carries on after the first fault and reports three, each as a
			// PropertyError at the symbol's location.
			Assert.False(attr.Validate(context));
			Assert.Equal(3, context.Errors);
			foreach (ErrorContext.ErrorEntry entry in context.Entries)
			{
				Assert.Equal(ErrorType.PropertyError, entry.ErrorType);
				Assert.Equal(attr.Location, entry.Location);
			}
			Assert.Equal(SymbolConfigResources.EntryLowLessThanEntryHigh, context.Entries[0].Message);
			// The third entry reports that the high limit 100 is exceeded.
			Assert.Equal(string.Format(ExceptionResources.EntryHighLimitExceeded, 100.0), context.Entries[2].Message);
		}

		[Fact]
		public void ValidateReportsTypeElementsAndLimitsThatDoNotFit()
		{
			SymAttribute untyped = new SymAttribute("U");
			ErrorContext context = new ErrorContext();
			Assert.False(untyped.Validate(context));
			// A type that was never set is reported under the name "UNDEFINED".
			Assert.Equal(string.Format(SymbolConfigResources.InvalidDataType, "UNDEFINED"), context.Entries[0].Message);

			SymAttribute reversed = new SymAttribute("R", DataType.INT, "{x}");
			reversed.iEntryLowLimit = 5;
			reversed.iEntryHighLimit = 0;
			context = new ErrorContext();
			Assert.False(reversed.Validate(context));
			// With reversed limits, only the limit fault is reported. The off-device "{x}" value
			// adds no fault, as the next test shows.
			Assert.Equal(new[] { SymbolConfigResources.EntryLowLessThanEntryHigh }, context.Entries.Select(e => e.Message));

			SymAttribute arr = new SymAttribute("A", DataType.SINT);
			arr.iArrayLength = 3;
			arr.iValue = "1,zz,300";
			arr.iEntryHighLimit = 1000;
			context = new ErrorContext();
			Assert.False(arr.Validate(context));
			// An array of three elements with these values and this high limit yields three faults
			// from one Validate call.
			Assert.Equal(3, context.Errors);
		}

		[Fact]
		public void SubstitutionValueIsDeferredOnlyWithoutADevice()
		{
			SymAttribute free = new SymAttribute("S", DataType.INT, "{x}");
			// Off a device, a braced value passes validation.
			Assert.True(free.Validate(new ErrorContext()));

			StubDevice device = NewDevice();
			SymAttribute bound = new SymAttribute("S", DataType.INT, "{x}");
			device.RootList.Add(bound);
			ErrorContext context = new ErrorContext();
			Assert.False(bound.Validate(context));
			// On a device, the same value is reported as one fault.
			Assert.Equal(1, context.Errors);
		}

		[Fact]
		public void CloneCopiesFieldsWithoutOwnerAndWithIndependentEnumerations()
		{
			RootSymbolList root = new RootSymbolList();
			SymAttribute src = new SymAttribute("Src", DataType.INT);
			root.Add(src);
			((ISymbol)src).Description = "d";
			src.iScope = Scope.Global;
			src.iArrayLength = 2;
			src.iValue = "1,2";
			src.iAccess = Access.ReadWrite;
			src.iEntryLowLimit = 0;
			src.iEntryHighLimit = 9;
			((EnumerationList)src.iEnumerations).Add("On", "1");

			// Clone copies every field set above but leaves the copy with no root list.
			SymAttribute copy = (SymAttribute)src.Clone();
			Assert.Equal("Src", copy.iName);
			Assert.Equal("d", copy.iDescription);
			Assert.Equal(Scope.Global, copy.iScope);
			Assert.Equal("1,2", copy.iValue);
			Assert.Equal(DataType.INT, copy.iDataType);
			Assert.Equal(2, copy.iArrayLength);
			Assert.Equal(Access.ReadWrite, copy.iAccess);
			Assert.Equal(0.0, copy.iEntryLowLimit);
			Assert.Equal(9.0, copy.iEntryHighLimit);
			Assert.Null(copy.RootList);
			// Enumerations are copied as separate objects, so changing the copy's value leaves the
			// source unchanged.
			Assert.NotSame(src.iEnumerations["On"], copy.iEnumerations["On"]);
			copy.iEnumerations["On"].Value = "5";
			Assert.Equal("1", src.iEnumerations["On"].Value);
		}

		[Fact]
		public void ListAndEnumerationClonesAreShallow()
		{
			RootSymbolList root = new RootSymbolList();
			SymbolList tank = (SymbolList)root.AddList("Tank1");
			tank.Add(new Symbol("Level"));
			((ISymbol)tank).Description = "tank";

			// A list clone copies name and description but no children, and a FlatSymbolList
			// clones to its own type.
			SymbolList copy = (SymbolList)tank.Clone();
			Assert.Equal("Tank1", copy.iName);
			Assert.Equal("tank", copy.iDescription);
			Assert.Empty(copy);
			Assert.Null(copy.RootList);
			Assert.IsType<FlatSymbolList>(new FlatSymbolList("F").Clone());

			Enumeration on = new Enumeration("On");
			on.iValue = "1";
			Enumeration onCopy = (Enumeration)on.Clone();
			// An enumeration clone keeps both name and value.
			Assert.Equal("1", onCopy.iValue);
			Assert.Equal("On", onCopy.iName);
		}

		[Fact]
		public void UndefinedVariablesComeAndGo()
		{
			RootSymbolList root = new RootSymbolList();
			Assert.False(root.HasUndefinedSymbols);
			// Constructing an undefined variable with the root's undefined list registers it
			// there, and Remove unregisters it.
			UndefinedVariable undefined = new UndefinedVariable("a.b", root.UndefinedSymbols);
			Assert.True(root.HasUndefinedSymbols);
			Assert.Same(undefined, root.UndefinedSymbols["a.b"]);
			Assert.True(undefined.IsUndefined);

			undefined.Remove();
			Assert.False(root.HasUndefinedSymbols);
		}

		[Fact]
		public void InterfaceVariableWrapperTakesTheVariablesPlaceAndIsDemoted()
		{
			RootSymbolList root = new RootSymbolList();
			SymbolList block = (SymbolList)root.AddList("Blk");
			Variable pin = new Variable("Pin", DataType.INT);
			block.Add(pin);

			InterfaceVariableSymbolList wrapper = new InterfaceVariableSymbolList(pin);
			// The wrapper takes the variable's place in the block under the same name.
			block.ReplaceSymbolWithSymbolList(pin, wrapper);
			Assert.Same(wrapper, block["Pin"]);
			SymAttribute attr = new SymAttribute("Attr");
			wrapper.Add(attr);
			// Attributes added to the wrapper share the variable's LocalList, and their full names
			// run through the variable's name.
			Assert.Same(pin.LocalList, attr.LocalList);
			Assert.Equal("Blk.Pin.Attr", ((Symbol)block["Pin.Attr"]).iFullName);
			// Flattening the tree for Variable still yields the wrapped variable.
			Assert.Contains(pin, new SymbolListFlattener(root, typeof(Variable)).Cast<object>());

			// Demoting puts the variable back in the block and empties the wrapper.
			block.DemoteInterfaceVariable("Pin");
			Assert.Same(pin, block["Pin"]);
			Assert.Empty(wrapper);
		}
	}
}

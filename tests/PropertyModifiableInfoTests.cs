/*
 * Tests PropertyModifiableInfo's edit gate and change handlers through a small Probe, then
 * format-specification rights, the CSV round trip and the blank-aware number converters. Probe's
 * setter runs CheckModify before storing the value and UpdateDiffs after it, passing along the
 * info that CheckModify returned. Probe answers every GetPropertyModifiableInfo request with its
 * one Info, so the Modifiable value given to its constructor decides whether a write is let
 * through.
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
	public class PropertyModifiableInfoTests
	{
		public interface ILevel
		{
			int Level { get; set; }
		}

		/// <summary>A target whose only property is an explicit interface member, with handlers that record what they see.</summary>
		private class Probe : IModifiable, ILevel
		{
			public readonly PropertyModifiableInfo Info;
			/// <summary>
			/// These stay null until a handler runs; a null BeforeOld shows that a refused write
			/// reached no handler.
			/// </summary>
			public object BeforeOld, AfterOld, AfterNew;
			/// <summary>
			/// Two distinct records let the undo test tell which handler's record ended up where.
			/// </summary>
			public readonly IUndoRecord BeforeUndo = new UndoRecord_PropertyChange(null, ""), AfterUndo = new UndoRecord_PropertyChange(null, "");
			/// <summary>
			/// Starts at 1, which is the old value the handlers are expected to report.
			/// </summary>
			private int m_Level = 1;

			public Probe(Modifiable modifiable)
			{
				Info = new PropertyModifiableInfo("Level", modifiable);
				Info.OnBeforeModify = delegate(object oldValue, object newValue, out IUndoRecord undo)
				{
					BeforeOld = oldValue;
					undo = BeforeUndo;
				};
				Info.OnAfterModify = delegate(object oldValue, object newValue, out IUndoRecord undo)
				{
					AfterOld = oldValue;
					AfterNew = newValue;
					undo = AfterUndo;
				};
			}

			int ILevel.Level
			{
				get { return m_Level; }
				set
				{
					// The check comes before the assignment, so a refusal throws while m_Level
					// still holds its old value.
					PropertyModifiableInfo info = PropertyModifiableInfo.CheckModify("Level", this);
					m_Level = value;
					PropertyModifiableInfo.UpdateDiffs(info, (IDevice)null);
				}
			}

			/// <summary>
			/// Ignores both arguments and always hands back the same Info.
			/// </summary>
			public PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
			{
				return Info;
			}
		}

		[Theory]
		[InlineData(Modifiable.Yes, true)]
		[InlineData(Modifiable.No, false)]
		public void CheckModifyAllowsOnlyEditableValues(Modifiable modifiable, bool editable)
		{
			Probe probe = new Probe(modifiable);
			if (editable)
			{
				((ILevel)probe).Level = 2;
				Assert.Equal(2, ((ILevel)probe).Level);
			}
			else
			{
				GEException ex = Assert.Throws<GEException>(() => ((ILevel)probe).Level = 2);
				Assert.Equal(ExceptionResources.PropertyNotModifiable, ex.ExceptionBaseText);
				// The message is the resource text with the property name "Level" formatted into
				// it.
				Assert.Equal(string.Format(ExceptionResources.PropertyNotModifiable, "Level"), ex.Message);
				Assert.Equal(1, ((ILevel)probe).Level);
				Assert.Null(probe.BeforeOld);
			}
		}

		[Fact]
		public void HandlersSeeTheOldAndNewValuesAndTheirUndoRecordsAreKept()
		{
			Probe probe = new Probe(Modifiable.Yes);
			((ILevel)probe).Level = 7;

			Assert.Equal(1, probe.BeforeOld);
			Assert.Equal(1, probe.AfterOld);
			Assert.Equal(7, probe.AfterNew);
			// Both handlers' records are gathered into one UndoRecord_Multiple, in order: the
			// before record, then the after record.
			UndoRecord_Multiple undo = Assert.IsType<UndoRecord_Multiple>(probe.Info.UndoRecord);
			Assert.Equal(new[] { probe.BeforeUndo, probe.AfterUndo }, undo.UndoRecords.Cast<IUndoRecord>());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FormatSpecificationGrantsAssumeYesPropertiesWithAccess(bool granted)
		{
			StubSystem sys = new StubSystem("Sys", Path.GetTempPath());
			FormatSpecificationSet set = (FormatSpecificationSet)((FormatSpecificationSetList)sys.FormatSpecificationSets).Add("Set1");
			// "degC" is the units display string that the refused case expects to read back
			// unchanged.
			IFormatSpecification spec = set.Add("Temp", "SI", "degC", 0, 100, 1);
			if (!granted)
				sys.GrantedRights.Remove(AccessRight.Edit);

			if (granted)
			{
				spec.UnitsDisplayString = "K";
				Assert.Equal("K", spec.UnitsDisplayString);
			}
			else
			{
				GEException ex = Assert.Throws<GEException>(() => spec.UnitsDisplayString = "K");
				Assert.Equal(ExceptionResources.PropertyNotModifiable, ex.ExceptionBaseText);
				Assert.Equal("degC", spec.UnitsDisplayString);
			}
		}

		[Theory]
		[InlineData("plain")]
		[InlineData("")]
		[InlineData("a,b;c")]
		[InlineData("say \"hi\"")]
		[InlineData(" padded ")]
		[InlineData("two\nlines")]
		public void CsvFormatAndCsvSplitAreInverse(string field)
		{
			// Each separator is tried: a field is formatted, joined to a second field and split
			// back. The cases include a separator inside the field, quotes, surrounding spaces, a
			// line break and an empty field, and all of them must come back unchanged.
			foreach (string sep in new[] { ",", ";" })
			{
				string line = CsvFileWriter.CsvFormat(field, sep) + sep + CsvFileWriter.CsvFormat("next", sep);
				Assert.Equal(new[] { field, "next" }, CsvFileReader.CsvSplit(line, sep));
			}
		}

		[Fact]
		public void NumberConvertersMapBlankBothWays()
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			DoubleConverterEx dbl = new DoubleConverterEx("");
			// With the flag on, blank text (even a single space) reads as NaN, and NaN writes out
			// as "".
			dbl.ConvertBlankToNan = true;
			Assert.Equal(double.NaN, dbl.ConvertFrom(null, inv, " "));
			Assert.Equal("", dbl.ConvertTo(null, inv, double.NaN, typeof(string)));
			Assert.Equal(2.5, dbl.ConvertFrom(null, inv, "2.5"));
			Assert.Equal("2.5", dbl.ConvertTo(null, inv, 2.5, typeof(string)));
			dbl.ConvertBlankToNan = false;
			// With the flag off, blank text is no longer accepted.
			Assert.ThrowsAny<Exception>(() => dbl.ConvertFrom(null, inv, ""));

			Int32ConverterEx precision = new Int32ConverterEx("");
			// With this flag, -1 stands for blank in both directions, while other values print as
			// plain digits.
			precision.ConvertBlankToNegative = true;
			Assert.Equal(-1, precision.ConvertFrom(null, inv, ""));
			Assert.Equal("", precision.ConvertTo(null, inv, -1, typeof(string)));
			Assert.Equal("3", precision.ConvertTo(null, inv, 3, typeof(string)));

			// This converter needs no flag: 0 and blank map to each other.
			UInt32BlankConverterEx severity = new UInt32BlankConverterEx("");
			Assert.Equal(0u, severity.ConvertFrom(null, inv, ""));
			Assert.Equal("", severity.ConvertTo(null, inv, 0u, typeof(string)));
			Assert.Equal(12u, severity.ConvertFrom(null, inv, "12"));

			// -1.0 stands for blank; the constructor argument alone decides whether standard
			// values are offered.
			VariableDeadbandConverter deadband = new VariableDeadbandConverter(true);
			Assert.Equal(-1.0, deadband.ConvertFrom(null, inv, ""));
			Assert.Equal("", deadband.ConvertTo(null, inv, -1.0, typeof(string)));
			Assert.True(deadband.GetStandardValuesSupported(null));
			Assert.False(new VariableDeadbandConverter(false).GetStandardValuesSupported(null));
		}
	}
}

/*
 * Keeps a symbol's configuration (data type, access, array length, entry limits and an enumeration
 * list), checks it, describes how each property may be edited, and reads and writes it as XML.
 * Array length, both entry limits and the enumeration list live in a lazily created string-keyed
 * dictionary, so every "has" flag is worked out from whether a key is present. The explicit
 * IConfigurableSymbol setters wrap each real change in PropertyModifiableInfo.CheckModify before
 * and UpdateDiffs after, while the i-prefixed properties change state directly.
 * GetPropertyModifiableInfo reads a static table shared by all instances and clones an entry
 * before adjusting it for one symbol. Validate reports each problem to an error context and keeps
 * going, stopping only on a GEFatalException.
 */
namespace QuataTro.Config.Symbols
{
	using QuataTro.Automation;
	using System;
	using System.Collections;
	using System.ComponentModel;
	
	/// <summary>
	/// Subclasses can narrow or reshape behaviour through the virtual members: iValidDataTypes,
	/// ValidateValue, ValidateConvertedValue, ConvertValueFromEnumToNumeric,
	/// ExportDataTypeAndArrayLength and ExportEnumerations.
	/// </summary>
	public abstract class ConfigurableSymbol : Symbol, IConfigurableSymbol
	{
		/// <summary>
		/// Keys into PropertyStore; ArrayLengthKey also serves as the property name in the
		/// modifiable table and as the XML attribute name, while the two limit keys are used only
		/// inside the store.
		/// </summary>
		private const string ArrayLengthKey = "ArrayLength";
		private const string EntryLowKey = "EntryLow";
		private const string EntryHighKey = "EntryHigh";
		
		/// <summary>
		/// Stays null until PropertyStore is first read, so HasPropertyStoreValues can test this
		/// field without allocating anything.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> m_PropertyStore = null;

        protected Access m_Access;

		public ConfigurableSymbol() : base()
		{
		}

		public ConfigurableSymbol(SymbolList List) : base(List)
		{
		}

		public ConfigurableSymbol(string name)
		{
			iName = name;
		}

		public ConfigurableSymbol(string name, DataType type)
		{
			iName = name;
			iDataType = type;
		}


		public ConfigurableSymbol(string name, DataType type, string val)
		{
			iName = name;
			iDataType = type;
			iValue = val;
		}

		/// <summary>
		/// Assigns the backing fields directly rather than going through the i-properties, so no
		/// property setter logic runs during this construction.
		/// </summary>
		protected ConfigurableSymbol(
			string name, DataType type, string val, string desc)
		{
			m_Name = name;
			m_DataType = type;
			m_Value = val;
			m_Description = desc;
		}

		/// <summary>
		/// The argument is cast to ConfigurableSymbol, so any other IConfigurableSymbol
		/// implementation throws InvalidCastException here.
		/// </summary>
		public ConfigurableSymbol(IConfigurableSymbol src) : base(src)
		{
			CopyFrom((ConfigurableSymbol) src);
		}

		protected ConfigurableSymbol(ConfigurableSymbol sym, string newName)
			: base(sym, newName)
		{
			CopyFrom(sym);
		}

		/// <summary>
		/// Limits are copied when the source has them and cleared otherwise, and enumerations are
		/// cloned one by one so the two symbols never share Enumeration objects.
		/// </summary>
		private void CopyFrom(ConfigurableSymbol sym)
		{
			iDataType = sym.iDataType;
			if (sym.iIsArray)
			{
				// Writes the store directly, which skips the iArrayLength setter's range check and
				// leaves iValue unchanged; a source that is not an array leaves this symbol's
				// length as it was.
				PropertyStore[ArrayLengthKey] = sym.iArrayLength;
			}
			iAccess = sym.iAccess;
			if (sym.iHasEntryHighLimit)
			{
				iEntryHighLimit = sym.iEntryHighLimit;
			}
			else
			{
				iHasEntryHighLimit = false;
			}
			if (sym.iHasEntryLowLimit)
			{
				iEntryLowLimit = sym.iEntryLowLimit;
			}
			else
			{
				iHasEntryLowLimit = false;
			}
			// Existing entries are cleared first so the copy replaces the list instead of adding
			// to it; the iHasEnumerations test also drops an empty list left in the store.
			if (iHasEnumerations)
			{
				iEnumerations.Clear();
			}
			if (sym.iHasEnumerations)
			{
				foreach (Enumeration enumVal in sym.iEnumerations)
				{
					((EnumerationList) iEnumerations).Add((Enumeration) enumVal.Clone());
				}
			}
		}

        /// <summary>
        /// For visibility by importer/exporter(s) only.
        /// These values will be imported and exported even though they aren't really part of the Symbol object
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, object> PropertyStore
        {
            get
            {
                if (m_PropertyStore == null)
                {
                    m_PropertyStore = new System.Collections.Generic.Dictionary<string, object>();
                }
                return m_PropertyStore;
            }
        }

        /// <summary>
        /// For visbility by exporter/importer(s) only.
        /// </summary>
        public virtual bool HasPropertyStoreValues
        {
            get
            {
                // False both when the store was never created and when it is empty, without
                // creating it.
                return ((m_PropertyStore != null) && (m_PropertyStore.Count > 0));
            }
        }

		double IConfigurableSymbol.EntryLowLimit
		{
			get
			{
				return iEntryLowLimit;
			}
			set
			{
				// Assigning NaN always gets past this comparison, because NaN never equals
				// anything; the assignment then removes the limit. When no limit is stored the
				// getter returns NaN, so any new value counts as a change.
				if (value != iEntryLowLimit)
				{
					// CheckModify is called with the property name before the assignment and its
					// result is handed to UpdateDiffs with iDevice afterwards; an equal value
					// skips both calls.
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("EntryLowLimit", this);
					iEntryLowLimit = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		DataType IConfigurableSymbol.DataType
		{
			get
			{
				return iDataType;
			}
			set
			{
				if (value != iDataType)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("DataType", this);
					iDataType = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		bool IConfigurableSymbol.HasEntryHighLimit
		{
			get
			{
				return iHasEntryHighLimit;
			}
			set
			{
				if (value != iHasEntryHighLimit)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("HasEntryHighLimit", this);
					iHasEntryHighLimit = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		string[] IConfigurableSymbol.ArrayValues
		{
			get
			{
				return iArrayValues;
			}
			set
			{
				// Arrays are compared by reference and the getter builds a new array on every
				// read, so every assignment counts as a change and goes through CheckModify and
				// UpdateDiffs.
				if (value != iArrayValues)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("ArrayValues", this);
					iArrayValues = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		Access IConfigurableSymbol.Access
		{
			get
			{
				return iAccess;
			}
			set
			{
				if (value != iAccess)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("Access", this);
					iAccess = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		DataType[] IConfigurableSymbol.ValidDataTypes
		{
			get
			{
				return iValidDataTypes;
			}
		}

		bool IConfigurableSymbol.HasEntryLowLimit
		{
			get
			{
				return iHasEntryLowLimit;
			}
			set
			{
				if (value != iHasEntryLowLimit)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("HasEntryLowLimit", this);
					iHasEntryLowLimit = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		string IConfigurableSymbol.InitialValue
		{
			get
			{
				return iInitialValue;
			}
		}

		bool IConfigurableSymbol.IsArray
		{
			get
			{
				return iIsArray;
			}
		}

		bool IConfigurableSymbol.HasEnumerations
		{
			get
			{
				return iHasEnumerations;
			}
		}
		
		double IConfigurableSymbol.EntryHighLimit
		{
			get
			{
				return iEntryHighLimit;
			}
			set
			{
				if (value != iEntryHighLimit)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("EntryHighLimit", this);
					iEntryHighLimit = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		int IConfigurableSymbol.ArrayLength
		{
			get
			{
				return iArrayLength;
			}
			set
			{
				if (value != iArrayLength)
				{
					// If the iArrayLength setter throws on a length outside -1..65535, UpdateDiffs
					// is never reached for the CheckModify already made.
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify(ArrayLengthKey, this);
					iArrayLength = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		IEnumerationList IConfigurableSymbol.Enumerations
		{
			get
			{
				return iEnumerations;
			}
		}
		string IConfigurableSymbol.EnumerationValues
		{
			get
			{
				return iEnumerationValues;
			}
			set
			{
				// The getter renders the list again on each read, sorted and with culture
				// separators, so text holding the same entries in another order or layout still
				// counts as a change.
				if (value != iEnumerationValues)
				{
					PropertyModifiableInfo chg = PropertyModifiableInfo.CheckModify("EnumerationValues", this);
					iEnumerationValues = value;
					PropertyModifiableInfo.UpdateDiffs(chg, iDevice);
				}
			}
		}

		/// <summary>
		/// Built on the first call to GetPropertyModifiableInfo and shared by every instance and
		/// subclass; entries must be cloned before any per-symbol change.
		/// </summary>
		static private PropertyModifiableInfoList m_PropertyInfoList = null;

		public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
		{
			if (m_PropertyInfoList == null)
			{
				m_PropertyInfoList = new PropertyModifiableInfoList();
				m_PropertyInfoList.Add(new PropertyModifiableInfo("DataType", Modifiable.ModeOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("ValidDataTypes", Modifiable.ModeAndReadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo(ArrayLengthKey, Modifiable.ModeOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("IsArray", Modifiable.ModeAndReadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("ArrayValues", Modifiable.ModeOnly,
					ChangeEffectLevel.Structural, AccessRight.Settable));
				// Both limits carry a DoubleConverterEx with ConvertBlankToNan set, which fits the
				// limit setters, where NaN removes the limit.
				PropertyModifiableInfo dblInfo = new PropertyModifiableInfo("EntryLowLimit", Modifiable.ModeOnly, ChangeEffectLevel.DownloadOnly);
				QuataTro.Util.DoubleConverterEx dblConv = new QuataTro.Util.DoubleConverterEx("");
				dblConv.ConvertBlankToNan = true;
				dblInfo.CustomTypeConverter = dblConv;
				m_PropertyInfoList.Add(dblInfo);
				m_PropertyInfoList.Add(new PropertyModifiableInfo("HasEntryLowLimit", Modifiable.ModeOnly, ChangeEffectLevel.DownloadOnly));
				dblInfo = new PropertyModifiableInfo("EntryHighLimit", Modifiable.ModeOnly, ChangeEffectLevel.DownloadOnly);
				dblConv = new QuataTro.Util.DoubleConverterEx("");
				dblConv.ConvertBlankToNan = true;
				dblInfo.CustomTypeConverter = dblConv;
				m_PropertyInfoList.Add(dblInfo);
				m_PropertyInfoList.Add(new PropertyModifiableInfo("HasEntryHighLimit", Modifiable.ModeOnly, ChangeEffectLevel.DownloadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("Enumerations", Modifiable.ModeAndReadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("HasEnumerations", Modifiable.ModeAndReadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("InitialValue", Modifiable.ModeAndReadOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("Access", Modifiable.ModeOnly));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("EnumerationValues", Modifiable.ModeOnly,
					ChangeEffectLevel.Structural));
			}

			// When this table has no entry the base class is asked, and when neither has one null
			// goes back to the caller.
			PropertyModifiableInfo info = m_PropertyInfoList[propName];
			if (info == null)
			{
				info = base.GetPropertyModifiableInfo(propName, authorizeModify);
			}
			if (info == null)
			{
				return info;
			}

			// Granted access makes a ModeOnly entry editable (READ_WRITE). The shared table entry
			// is cloned first, so one symbol's settings do not leak into all the others.
			if (info.Modifiable == Modifiable.ModeOnly && CanAccess(info.Access, authorizeModify))
			{
				info = info.Clone();
				info.Modifiable = Modifiable.READ_WRITE;
			}

			// Cloned again even if cloned just above, because the converter is bound to this
			// instance's OnGetValidDataTypes.
			if (info.PropertyName == "DataType")
			{
				info = info.Clone();
				info.CustomTypeConverter = new QuataTro.Util.DataTypeConverter(
					new QuataTro.Util.GetStringChoicesHandler(OnGetValidDataTypes), false);
			}
			else if (info.PropertyName == "EntryLowLimit" || info.PropertyName == "EntryHighLimit")
			{
				info = info.Clone();
				// Limits are hidden for enumerated or non-numeric symbols, which agrees with
				// Validate checking enumeration values without limits.
				if (iHasEnumerations || (! iDataType.IsNumeric))
				{
					info.Visible = false;
				}
				else
				{
					QuataTro.Util.DoubleConverterEx conv = 
						new QuataTro.Util.DoubleConverterEx("");
					conv.ConvertBlankToNan = true;
					info.CustomTypeConverter = conv;
				}
			}
			else if (propName == "Value" && iHasEnumerations && (! iIsArray))
			{
				QuataTro.Util.StringSelectConverterWithGetChoiceHandler conv = new 
					QuataTro.Util.StringSelectConverterWithGetChoiceHandler(
					new QuataTro.Util.GetStringChoicesHandler(OnGetEnumerationValues), false, true);
				info = info.Clone();
				info.CustomTypeConverter = conv;
			}
			return info;
		}

		/// <summary>
		/// Turns each valid type into its TypeEnum name, in the order iValidDataTypes returns them.
		/// </summary>
		protected string[] OnGetValidDataTypes()
		{
			DataType[] choices = iValidDataTypes;
			string[] valChoices = new string[choices.Length];
			for (int x = 0; x < choices.Length; x++)
			{
				valChoices[x] = choices[x].TypeEnum.ToString();
			}
			return valChoices;
		}

		private string[] OnGetEnumerationValues()
		{
			return iEnumerations.GetNames();
		}

#region  Configuration properties

		public virtual Access iAccess
		{
			get
			{
				return m_Access;
			}
			set
			{
				m_Access = value;
			}
		}

		private DataType m_DataType = DataType.UNDEFINED;

		public virtual DataType iDataType
		{
			get
			{
				return m_DataType;
			}
			set
			{
				m_DataType = value;
			}
		}

		/// <summary>
		/// Cached for all instances on first read from every member of DataType.Types, each
		/// converted to a DataType by the assignment; because the property is virtual, a subclass
		/// can return a narrower set, and Validate and the data-type drop-down both use that set.
		/// </summary>
		private static DataType[] m_ValidDataTypes = null;
		public virtual DataType[] iValidDataTypes
		{
			get
			{
				if (m_ValidDataTypes == null)
				{
					Array valNames = Enum.GetValues(typeof(DataType.Types));
					m_ValidDataTypes = new DataType[valNames.Length];
					int x = 0;
					foreach (DataType.Types type in valNames)
					{
						m_ValidDataTypes[x] = type;
						x++;
					}
				}
				return m_ValidDataTypes;
			}
		}

		public virtual int iArrayLength
		{
			// A missing key means 0, which iIsArray reads as a scalar.
			get
			{
				object retValue;
				if (PropertyStore.TryGetValue(ArrayLengthKey, out retValue))
				{
					return (int) retValue;
				}
				return 0;
			}
			set
			{
				if (value != iArrayLength)
				{
					// -1 is accepted and is nonzero, so iIsArray treats it as an array, while
					// Validate (length > 0) and iArrayValues (treated as 1) handle it like a
					// scalar.
					if (value < -1 || value > ushort.MaxValue)
					{
						throw new GEException(ExceptionResources.InvalidArrayLength, value);
					}
					// The values are read under the old length, the new length is stored, and the
					// values are written back, so iValue is cut or padded to fit. For example,
					// length 3 with "a,b,c" set to 2 gives "a,b"; length 0 with "5" set to 3 gives
					// "5,,".
					string[] arValues = iArrayValues;
					this.PropertyStore[ArrayLengthKey] = value;
					iArrayValues = arValues;
				}
			}
		}

		public string iEnumerationValues
		{
			get
			{
				if (iHasEnumerations)
				{
					// Each entry becomes four fields, Name, Value, Description and DescriptionAlt,
					// joined with the current culture's list separator; only the two descriptions
					// go through CsvFormat.
					System.Text.StringBuilder availBuilder = new System.Text.StringBuilder();
					string cSep = System.Globalization.CultureInfo.
						CurrentCulture.TextInfo.ListSeparator;
					// Entries are ordered by the string key Value + "." + Name, so the ordering is
					// textual: "10.High" comes before "2.Low". Two entries with the same Value and
					// Name make SortedList.Add throw ArgumentException.
					System.Collections.SortedList sortedList = new System.Collections.SortedList(iEnumerations.Count);
					foreach (IEnumeration anEnum in iEnumerations)
					{
						sortedList.Add(anEnum.Value + "." + anEnum.Name, anEnum);
					}
					foreach (IEnumeration anEnum in sortedList.Values)
					{
						if (availBuilder.Length > 0)
							availBuilder.Append(cSep);
						availBuilder.Append(anEnum.Name);
						availBuilder.Append(cSep);						

						availBuilder.Append(anEnum.Value);
						availBuilder.Append(cSep);						
						availBuilder.Append(QuataTro.Util.CsvFileWriter.
							CsvFormat(anEnum.Description, cSep));
						availBuilder.Append(cSep);						
						availBuilder.Append(QuataTro.Util.CsvFileWriter.
							CsvFormat(anEnum.DescriptionAlt, cSep));
					}
					return availBuilder.ToString();
				}
				else
				{
					return "";
				}
			}
			set
			{
				// Clearing comes first, so null or an empty string leaves no enumerations; the
				// cleared list is dropped from the store on the next iHasEnumerations check.
				iEnumerations.Clear();
				if (value != null && value != "")
				{
					string cSep = System.Globalization.CultureInfo.
						CurrentCulture.TextInfo.ListSeparator;
					string[] sels = QuataTro.Util.CsvFileReader.CsvSplit(value, cSep);
					if (sels != null)
					{
						int x = 0;
						IEnumeration newEnum = null;
						foreach (string str in sels)
						{
							// Fields are taken four at a time: index 0 of each group adds a new
							// entry by name and the next three fill that entry. "A,1,On,,B,2,Off,"
							// gives two entries. A final partial group leaves its missing fields
							// as Add set them.
							switch (x % 4)
							{
								case 0:
									newEnum = iEnumerations.Add(str);
									break;
								case 1:
									newEnum.Value = str;
									break;
								case 2:
									newEnum.Description = str;
									break;
								case 3:
									newEnum.DescriptionAlt = str;
									break;
							}
							x++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Any nonzero length, including -1, counts as an array.
		/// </summary>
		public bool iIsArray
		{
			get
			{
				if (iArrayLength == 0)
					return false;
				return true;
			}
		}

		public virtual bool Validate(IErrorContext bldContext)
		{
			// All problems are reported and the result cleared instead of stopping at the first
			// one; only GEFatalException is rethrown from the catch blocks.
			bool retValue = true;

			DataType[] validDataTypes = iValidDataTypes;
			bool bFoundValid = false;
			foreach (DataType aDataType in validDataTypes)
			{
				if (this.iDataType == aDataType)
				{
					bFoundValid = true;
					break;
				}
			}

			if (! bFoundValid)
			{
				bldContext.ReportError(this.Location, 
					ErrorType.PropertyError, 
					string.Format(SymbolConfigResources.InvalidDataType, 
					this.iDataType.ToString()));
				retValue = false;
			}

			// Only checked when the type is numeric and both limits are set; equal limits pass.
			if ((iDataType.IsNumeric) && (iHasEntryHighLimit) 
				&& (iHasEntryLowLimit) && (iEntryLowLimit > iEntryHighLimit))
			{
				bldContext.ReportError(this.Location, 
					ErrorType.PropertyError, 
					SymbolConfigResources.EntryLowLessThanEntryHigh);
				retValue = false;
			}
			if (iHasEnumerations)
			{
				foreach (IEnumeration anEnum in iEnumerations)
				{
					try
					{
						// Enumeration values are parsed for the data type only, because entry
						// limits do not apply to enumerated symbols.
						ValidateConvertedValue(anEnum.Value, false); // No limit checks here
					}
					catch (Exception exc)
					{
						if (exc is GEFatalException)
							throw;
						bldContext.ReportError(this.Location, 
							ErrorType.PropertyError, 
							String.Format(SymbolConfigResources.InvalidEnumerationValue,
							anEnum.Name, exc.Message));
						retValue = false;
					}
				}
			}

			if (iArrayLength > 0)
			{
				// Each comma-separated element, padded or cut to the array length, is checked
				// against the limits, and each failure is reported on its own.
				string[] vals = this.iArrayValues;
				foreach (string aVal in vals)
				{
					try
					{
	            		ValidateValue(aVal, true);
					}
					catch (System.Exception exc)
					{
						if (exc is GEFatalException)
							throw;
						bldContext.ReportError(this.Location, 
							ErrorType.PropertyError, 
							exc.Message);
						retValue = false;
					}
				}
			}
			else
			{
				try
				{
            		ValidateValue(iValue, true);
				}
				catch (System.Exception exc)
				{
					if (exc is GEFatalException)
						throw;
					bldContext.ReportError(this.Location, 
						ErrorType.PropertyError, 
						exc.Message);
					retValue = false;
				}
			}

			if (iHasEntryHighLimit)
			{
				// Make sure it's a properly formatted number
				try
				{
            		// The limit is formatted with the invariant culture so that
            		// ParseInvariantValue reads it the same way whatever the current culture is.
            		ValidateValue(iEntryHighLimit.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
				}
				catch (System.Exception exc)
				{
					if (exc is GEFatalException)
						throw;
					bldContext.ReportError(this.Location, 
						ErrorType.PropertyError, 
						exc.Message);
					retValue = false;
				}
			}
			if (iHasEntryLowLimit)
			{
				// Make sure it's a properly formatted number
				try
				{
            		ValidateValue(iEntryLowLimit.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
				}
				catch (System.Exception exc)
				{
					if (exc is GEFatalException)
						throw;
					bldContext.ReportError(this.Location, 
						ErrorType.PropertyError, 
						exc.Message);
					retValue = false;
				}
			}
			return retValue;
		}

		public virtual string iInitialValue
		{
			get
			{
				// When iValue names an enumeration entry, that entry's Value is returned: with an
				// entry "High" whose Value is "2", an iValue of "High" gives "2". Any other text
				// is returned unchanged.
				if (iHasEnumerations)
				{
					IEnumeration anEnum = iEnumerations[iValue];
					if (anEnum != null)
					{
						return anEnum.Value;
					}
				}
				return iValue;
			}
		}

		/// <summary>
		/// Convert enums to numerics if defined and optionally checks value limits.
		/// </summary>
		/// <param name="sValue"></param>
		/// <param name="checkEntryLimits"></param>
		protected virtual void ValidateValue(string sValue, bool checkEntryLimits)
		{
			int brace;
			// Without a device, a value holding "{" with a later "}" is taken as a substitution
			// and left for later, so "{Speed}" returns here. IndexOf finds the first "}", so
			// "a}{b}" (brace at 2, first "}" at 1) is still checked.
			if (iDevice == null)
			{
				brace = sValue.IndexOf('{');
				if (brace > -1)
				{
					if (sValue.IndexOf('}') > brace)
					{
						// defer evaluation of substitution value
						return;
					}
				}
			}
			string convValue = ConvertValueFromEnumToNumeric(sValue);
			ValidateConvertedValue(convValue, checkEntryLimits);
		}

		/// <summary>
		/// Checks calculated value based on DataType, checks limits if requested
		/// </summary>
		/// <param name="convValue"></param>
		/// <param name="checkEntryLimits"></param>
		protected virtual void ValidateConvertedValue(string convValue, bool checkEntryLimits)
		{
			// Non-numeric types are only parsed; limits apply only to numeric types.
			object parsedValue = iDataType.ParseInvariantValue(convValue);
			if (iDataType.IsNumeric)
			{
				if (iDataType == QuataTro.Automation.DataType.REAL)
				{
					// This has to be handled differently than other floating point types.
					// Otherwise the low/high limits will allow calculated values of
					// 3.40282347E+38 because the entry low/high value could be rounded up to to the
					// limit of that data type.
					float floatVal = (float) DataType.NumericValueToDouble(parsedValue);

					if (checkEntryLimits)
					{
						float floatLow = (float) iEntryLowLimit;
						float floatHigh = (float) iEntryHighLimit;
						
						if (iHasEntryHighLimit && floatVal > floatHigh)
						{
							throw new GEException(ExceptionResources.EntryHighLimitExceeded, iEntryHighLimit);
						}
						if (iHasEntryLowLimit && floatVal < floatLow)
						{
							throw new GEException(ExceptionResources.EntryLowLimitExceeded, iEntryLowLimit);
						}
					}
				}
				else
				{
					// Other numeric types compare in double; the NaN stored for a missing limit
					// never matters, because each check first tests its has-flag.
					double db = DataType.NumericValueToDouble(parsedValue);
					if (checkEntryLimits)
					{
						if (iHasEntryHighLimit && db > iEntryHighLimit)
						{
							throw new GEException(ExceptionResources.EntryHighLimitExceeded, iEntryHighLimit);
						}
						if (iHasEntryLowLimit && db < iEntryLowLimit)
						{
							throw new GEException(ExceptionResources.EntryLowLimitExceeded, iEntryLowLimit);
						}
					}
				}
			}
		}

		protected virtual string ConvertValueFromEnumToNumeric(string sValue)
		{
			// Names found in the list are swapped for their Value; other text passes through
			// unchanged, so "7" stays "7".
			if (iHasEnumerations)
			{
				IEnumeration anEnum = iEnumerations[sValue];
				if (anEnum != null)
				{
					sValue = anEnum.Value;
				}
			}
			return sValue;
		}

		/// <summary>
		/// Convert value to format appropriate for DataType (invariant local culture).
		/// </summary>
		/// <param name="sInvariantValue"></param>
		/// <returns></returns>
		protected string ConvertInvariantValue(string sInvariantValue)
		{
			// maintain all precision so validation of range works
			object parsedValue = iDataType.ParseInvariantValue(sInvariantValue);
			return iDataType.ValueToString(parsedValue);
		}

		public string[] GetArrayValues(string value)
		{

			// The result always has max(iArrayLength, 1) elements: with length 3, "1,2" gives
			// ["1","2",""] and "1,2,3,4" gives ["1","2","3"]. A scalar keeps only the part before
			// the first comma, and a null value throws on Split.
			int arrayLen = this.iArrayLength;
			if (arrayLen < 1)
			{
				arrayLen = 1;
			}
			string[] retValue = new string[arrayLen];

			char[] sep = new char[1];
			sep[0] = ',';
			string[] valArray = value.Split(sep);
			for(int i = 0; i < retValue.Length; i++)
			{
				if (i < valArray.Length)
				{
					retValue[i] = valArray[i];
				}
				else
				{
					retValue[i] = "";
				}
			}
			return retValue;	
		
		}

		public string[] iArrayValues
		{
			get
			{
				return GetArrayValues(this.iValue);
			}
			set
			{
				// Joins max(iArrayLength, 1) elements with commas, padding missing ones with ""
				// and dropping extras: length 2 with ["x"] stores "x,".
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				int arrayLen = this.iArrayLength;
				if (arrayLen == 0)
				{
					arrayLen = 1;
				}
				if (arrayLen < 0) 
				{
					arrayLen = 1;
				}

				for(int i = 0; i < arrayLen; i++)
				{
					if (i > 0)
					{
						sb.Append(",");
					}
					if (i < value.Length)
					{
						// The comma is the stored separator, so an element containing one is
						// rejected; the exception comes before iValue is assigned, which leaves
						// the old value in place.
						if (value[i].Length> 0 && value[i].IndexOf(",") >= 0 )
						{
							throw new GEException(ExceptionResources.InvalidCharacter, ",", value[i]);
						}

						sb.Append(value[i]);
					}
					else
					{
						sb.Append("");
					}
				}
				this.iValue = sb.ToString();
				
			}
		}

#endregion
#region  IXmlExportable additions/overrides

		protected virtual void ExportDataTypeAndArrayLength(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			// DataType goes out through its string conversion, and ArrayLength only when it is
			// nonzero.
			writer.WriteAttr("DataType", (string) this.iDataType);
			if (iIsArray)
			{
				writer.WriteAttr(ArrayLengthKey, iArrayLength);
			}
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			ExportDataTypeAndArrayLength(writer);
			// Access is written only when it is not ReadOnly, and each limit only when it is
			// present, so a missing limit attribute means no limit.
			if (iAccess != Access.ReadOnly)
			{
				writer.WriteAttr("Access", iAccess);
			}
			if (iHasEntryLowLimit)
			{
				writer.WriteAttr("EntryLowLimit", iEntryLowLimit);
			}
			if (iHasEntryHighLimit)
			{
				writer.WriteAttr("EntryHighLimit", iEntryHighLimit);
			}
		}

		public override void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// Array length is applied before the base import because the iArrayLength setter
			// re-packs iValue to the new length; done afterwards, it would reshape any value the
			// base had just read.
			if (reader.HasAttribute(ArrayLengthKey))
			{
				iArrayLength = reader.AttrToInt32();
			}
			base.ImportXmlAttributes(reader);
			if (reader.HasAttribute("DataType"))
			{
				iDataType = (DataType) reader.AttrToObj("DataType", typeof(DataType));
			}
			if (reader.HasAttribute("Access"))
			{
				string access = reader.AttrToString();
				try
				{
					// A name that is not an Access member falls back to ReadOnly. "NoAccess" sets
					// the global SymbolHasNoAccess flag, while any other unknown name or a missing
					// attribute removes it; valid names leave the flag alone, so it reflects the
					// last symbol that touched it.
					iAccess = (Access) Enum.Parse(typeof(Access), access);
				}
				catch (ArgumentException)
				{
					iAccess = Access.ReadOnly;
					if (access == "NoAccess")
					{
						// Hack to show a warning when this properties file is loaded.
						QuataTro.Util.Global.Values.SetValue("SymbolHasNoAccess", true);
					}
					else
					{
						QuataTro.Util.Global.Values.Remove("SymbolHasNoAccess");
					}
				}
			}
			else
			{
				// If no access property then reset to default.
				QuataTro.Util.Global.Values.Remove("SymbolHasNoAccess");
			}
			if (reader.HasAttribute("EntryLowLimit"))
			{
				// Limits go through the setters, so storing a value makes the matching has-flag
				// true.
				iEntryLowLimit = reader.AttrToDouble();
			}
			if (reader.HasAttribute("EntryHighLimit"))
			{
				iEntryHighLimit = reader.AttrToDouble();
			}
		}

		protected virtual void ExportEnumerations(IXmlTextWriterEx writer)
		{
			// Enumerations are written as child elements only when the list is non-empty.
			if (this.iHasEnumerations)
			{
				((EnumerationList) this.iEnumerations).ExportXmlElements(writer);
			}
		}

		public override void ExportXmlElements(QuataTro.Automation.IXmlTextWriterEx writer)
		{
			base.ExportXmlElements(writer);
			ExportEnumerations(writer);
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// The base class gets the element first; an "Enumeration" element is added to the
			// list, which the iEnumerations getter creates if needed, and true marks the element
			// as consumed.
			if (base.ImportXmlElement(reader))
			{
				return true;
			}
			if (reader.Name == "Enumeration")
			{
				((EnumerationList) this.iEnumerations).ImportXmlElement(reader);
				return true;
			}
			return false;
		}
#endregion


		public virtual double iEntryLowLimit
		{
			get
			{
				object retValue;
				if (PropertyStore.TryGetValue(EntryLowKey, out retValue))
				{
					return (double) retValue;
				}
				// NaN stands for "no limit"; there is no separate flag, and the has-property
				// simply tests the key.
				return double.NaN;
			}
			set
			{
				// NaN removes the limit; any other value stores it and so also sets
				// iHasEntryLowLimit.
				if (double.IsNaN(value))
				{
					this.iHasEntryLowLimit = false;
				}
				else
				{
					this.PropertyStore[EntryLowKey] = value;
				}
			}
		}

		public bool iHasEntryLowLimit
		{
			get
			{
				if (!HasPropertyStoreValues)
				{
					return false;
				}
				return this.PropertyStore.ContainsKey(EntryLowKey);
			}
			set
			{
				// Only false does anything: setting true with no stored limit leaves the getter
				// false. Checking HasPropertyStoreValues first avoids creating an empty store.
				if (!value && HasPropertyStoreValues)
				{
                    if (this.PropertyStore.ContainsKey(EntryLowKey))
                        this.PropertyStore.Remove(EntryLowKey);
				}
			}
		}

		public virtual double iEntryHighLimit
		{
			get
			{
				object retValue;
				if (PropertyStore.TryGetValue(EntryHighKey, out retValue))
				{
					return (double) retValue;
				}
				return double.NaN;
			}
			set
			{
				// Same rule as the low limit: NaN removes the stored high limit, and any other
				// value stores it and sets iHasEntryHighLimit.
				if (double.IsNaN(value))
				{
					this.iHasEntryHighLimit = false;
				}
				else
				{
					this.PropertyStore[EntryHighKey] = value;
				}
			}
		}

		public bool iHasEntryHighLimit
		{
			get
			{
				if (!HasPropertyStoreValues)
				{
					return false;
				}
				return this.PropertyStore.ContainsKey(EntryHighKey);
			}
			set
			{
				// Only false does anything, so a high limit exists only once a number has been
				// stored.
				if (!value && HasPropertyStoreValues)
				{
                    if (this.PropertyStore.ContainsKey(EntryHighKey))
                        this.PropertyStore.Remove(EntryHighKey);
				}
			}
		}

		public IEnumerationList iEnumerations
		{
			get
			{
				// With no non-empty list, a new empty list is stored and returned on every read.
				// An empty list held from an earlier read is dropped by the iHasEnumerations check
				// and replaced, so items added to it later are lost. Reading also creates the
				// store entry.
				if (iHasEnumerations)
				{
					return (EnumerationList) this.PropertyStore["Enumerations"];
				}
				else
				{
					EnumerationList list = new EnumerationList();
					this.PropertyStore["Enumerations"] = list;
					return list;
				}
			}
		}

		public bool iHasEnumerations
		{
			get
			{
				object retValue;
				if (PropertyStore.TryGetValue("Enumerations", out retValue))
				{
					// An empty list is removed from the store as a side effect, so only a
					// non-empty list counts.
					if (((EnumerationList)retValue).Count > 0)
					{
						return true;
					}
					else
					{
						PropertyStore.Remove("Enumerations");
					}
				}
				return false;
			}
		}

		protected override bool SearchValue(QuataTro.Automation.SearchOptions options)
		{
			// BOOL values are never searched. Otherwise the value is searched unless Value is
			// ModeAndReadOnly and the ReplaceReadOnly option is set; that combination alone gives
			// false.
			if (iDataType == DataType.BOOL)
				return false;
			return (GetPropertyModifiableInfo("Value", false).Modifiable != Modifiable.ModeAndReadOnly
                || (((int)options & (int)QuataTro.Automation.SearchOptions.ReplaceReadOnly)) == 0);
		}


		#region IBrowseDataTypeVar Members

		/// <summary>
		/// Exposes iDataType read-only to browsing callers.
		/// </summary>
		DataType QuataTro.Automation.IBrowseDataTypeVar.DataType
		{
			get
			{
				return this.iDataType;
			}
		}
		#endregion
	}
}

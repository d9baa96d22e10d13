using System;
using System.Drawing.Printing;
using QuataTro.Automation;
using QuataTro.Util;
using System.Globalization;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// SymAttribute
	/// </summary>
	/// <remarks><para>
	/// The following <b>SymAttribute</b> members are <b>non-standard</b>:
	///   - Clone()
	///   - <c>constructor with parameters for simple initialization 
	///       (SymAttribute(string name), SymAttribute(string name, DataType type),
	///       SymAttribute(string name, DataType type, string val))</c>
	///
	/// All other members are standard.
	/// </para>
	/// </remarks>
	public class SymAttribute : ConfigurableSymbol, IAttribute
	{
		#region SymAttribute -- Xml

		/// <summary>
		/// Name of the XML element: <c>Attribute</c>; note: the XML name is "Attribute" 
		/// because the "Attributes" XML element is used for AttributeList
		/// </summary>
		public const string XmlElementName = "Attribute";

		/// <summary>
		/// Property info for SymAttribute properties
		/// </summary>
		private static PropertyModifiableInfoList m_PropertyInfoList;

		#endregion

		#region SymAttribute -- additional overridables

		/// <summary>
		/// Clone this SymAttribute recursively
		/// </summary>
		/// <returns>a copy of this symbol except that LocatorID is null</returns>
		/// <remarks>This override allows Clone to call the following copy constructor.</remarks>
		public override object Clone()
		{
			// The copy constructor does the copying, so subclasses that need their own fields
			// copied must override Clone as well.
			return new SymAttribute(this);
		}

		#endregion

		#region SymAttribute -- constructors

		/// <summary>
		/// Default construct a SymAttribute
		/// </summary>
		public SymAttribute()
		{
		}

		/// <summary>
		/// Construct a SymAttribute but don't put it into a list
		/// </summary>
		/// <param name="List">List that is affected if you add the newly constructed symbol to it</param>
		public SymAttribute(SymbolList List) : base(List) 
		{
		}

		/// <summary>
		/// Construct a SymAttribute with a name
		/// </summary>
		/// <param name="name">name</param>
		public SymAttribute(string name) : base(name)
		{
		}

		/// <summary>
		/// Construct a SymAttribute with a name and data type
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="type">type of data</param>
		public SymAttribute(string name, DataType type) : base(name, type)
		{
		}

		/// <summary>
		/// Construct a SymAttribute with a name, data type, and value
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="type">type of data</param>
		/// <param name="val">value of the attribute</param>
		public SymAttribute(string name, DataType type, string val) : base(name, type, val)
		{
		}

		/// <summary>
		/// Copy constructor for a symbol
		/// </summary>
		/// <param name="src">symbol to copy content from</param>
		/// <remarks>The new symbol is not put into a list, even though it will have the owner list set to the same as the source symbol.</remarks>
		public SymAttribute(IAttribute src) : base(src)
		{
		}
		#endregion

		#region SymAttribute -- overridables

		/// <summary>
		/// Specify whether each property can be modified.
		/// </summary>
		/// <param name="propName">name of any property</param>
		/// <param name="authorizeModify">whether there is intent to modify
		/// (which may result in authorization for private names)</param>
		/// <returns>information about whether the property can be easily modified, or null</returns>
		/// <remarks> 
		/// Called on non-list symbols only, this returns non-null iff it is a name, 
		/// and either the caller is an overrider, other derived class, or other owner with access rights.
		/// By default, the Access member status is checked to determine whether to authorize modification.
		/// </remarks>
		public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify)
		{
			// The shared table is built lazily on first call; the check-then-create is unguarded,
			// so two first calls on different threads may each build one.
			if (m_PropertyInfoList==null)
			{
				m_PropertyInfoList = new PropertyModifiableInfoList();
				m_PropertyInfoList.Add(new PropertyModifiableInfo("BoolValue", Modifiable.Create));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("NumValue", Modifiable.Create));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("PromptForInput", Modifiable.Create));
			}
			// Entries listed here take priority, so BoolValue, NumValue and PromptForInput never
			// reach the base lookup.
			PropertyModifiableInfo res = m_PropertyInfoList[propName];
			if (res==null)
			{
				res = base.GetPropertyModifiableInfo(propName, authorizeModify);
			}
			// The shared entry is cloned before hiding it, because changing it in place would hide
			// PromptForInput for every attribute, not just those on a combo device.
			if (iDevice is IComboDevice && res != null && res.PropertyName == "PromptForInput")
			{
				res = res.Clone();
				res.Visible = false;
			}
			if (res==null)
				return res;
			// Same rule: clone before upgrading so the cached entry stays ConditionallyModifiable
			// for symbols whose caller lacks access.
			if (res.Modifiable == Modifiable.ConditionallyModifiable && CanAccess(res.Access, authorizeModify))
			{
				res = res.Clone();
				res.Modifiable = Modifiable.Modifiable;
			}
			return res;
		}
		#endregion

		#region SymAttribute -- properties
		/// <summary>
		/// Get the boolean value of the attribute
		/// </summary>
		/// <remarks>
		/// The attribute must be of type bool or else a GEException will be thrown with
		/// ExceptionResources.AttributeNotBool
		/// Any valid value of .NET type bool is allowed.
		/// </remarks>
		/// <seealso cref="NumValue"/>
		/// <value>true or false</value>
		public bool BoolValue
		{
			get
			{ 
			    // Only BOOL attributes give a boolean reading; NumValue is the one that accepts
			    // both kinds.
			    if (iDataType != DataType.BOOL)
				{
					throw new GEException(ExceptionResources.AttributeNotBool, iName);
				}
				try
				{
					// Boolean.Parse ignores case and surrounding white space, so "True" and "
					// false " both parse; a null value throws ArgumentNullException, which the
					// catch below does not turn into a GEException.
					return Boolean.Parse(iValue);
				}
				catch (FormatException)
				{
					throw new GEException(ExceptionResources.InvalidValueForBoolAttribute, iName);
				}
			}
		}

		/// <summary>
		/// Get the double value of the attribute
		/// </summary>
		/// <remarks>
		/// If the attribute is of type BOOL, then convert the value from
		/// the BOOL value to 0.0 when false, and 1.0 when true.
		/// </remarks>
		/// <value>numeric value of the attribute</value>
		public double NumValue
		{
			get
			{
				// BOOL maps to 1.0 for true and 0.0 for false; an unparsable BOOL value throws
				// FormatException here rather than the GEException BoolValue raises.
				if (iDataType == DataType.BOOL)
				{
					if (Boolean.Parse(iValue))
						return 1.0;
					else
						return 0.0;
				}
				else if (iHasEnumerations)
				{
					// With enumerations the stored value is looked up as an enumeration name and
					// that entry's Value is parsed, so a name whose Value is "3" reads as 3.0.
					IEnumeration en = iEnumerations[iValue];
					if (en != null)
					{
						return Double.Parse(en.Value, CultureInfo.InvariantCulture);
					}
				}
				// Used when there are no enumerations or the name is not one of them; the
				// invariant culture means "2.5" parses the same on every machine.
				return Double.Parse(iValue, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// User-modifiable mode of providing the value.
		/// </summary>
		/// <remarks>Only for use by the client programs.</remarks>
		/// <value>whether to prompt for the value</value>
		public virtual bool PromptForInput
		{
			// Always false and the setter discards its value; overriders supply real storage.
			get { return false; }
			set {}
		}

		/// <summary>
		/// Legacy code just used String instead of specific types like bool and double
		/// </summary>
		/// <value>Non-failing string value of the attribute</value>
		public object StringValue
		{
			get { return iValue; }
		}
		#endregion
	}
}

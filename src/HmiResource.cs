using System;
using System.IO;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// Summary description for HmiResource.
	/// </summary>
	public class HmiResource : Symbol, IHmiResource
	{
		/// <summary>
		/// Name of the XML element: <c>HmiResource</c>
		/// </summary>
		public const string XmlElementName = "HmiResource";
		
		/// <summary>
		/// IsIntrinsic property store (see IsIntrinsic for documentation)
		/// </summary>
		protected bool m_IsIntrinsic;

		/// <summary>
		/// Set by the constructors and used without null checks by iSetName, Location and
		/// GetPropertyModifiableInfo.
		/// </summary>
		private HmiResources m_HmiResourceOwnerList;

		/// <summary>
		/// Property info for IHmiResource attributes/properties
		/// </summary>
		private static PropertyModifiableInfoList m_PropertyInfoList;

		/// <summary>
		/// Don't call the overridden property.
		/// </summary>
		/// <param name="value">the passed parameter</param>
		protected override void iSetName(string value)
		{
			bool saved = false;
			string oldName = iName;

			// The owner list is keyed by name, so a renamed resource is taken out under its old
			// name and put back under the new one; otherwise its old key would stay stale.
			if (iName != value &&
				iName != null && iName.Length > 0 
				&& m_HmiResourceOwnerList.Contains(iName))
			{
				m_HmiResourceOwnerList.Remove(this);
				saved = true;
			}
			
			// If the re-add throws, for example AddNameInUse, the old name and the entry are put
			// back before the exception propagates.
			try
			{
				base.iSetName(value);
			}
			finally
			{
				if (saved)
				{
					try
					{
						m_HmiResourceOwnerList.Add(this);
					}
					catch
					{
						base.iSetName(oldName);
						m_HmiResourceOwnerList.Add(this);
						throw;
					}
				}
			}
		}


		/// <summary>
		/// Construct an empty resource; passing in the list that contains it
		/// </summary>
		public HmiResource(HmiResources hmiResourceList)
		{
			m_HmiResourceOwnerList = hmiResourceList;
		}

		
		/// <summary>
		/// Construct specific resource
		/// </summary>
		/// <param name="hmiResourceList">the list that contains it</param>
		/// <param name="name">name of the resource</param>
		public HmiResource(HmiResources hmiResourceList, string name) : this(hmiResourceList)
		{
			// Writes the field directly, bypassing the rename handling, since the resource is not
			// in the list yet.
			iName = name;
		}
 
		#region HmiResource -- ILocatable members -- Location
		/// <summary>
		/// This overrides the empty definition in ILocatable; construct a locator from the containing list
		/// by appending our LocatorID to it.
		/// </summary>
		/// <value>Locator to this resource</value>
		public Locator Location
		{
			get
			{
				return m_HmiResourceOwnerList.Location.Add(LocatorID);
			}
		}

		#endregion
    
		#region IHmiResource implementations for HmiResource
		string IHmiResource.Name			// Name -- overridden to only allow when not a KNOWN resource.
		{
			get 
			{ 
				return iName;
			}
			set 
			{ 
				if (value != iName)
				{
					// The check happens before the change and UpdateDiffs afterwards with its
					// result, so the device records the edit only after it is applied.
					PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Name", this);
					// Assigning through the name setter runs iSetName's rename logic, keeping the
					// owner's name key current.
					iName = value;
					PropertyModifiableInfo.UpdateDiffs(pmi, iDevice);
				}
			}
		}

		string IHmiResource.Description	// Description
		{
			get 
			{ 
				return iDescription;
			}
			set 
			{ 
				if (value != iDescription)
				{
					PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("Description", this);
					iDescription = value;
					PropertyModifiableInfo.UpdateDiffs(pmi, iDevice);
				}
			}
		}

		string IHmiResource.DescriptionAlt	// DescriptionAlt
		{
			get 
			{ 
				return iDescriptionAlt;
			}
			set 
			{ 
				if (value != iDescriptionAlt)
				{
					PropertyModifiableInfo pmi = PropertyModifiableInfo.CheckModify("DescriptionAlt", this);
					iDescriptionAlt = value;
					PropertyModifiableInfo.UpdateDiffs(pmi, iDevice);
				}
			}
		}

		bool IHmiResource.IsIntrinsic		// IsIntrinsic
		{
			get
			{
				return IsIntrinsic;
			}
		}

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
			if (m_PropertyInfoList==null)
			{
				m_PropertyInfoList = new PropertyModifiableInfoList();
				// IsIntrinsic is listed as Create-only, so it can be set when a resource is made
				// but not changed later.
				m_PropertyInfoList.Add(new PropertyModifiableInfo("IsIntrinsic", Modifiable.Create));
			}
			PropertyModifiableInfo res = m_PropertyInfoList[propName];
			if (res==null)
			{
				res = base.GetPropertyModifiableInfo(propName, authorizeModify);
				// Name and Description of intrinsic resources are locked to Create; the shared
				// entry is cloned so other resources keep their base setting.
				if (IsIntrinsic && res != null)
				{
					if (propName == "Name" || propName=="Description")
					{
						res = res.Clone();
						res.Modifiable = Modifiable.Create;
					}
				}
			}
			if (res==null)
				return res;
			// Access is asked of the owning list, which defers to its system; with no system,
			// access is refused.
			if (res.Modifiable == Modifiable.ConditionallyModifiable &&
				m_HmiResourceOwnerList.CanAccess(res.Access, authorizeModify))
			{
				res = res.Clone();
				res.Modifiable = Modifiable.Modifiable;
			}
			return res;
		}

		#endregion

		/// <summary>
		/// Treat <c>IsIntrinsic</c> property specially; all other attributes are passed through
		/// to the base class.
		/// </summary>
		/// <param name="reader"> the reader</param>
		public override void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			base.ImportXmlAttributes(reader);
			if (reader.HasAttribute("IsIntrinsic"))
			{
				// Only read when present, so a resource with no IsIntrinsic attribute in the file
				// keeps its current value.
				IsIntrinsic = reader.AttrToBoolean();
			}
		}

		/// <summary>
		/// Import an XML element and return whether it was handled or not
		/// </summary>
		/// <param name="reader">the reader</param>
		/// <returns>true if the element was handled, otherwise false</returns>
		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			// Handle nothing by default
			return false;
		}

		/// <summary>
		/// Treat <c>IsIntrinsic</c> property specially; all other attributes are passed through
		/// to the base class.
		/// </summary>
		/// <param name="writer">the passed parameter</param>
		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);
			if (IsIntrinsic)
			{
				// Written only when true; on import a missing attribute leaves the value
				// unchanged, so the flag round-trips.
				writer.WriteAttr("IsIntrinsic", IsIntrinsic);
			}
		}

		/// <summary>
		/// Write out child items (none at this level)
		/// </summary>
		/// <param name="writer">the passed parameter</param>
		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
		
		/// <summary>
		/// IsIntrinsic indicates whether the resource is
		/// one of the kinds shipped with the software components.
		/// </summary>
		public bool IsIntrinsic
		{
			get
			{ 
				return m_IsIntrinsic; 
			}
			set
			{ 
				m_IsIntrinsic = value; 
			}
		}
	}
}

using System;
using System.IO;
using System.Collections;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{
	/// <summary>
	/// Collection of HMI resources owned by a system.
	/// </summary>
	public class HmiResources : IHmiResources
	{
		/// <summary>
		/// Name of the XML element: <c>HmiResources</c>
		/// </summary>
		public const string XmlElementName = "HmiResources";

		
		/// <summary>
		/// May be null; CanAccess allows for that, but LocatorID, Location, Save and Open
		/// dereference it.
		/// </summary>
		private ISystem m_Sys;				// the system this resource list is part of
		
		// used to store and locate resource objects
		protected IDictionary m_HmiResourcesHash = new SortedList(new CaseInsensitiveComparer());
		/// <summary>
		/// Kept in step with the sorted name table but holds insertion order; Resources exposes
		/// this order while enumeration, Find and export use the table's sorted order.
		/// </summary>
		protected ArrayList m_HmiResourcesList = new ArrayList();

		/// <summary>
		/// Create a list owned by the given system.
		/// </summary>
		/// <param name="theSystem">the system owning the resources</param>
		public HmiResources(ISystem theSystem)
		{
			m_Sys = theSystem;
			InitIntrinsics();
		}
		
		private void InitIntrinsics()
		{
		}
		#region IHmiResources members -- ILocatable interface -- IProtectedInterface -- CanAccess

		/// <summary>
		/// Indicate whether the caller has access to perform operations
		/// on protected functions / elements.
		/// </summary>
		/// <param name="right">kind(s) of access requested (e.g. CHANGE, READ)</param>
		/// <param name="authorize">
		/// Parameter that determines whether to authorize <c>right</c> for the caller.
		/// <c>true</c> means authorize; <c>false</c> means just check to see if authorized already.
		/// </param>
		/// <returns>
		/// If the caller is authorized to achieve <c>right</c>, or 
		/// if the argument<c> authorize=true</c> and the caller is authorized to achieve it by
		/// being authorized previously,
		/// return true.  Otherwise, return false;
		/// </returns>
		/// <remarks>
		/// The check is delegated to the owning system; without a system, access is denied.
		/// </remarks>
		/// <seealso cref="ILocatable"/>
		public bool CanAccess(AccessRight right, bool authorize)
		{
			// With no owning system every access check fails, so the interface Add and Remove
			// calls do nothing.
			return (m_Sys != null && m_Sys.CanAccess(right, authorize));
		}
		#endregion

		#region HmiResources members -- ILocatable interface -- LocatorID,Location,Find

		/// <summary>
		/// Get the locator ID of the resource list among all lists.
		/// </summary>
		/// <value>"HmiResources:" followed by the name of the owning system</value>
		/// <remarks>This is used by <c>Location</c> to find the Locator of the list.</remarks>
		public string LocatorID
		{
			get
			{
				// For a system named "S1" this gives "HmiResources:S1".
				return "HmiResources:" + m_Sys.Name;
			}
		}
		/// <summary>
		/// Get the Locator of the resource list within its owning system
		/// </summary>
		/// <value>a locator of the resource list within its owner</value>
		public Locator Location
		{
			get
			{
				return m_Sys.Location.Add(LocatorID);
			}
		}


		/// <summary>
		/// Find the resource whose locator ID matches the specified locator's item at the given index.
		/// </summary>
		/// <param name="loc">Locator indicating what to find within the items in this list.</param>
		/// <param name="index">index into the locator items; each resource is compared against loc[index]</param>
		/// <returns>the first resource whose <c>LocatorID</c> matches, or null if none does</returns>
		public ILocatable Find(Locator loc, int index)
		{
			foreach (HmiResource hmiResource in m_HmiResourcesHash.Values)
			{
				// Compared with ==, so matching is case-sensitive even though name lookup is not.
				if (hmiResource.LocatorID == loc[index])
				{
					return hmiResource;
				}
			}
			return null;
		}

		#endregion

		#region HmiResources members -- ISearchable members
		/// <summary>
		/// Find occurances of <c>searhText</c> in the properties of the contained resources.
		/// </summary>
		/// <param name="searchText">search text for string search</param>
		/// <param name="howTo">how to match the string (as substring or entire string, whether to use
		/// regular expressions, and which regular expressions to use if applicable).</param>
		/// <param name="options">whether to match values and errors again (if yes, add to the
		/// results list a TreeValueOrErrorFindInfo subclass for that item).</param>
		/// <param name="results">the final result of the search is appended to this instance.</param>
		/// <remarks>The implementation may rebuild the entire list to perform this search.</remarks>
		public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			bool found = false;
			// Searching a snapshot lets a resource's search change the table without breaking the
			// loop.
			ArrayList resourcesCopy = new ArrayList(m_HmiResourcesHash.Count);
			resourcesCopy.AddRange(m_HmiResourcesHash.Values);
			foreach (HmiResource hmiResource in resourcesCopy)
			{
				// |= makes sure every resource is searched, not just those before the first hit.
				found |= hmiResource.Search(searchText, howTo, options, results);
			}
			return found;
		}

		/// <summary>
		/// Replace any occuranceof <c>toBeReplaced</c> with <c>toReplaceWith</c> in the properties of the contained resources.
		/// </summary>
		/// <param name="toBeReplaced">search text for matching text to be replaced in a string search</param>
		/// <param name="toReplaceWith">substitute text for the replacement in a string search</param>
		/// <param name="howTo">how to match the string (as substring or entire string, whether to use
		/// regular expressions, and which regular expressions to use if applicable).</param>
		/// <param name="options">whether to match values and errors again (if yes, add to the
		/// results list a TreeValueOrErrorFindInfo subclass for that item).</param>
		/// <param name="results">the final result of the search is appended to this instance.</param>
		/// <param name="undoRecord">modifications made by the replacement operation</param>
		/// <param name="changeEffect">whether PCS changed</param>
		/// <returns>whether there was a replacement made, whether explicitly indicated or not
		/// in the passed <c>results</c> parameter.</returns>
		/// <remarks>No replacement is performed on resources.</remarks>
		public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			// Resources are never changed by replace; out parameters still have to be set.
			undoRecord = null;
			changeEffect = ChangeEffectLevel.NEITHER;
			return false;
		}
		#endregion

		#region HmiResources members -- ReadOnly properties for namespace pollution-proofing
		/// <summary>
		/// Array-accessed indexer, indexed by string name
		/// </summary>
		/// <value>returns a symbol (IHmiResource) for name, or null if not found (case insensitively)</value>
		public IHmiResource this[string name] 
		{ 
			// SortedList with a case-insensitive comparer: "Alarm" and "ALARM" are the same key,
			// and a missing name returns null.
			get { return (IHmiResource)m_HmiResourcesHash[name]; }
		}

		/// <summary>
		/// Add a resource to the end of the collection of definitions.
		/// </summary>
		/// <param name="hmiResource">a resource to add to the collection of resources</param>
		public IHmiResource Add(IHmiResource hmiResource)
		{
			// Throws on a duplicate name, ignoring case; a null name makes the table throw.
			if (m_HmiResourcesHash.Contains(hmiResource.Name))
			{
				throw new GEException(ExceptionResources.AddNameInUse, hmiResource.Name);
			}
			m_HmiResourcesHash.Add(hmiResource.Name, hmiResource);
			m_HmiResourcesList.Add(hmiResource);
			return hmiResource;
		}

		IHmiResource IHmiResources.Add(IHmiResource hmiResource)
		{
			// The interface path asks for and may grant USER_ADMIN; a refusal returns null, not an
			// exception.
			if (!CanAccess(AccessRight.USER_ADMIN, true))
				return null;
			return Add(hmiResource);
		}

		/// <summary>
		/// Add a resource to the end of the collection of definitions.
		/// </summary>
		/// <param name="name">the name of the resource being added</param>
		public IHmiResource Add(string name)
		{
			// The new resource is bound to this list so later renames re-key it here.
			IHmiResource hmiResource = new HmiResource(this, name);
			Add(hmiResource);
			return hmiResource;
		}
		
		IHmiResource IHmiResources.Add(string name)
		{
			if (!CanAccess(AccessRight.USER_ADMIN, true))
				return null;
			return Add(name);
		}

		/// <summary>
		/// Get the system that owns this resource list object
		/// </summary>
		public ISystem TheSystem
		{
			get 
			{ 
				return m_Sys; 
			}
		}
	
		/// <summary>
		/// Clear the collection of resources
		/// </summary>
		public void Clear()
		{
			m_HmiResourcesHash.Clear();
			m_HmiResourcesList.Clear();
			// Intrinsic resources are put back after every clear, so a cleared list still holds
			// them.
			InitIntrinsics();
		}
		
		/// <summary>
		/// Return true if and only if there is a definition with the specified name
		/// </summary>
		/// <param name="name">the name of the resource to check for membership within this collection</param>
		public bool Contains(string name)
		{
			return m_HmiResourcesHash.Contains(name);
		}

		/// <summary>
		/// Remove the specified resource from the collection.
		/// </summary>
		/// <param name="name">the name of the resource to remove from the collection</param>
		public void Remove(string name)
		{
			// A missing name leaves both collections unchanged.
			object hmiResource = m_HmiResourcesHash[name];
			m_HmiResourcesHash.Remove(name);
			m_HmiResourcesList.Remove(hmiResource);
		}
		
		/// <summary>
		/// Remove the specified resource from the collection.
		/// </summary>
		/// <param name="hmiResource">The resource to remove from the collection</param>
		public void Remove(IHmiResource hmiResource)
		{
			// Removes by the resource's current name, so it must be called before any change to
			// that name, as iSetName does.
			m_HmiResourcesHash.Remove(hmiResource.Name);
			m_HmiResourcesList.Remove(hmiResource);
		}

		void IHmiResources.Remove(string name)
		{
			// Without USER_ADMIN the removal is silently skipped.
			if (!CanAccess(AccessRight.USER_ADMIN, true))
				return;
			Remove(name);
		}

		void IHmiResources.Remove(IHmiResource hmiResource)
		{
			if (!CanAccess(AccessRight.USER_ADMIN, true))
				return;
			Remove(hmiResource);
		}

		/// <summary>
		/// Count of the number of resource definitions in the collection
		/// </summary>
		public int Count
		{
			get
			{ 
				return m_HmiResourcesHash.Count; 
			}
		}
	
		/// <summary>
		/// Copy the names of the resource definitions to an array, and return that array.
		/// </summary>
		public string[] HmiResourceNames
		{
			get
			{
				// Names come out in case-insensitive sorted order.
				string[] hmiResourceNames = new string[m_HmiResourcesHash.Count];
				m_HmiResourcesHash.Keys.CopyTo(hmiResourceNames, 0);
				return hmiResourceNames;
			}
		}

		/// <summary>
		/// Return an ArrayList of all the IHmiResource's
		/// </summary>
		public ICollection Resources
		{
			get
			{
				// The live list is returned, so callers can change it and leave it out of step
				// with the name table.
				return m_HmiResourcesList;
			}
		}
    
		/// <summary>
		/// Get an enumerator that enumerates all the IHmiResource values.
		/// </summary>
		/// <returns>an enumerator of all the IHmiResource values</returns>
		/// <remarks>This is supported because there is no type-specific enumerator.</remarks>
		public IEnumerator GetEnumerator()
		{
			return m_HmiResourcesHash.Values.GetEnumerator();
		}

		#endregion

		#region HmiResources members -- XML serialization

		/// <summary>
		/// Get the known filename ("HmiResources.xml") where this list of resources can be found
		/// </summary>
		/// <returns>file name of the XML data file holding the resource defs</returns>
		public static string FileName
		{
			get { return "HmiResources.xml"; }
		}

		/// <summary>
		/// Save the resource list to a file.
		/// </summary>
		public virtual void Save()
		{
			string path = m_Sys.WorkingDirectory;
			DirectoryInfo di = new DirectoryInfo(path);
			// The working directory is created on first save so the write does not fail on a fresh
			// system.
			if (! di.Exists)
			{
				di.Create();
			}
			path = Path.Combine(m_Sys.WorkingDirectory, FileName);
			XmlDocWriter.WriteToFile(this, path, XmlOptions.DEFAULT);
		}

		/// <summary>
		/// reads the list of resources from disk.
		/// </summary>
		public virtual void Open()
		{
			string path = Path.Combine(m_Sys.WorkingDirectory, FileName);
			// A missing file is not an error; the list keeps what it holds.
			if (! File.Exists(path))
				return;

			// Intrinsics are set up before reading, so file entries with the same names update
			// them rather than being added twice.
			InitIntrinsics();
			XmlDocReader.ReadFile(path, null, this);
		}

		/// <summary>
		/// Import the resource list attributes when they appear in the XML document
		/// followed by list of resources
		/// </summary>
		/// <param name="reader">the passed parameter</param>
		/// <remarks>this is where we would import any attributes pertaining
		/// to the list of resources.</remarks>
		public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
		}

		/// <summary>
		/// Import within this object from the action associated with a given (consumable) part of the element.
		/// </summary>
		/// <param name="reader">Interface to reader that would possible call each corresponding level-consuming import method</param>
		/// <returns>bool value denoting whether the reader tag was consumed and state was updated</returns>
		public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (reader.Name == HmiResource.XmlElementName)
			{
				HmiResource sym = new HmiResource(this);
				reader.Import(sym);
                // A name already present, such as an intrinsic, keeps its object and flags; only
                // the two descriptions are copied from the file.
                if (m_HmiResourcesHash.Contains(sym.iName))
                {
                    HmiResource existing = this[sym.iName] as HmiResource;
                    // upgrade descriptions (when allowed)
                    existing.iDescription = sym.iDescription;
                    existing.iDescriptionAlt = sym.iDescriptionAlt;
                }
                else
                {
                    // New names go through the public Add, which skips the access check used by
                    // the interface Add.
                    this.Add(sym);
                }
				return true;
			}
			return false;
		}

		/// <summary>
		/// Write out the attributes; there are no write attributes associated with
		/// the resource list
		/// </summary>
		/// <param name="writer">the passed parameter</param>
		public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
		}
		
		/// <summary>
		/// Write each specific resource using
		/// its XML serializer
		/// </summary>
		/// <param name="writer">the passed parameter</param>
		public virtual void ExportXmlElements(IXmlTextWriterEx writer)
		{
			// Exported in sorted name order, so the file does not depend on insertion order.
			foreach (HmiResource sym in m_HmiResourcesHash.Values)
			{
				writer.Export(sym, HmiResource.XmlElementName);
			}
		}

		#endregion

    }
}

/*
 * Keeps a tree of named plant areas and saves it as a flat list of dotted paths in PlantAreas.xml
 * in the system's working directory. Export writes every node's path through AreaArray, parents
 * before children. Import splits each path on dots and finds or creates one area per level, so
 * shared prefixes merge into one branch. Open loads the file if present and always leaves at least
 * a root Plant area. Areas can also be found by locator, searched by name and cleared on disposal.
 */
using System;
using System.Collections;
using System.IO;
using QuataTro.Config.Symbols;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	public class PlantAreas : IPlantAreas, IXmlSerialize, IXmlSerializable, ILocatable, IDisposable
	{
		public const string XmlElementName = "PlantAreas";
		/// <summary>
		/// Top level of the area tree; each area holds its children in its own Areas collection.
		/// </summary>
		private PlantAreaCollection m_PlantAreaCollection;
		private ISystem System;

		public PlantAreas(ISystem system)
		{
			this.System = system;
			m_PlantAreaCollection = new PlantAreaCollection();
		}

		/// <summary>
		/// Case-insensitive linear lookup, so paths differing only in case count as one and the
		/// first spelling is kept.
		/// </summary>
		private bool Find(string text, ArrayList areapathlist)
		{
			foreach (string item in areapathlist)
			{
				if (string.Compare(text, item, true) == 0)
				{	
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Appends each area's dotted path before descending into its children, so Plant holding
		/// Hall and Office yields Plant, Plant.Hall, Plant.Office. Both branches build the path the
		/// same way, and only areas with children recurse. A null collection ends the walk.
		/// </summary>
		private void BuildAreaPath(IPlantAreaCollection areacollection, string partialarea, ArrayList areapathlist)
		{
			if (areacollection == null)
			{
				return;
			}

			foreach (PlantArea pa in areacollection)
			{
				if (pa.Areas.Count > 0)
				{
					string fullpath;
					
					if (string.IsNullOrEmpty(partialarea))
					{
						fullpath = pa.Name;
					}
					else
					{
						fullpath = partialarea + "." + pa.Name;
					}
					
					if (Find(fullpath, areapathlist) == false)
					{
						areapathlist.Add(fullpath);
					}
					
					BuildAreaPath(pa.Areas, fullpath, areapathlist);
				}
				else
				{
					string fullpath;
					
					if (string.IsNullOrEmpty(partialarea))
					{
						fullpath = pa.Name;
					}
					else
					{
						fullpath = partialarea + "." + pa.Name;
					}
					
					if (Find(fullpath, areapathlist) == false)
					{
						areapathlist.Add(fullpath);
					}
				}
			}
		}

		public string[] AreaArray()
		{
			ArrayList areapathlist = new ArrayList();

			BuildAreaPath(m_PlantAreaCollection, "", areapathlist);
			return (string[])areapathlist.ToArray(typeof(string));
		}

		#region IPlantAreas interface

		public IPlantAreaCollection Areas
		{
			get
			{
				return m_PlantAreaCollection;
			}
		}

		/// <summary>
		/// Creates the working directory if it is missing, before writing the file there.
		/// </summary>
		public void Save()
		{
	        string directory = this.System.WorkingDirectory;
			DirectoryInfo dir = new DirectoryInfo(directory);

			if (!dir.Exists)
			{
				dir.Create();
			}

			string filename = Path.Combine(this.System.WorkingDirectory, PlantAreas.FileName);
			QuataTro.Util.XmlDocWriter.WriteToFile(this, filename, QuataTro.Util.XmlOptions.Nothing);
		}

		/// <summary>
		/// Rebuilds all paths and compares them case-insensitively, so the argument must be a full
		/// dotted path from the top, such as Plant.Hall, not a bare child name.
		/// </summary>
		public bool Contains(string plantareabranch)
		{
			string[]  arealist= this.AreaArray();
			foreach (string text in arealist)
			{
				if (string.Compare(plantareabranch, text, true) == 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Errors while reading the file are caught and ignored.
		/// </summary>
		public void Open()
		{
			string filename = Path.Combine(this.System.WorkingDirectory, PlantAreas.FileName);

			try 
			{			
				if (File.Exists(filename))
				{
					XmlDocReader.ReadFile(filename, null, this);
				}
			}
			catch 
			{			
				//nop
			}
			finally
			{
				// Runs even after a failed read, so the tree is not left empty: it gets a
				// top-level Plant area with no parent, tied back to this object.
				if (m_PlantAreaCollection.Count == 0)
				{
					m_PlantAreaCollection.Add("Plant", null).RootContainer = this;
				}
			}
		}

        public void Clear()
        {
            m_PlantAreaCollection.Clear();
        }

		#endregion

		#region ILocatable INTERFACE

		public string LocatorID
		{
			get
			{
				return "PlantAreas:" + System.Name;
			}
		}

		public Locator Location
		{
			get
			{
				return System.Location.Add(this.LocatorID);
			}
		}

		/// <summary>
		/// Follows the locator down through the areas and their children.
		/// </summary>
		public ILocatable Find(Locator loc, int index)
		{
			return Find(m_PlantAreaCollection, loc, index);
		}

		/// <summary>
		/// Matches loc[index] against each area's LocatorID at this level. A match returns that
		/// area when the locator ends after it, and otherwise descends into its children with the
		/// next index. No match gives null.
		/// </summary>
		private static ILocatable Find(IPlantAreaCollection areas, Locator loc, int index)
		{
			foreach (PlantArea pa in areas)
			{
				if (pa.LocatorID == loc[index])
					return loc[index + 1] == null ? pa : Find(pa.Areas, loc, index + 1);
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Depth-first: each area's name is tested, then its children are searched before its next
		/// sibling, so matches are collected parents before descendants.
		/// </summary>
		private void RecursiveSearch(IPlantAreaCollection searchcollection, string searchText, HowToSearch howTo, 
			                                      SearchOptions options, IPlantAreaCollection resultcollection)
		{
			bool stopbecausefoundone = false;
			
			foreach (IPlantArea pa in searchcollection)
			{
				if (SearchResultsEx.SearchString(searchText, pa.Name, howTo, options, true, out stopbecausefoundone))
				{
					resultcollection.Add(pa);
				}
				
				if (pa.Areas.Count > 0)
				{
					RecursiveSearch(pa.Areas, searchText, howTo, options, resultcollection);
				}
				
				// A stop request from the string match ends this level's loop only after the
				// current area's children have been searched.
				if (stopbecausefoundone)
				{
					return;
				}
			}
		}
				
		#region ISearchable INTERFACE
 
		/// <summary>
		/// Matches gather in a separate collection first and are then handed to results; the return
		/// value says whether any area matched.
		/// </summary>
		public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			IPlantAreaCollection searchcollection = m_PlantAreaCollection;
			IPlantAreaCollection foundcollection = new PlantAreaCollection();
			RecursiveSearch(searchcollection, searchText, howTo, options, foundcollection);

			if (foundcollection.Count > 0)
			{
				foreach (PlantArea area in foundcollection)
				{
					results.Add(area);
				}
			}
			
			return foundcollection.Count > 0;
		}
		
		/// <summary>
		/// Area names are not replaced here: both out values report no change and false is
		/// returned.
		/// </summary>
		public bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo,
			                         SearchOptions options, SearchResults results,
			                         out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
		{
			undoRecord = null;
			changeEffect = ChangeEffectLevel.None;
			return false;
		}

		#endregion

		public static string FileName
		{ 
			get
			{ 
				return "PlantAreas.xml"; 
			}
		}

        #region IXmlSerialize INTERFACE

        public void ImportXmlAttributes(IXmlTextReaderEx reader)
        {
            // nop
        }

        /// <summary>
        /// Each PlantAreaPath element adds one path to the tree. An element without Path, or with
        /// an empty one, is consumed with no change, and any other element name returns false.
        /// </summary>
        public bool ImportXmlElement(IXmlTextReaderEx reader)
        {
            if (reader.Name == "PlantAreaPath")
            {
                char[] pathdelimiter = {'.'};

                PlantArea newarea = null;
                PlantAreaCollection newcollection = m_PlantAreaCollection;

                if (reader.HasAttribute("Path"))
                {
                    string pathvalue = reader.AttrToString("Path");
                    
                    if (string.IsNullOrEmpty(pathvalue))
                    {
                        return true;
                    }
                    
                    // A leading dot marks an older file; it is dropped and the ends trimmed, so
                    // ".Plant" becomes "Plant" and ".Plant.Hall" the two levels "Plant.Hall".
                    if (pathvalue.StartsWith(".")) // some code fails if there is .plant in the name, which is true for older config files
                    {
                        pathvalue = pathvalue.TrimStart('.').Trim();
                    }

                    // Each segment is looked up at the current level and created only if missing,
                    // passing the previous level's area, or null at the top. Reading Plant.Hall
                    // after Plant reuses Plant and adds Hall beneath it.
                    string[] reachedsplit = pathvalue.Split(pathdelimiter);

                    foreach (string s in reachedsplit)
                    {
                        PlantArea foundarea = (PlantArea)newcollection.Find(s);
                        if (foundarea  == null)
                        {
                            foundarea = (PlantArea)newcollection.Add(s, newarea);
                        }
                        
                        newcollection = (PlantAreaCollection) foundarea.Areas;
                        // Every area on the path, new or existing, gets this object as its root
                        // container.
                        foundarea.RootContainer = this;
                        
                        newarea = foundarea;
                    }
                }

                return true;
            }

            return false;
        }

        public void ExportXmlAttributes(IXmlTextWriterEx writer)
        {
            // nop
        }

        /// <summary>
        /// Paths come from AreaArray, so every area, inner nodes included, gets its own element and
        /// import can rebuild the same tree.
        /// </summary>
        public void ExportXmlElements(IXmlTextWriterEx writer)
        {
            string[] areas = AreaArray();

            if (areas.Length > 0)
            {
                foreach (string s in areas)
                {
                    writer.WriteStartElement("PlantAreaPath");
                    writer.WriteAttr("Path", s);
                    writer.WriteEndElement();
                }
            }
        }
        #endregion

        #region IDisposable INTERFACE
        /// <summary>
        /// Drops the system reference before clearing, so Save, Open and Location can't be used
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            this.System = null;
            this.Clear();
        }
        #endregion

    }
}

/*
 * Models plant areas as a named tree: each PlantArea keeps a parent link, a child list of type
 * PlantAreaCollection and, for top-level areas, a root container. Dotted paths are built by
 * walking up the parent links, and locators are built by walking up through parents to the root
 * container. After a search-and-replace renames an area, the new name is checked
 * case-insensitively against the parent's children, and a clash restores the old name and throws.
 * PlantAreaCollection is an ArrayList with typed wrappers whose access check always passes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
    /// <summary>
    /// The name is kept in the m_Name field inherited from Symbol, which the constructors, Name,
    /// FullPath, ToString and LocatorID all read.
    /// </summary>
    public class PlantArea : Symbol, IPlantArea, IModifiable, ILocatable
    {
        /// <summary>
        /// A null parent marks a top-level area; Location then falls back to m_RootContainer.
        /// </summary>
        private IPlantArea m_parent;
        private IPlantAreas m_RootContainer;
        private PlantAreaCollection m_PlantAreaCollection;

        /// <summary>
        /// Chaining to the parent-only constructor first creates the child collection, so every
        /// instance has a non-null Areas list.
        /// </summary>
        public PlantArea(string text, IPlantArea parent): this(parent)
        {
            m_Name = text;
            
            m_parent = parent;
        }

        public PlantArea(IPlantArea parent)
        {
            m_PlantAreaCollection = new PlantAreaCollection(); 
            
            m_parent = parent;
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // The value is stored only when the inherited Edit access check passes; otherwise
                // the assignment is dropped without an error.
                if (CanAccess(AccessRight.Edit, true))
                    m_Name = value;
            }
        }

        public IPlantAreaCollection Areas
        {
            get
            {
                return m_PlantAreaCollection;
            }
        }

        public IPlantArea Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        /// <summary>
        /// Both the explicit interface property and the public property read and write the same
        /// field.
        /// </summary>
        IPlantAreas IPlantArea.RootContainer
        {
            get
            {
                return m_RootContainer;
            }
            set
            {
                m_RootContainer = value;
            }
        }

        public IPlantAreas RootContainer
        {
            get
            {
                return m_RootContainer;
            }
            set
            {
                m_RootContainer = value;
            }
        }

        /// <summary>
        /// Walks parent links upward and prepends each name. For example, "Pump" under "Line1"
        /// under "Plant" gives "Plant.Line1.Pump".
        /// </summary>
        public string FullPath()
        {
            string path = m_Name;
            IPlantArea p = m_parent;
            while (p != null)
            {
                path = p.Name + "." + path;
                p = p.Parent;
            }
            return path;
        }

        public override string ToString()
        {
            return m_Name;
        }

        #region ILocatable Members

        public override string LocatorID
        {
            get
            {
                return "PlantArea:" + m_Name;
            }
        }

        /// <summary>
        /// A child appends its LocatorID to its parent's locator, and a top-level area appends it
        /// to its root container's. Both casts assume the concrete PlantArea and PlantAreas types.
        /// A top-level area with no root container yields null.
        /// </summary>
        public Locator Location
        {
            get
            {
                if (m_parent == null)
                {
                    if (m_RootContainer != null)
                    {
                        return ((PlantAreas)m_RootContainer).Location.Add(this.LocatorID);
                    }
                }
                else
                    return ((PlantArea)m_parent).Location.Add(this.LocatorID);

                return null;
            }
        }
        public override bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
        {
            string oldName = this.Name;
            int count;
            // The old name is captured before the base replace so it can be restored if the new
            // name clashes.
            bool retVal = base.Replace(toBeReplaced, toReplaceWith, howTo, options, results, out undoRecord, out changeEffect);
            if (retVal && this.Parent != null)
            {
                count = 0;
                // If this area is in its parent's list it matches itself, so only a count above
                // one means a sibling has the same name, ignoring case.
                foreach (IPlantArea pa in this.Parent.Areas)
                {
                    if (String.Compare(pa.Name, this.Name, true) == 0)
                        count++;
                }
                if (count > 1)
                {
                    // The exception is built before the rollback so its message names the clashing
                    // new name.
                    GEException ex = new GEException(ExceptionResources.AddNameInUse, this.Name);
                    this.Name = oldName;
                    throw ex;
                }
            }
            return retVal;
        }
        #endregion
    }
    
    /// <summary>
    /// A plain ArrayList of plant areas. The guarded interface members behave exactly like the
    /// public ones, because CanAccess always returns true.
    /// </summary>
    public class PlantAreaCollection : ArrayList, IPlantAreaCollection
    {
        #region IPlantAreaCollection Members

        public bool CanAccess()
        {
            return true;
        }

        /// <summary>
        /// Builds an area without adding it to this list.
        /// </summary>
        public IPlantArea Create(string text, IPlantArea parent)
        {
            return new PlantArea(text, parent);
        }

        public IPlantArea Add(string text, IPlantArea parent)
        {
            PlantArea pa = new PlantArea(text, parent);
            base.Add(pa);
            return pa;
        }

        /// <summary>
        /// Returns the ArrayList index of the added item, or -1 if access is denied.
        /// </summary>
        int IPlantAreaCollection.Add(IPlantArea value)
        {
            if (CanAccess())
                return base.Add(value);
            return -1;
        }

        IPlantArea IPlantAreaCollection.Create(string text, IPlantArea parent)
        {
            if (CanAccess())
                return new PlantArea(text, parent);
            return null;
        }

        IPlantArea IPlantAreaCollection.Add(string text, IPlantArea parent)
        {
            if (CanAccess())
            {
                PlantArea pa = new PlantArea(text, parent);
                // Overload resolution picks the typed Add(IPlantArea) below, because PlantArea is
                // more specific than object.
                this.Add(pa);
                return pa;
            }
            return null;
        }
        #endregion


        void IPlantAreaCollection.Insert(int index, IPlantArea value)
        {
            if (CanAccess())
                base.Insert(index, value);
        }

        void IPlantAreaCollection.Remove(IPlantArea value)
        {
            if (CanAccess())
                base.Remove(value);
        }

        /// <summary>
        /// These members hide ArrayList's object-typed versions so that callers holding a
        /// PlantAreaCollection get IPlantArea-typed calls.
        /// </summary>
        public new int Add(IPlantArea value)        { return base.Add(value); }
        public new bool Contains(IPlantArea value)  { return base.Contains(value); }
        public new int IndexOf(IPlantArea value)    { return base.IndexOf(value); }
        public new void Insert(int index, IPlantArea value) { base.Insert(index, value); }
        public new void Remove(IPlantArea value) { base.Remove(value); }

        /// <summary>
        /// Returns the first area whose name matches text, ignoring case, or null when there is no
        /// match.
        /// </summary>
        public IPlantArea Find(string text)
        {
            foreach (IPlantArea pa in this)
            {
                if (String.Compare(pa.Name, text, true) == 0)
                    return pa;
            }
            return null;
        }
    }
}

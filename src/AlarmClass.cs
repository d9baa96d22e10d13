/*
 * Models one alarm class as a configuration symbol: display colours for the normal, alarm,
 * acknowledged and blink states, a priority between 1 and 99, a sound reference and an intrinsic
 * flag. The explicit IAlarmClass setters wrap the plain properties with change tracking:
 * CheckModify is called before the write and UpdateDiffs after it. The owning AlarmClasses list is
 * used throughout: it is re-keyed on rename, and it supplies the location, the system for diffs
 * and sound lists, and the access check. GetPropertyModifiableInfo adjusts a static shared
 * property table per instance. The XML import and export methods read and write the same attribute
 * names.
 */
using System;
using QuataTro.Util;
using System.Drawing;
using System.ComponentModel;
using QuataTro.Automation;

namespace QuataTro.Config.Symbols
{

	public class AlarmClass: Symbol, IAlarmClass, IXmlSerialize, IXmlSerializable, ILocatable
	{
		public const string XmlElementName = "AlarmClass";

		protected bool m_BlinkEnabled= false;
		protected bool m_IsIntrinsic = false;

		/// <summary>
		/// Owning collection passed to the constructor. Location, the colour/priority/sound
		/// interface setters and iSetName dereference it without a null check, so a class built
		/// with a null owner fails there.
		/// </summary>
		private AlarmClasses m_AlarmClassOwnerList;

		/// <summary>
		/// Shared by every instance and built lazily on the first GetPropertyModifiableInfo call;
		/// per-instance adjustments are always made on clones so this table is never altered.
		/// </summary>
		private static PropertyModifiableInfoList m_PropertyInfoList;

		#region IAlarmClass interface

		string IAlarmClass.Name
		{
			get {return  iName;}
			// Writes only when the value actually changes, so assigning the same name records no
			// diff. CheckModify runs before the write and its result is handed to UpdateDiffs
			// after it.
			set
			{
				if(value != iName)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("Name",this);			//pMod 20.jun.03
					iName = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,iDevice);					//pMod 20.jun.03
				}
			}
		}

		/// <summary>
		/// The owner list is looked up by name, so the entry must be removed under the old name and
		/// added back under the new one. Nothing is removed when the old name is null or empty, or
		/// when the list doesn't hold it, e.g. during first naming.
		/// </summary>
		protected override void iSetName(string value)
		{
			bool lRenaming= false;							//20.jun.03
			string vOld= iName;
			if( (vOld != value) && (vOld != null) && (vOld.Length>0) && (m_AlarmClassOwnerList.Contains(vOld)) )
			{
				m_AlarmClassOwnerList.Remove(this);
				lRenaming= true;
			}
			// If the base rename throws, the finally block still re-adds the object, which then
			// carries its unchanged old name.
			try
			{
				base.iSetName(value);						//pMod 20.jun.03

			}
			finally
			{
				if(lRenaming)
				{
					// When adding under the new name fails, the old name is restored and the
					// object is re-added so the list stays consistent, and then the original
					// exception is rethrown.
					try
					{
						m_AlarmClassOwnerList.Add(this);
					}
					catch
					{
						base.iSetName(vOld);
						m_AlarmClassOwnerList.Add(this);
						throw;
					}
				}
			}
		}


		string IAlarmClass.Description
		{
			get {return  iDescription;}
			set
			{
				if(value != iDescription)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("Description",this);			//pMod 20.jun.03
					iDescription = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,iDevice);					//pMod 20.jun.03
				}
			}
		}


		string IAlarmClass.DescriptionAlt
		{
			get {return  iDescriptionAlt;}
			set
			{
				if(value != iDescriptionAlt)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("DescriptionAlt",this);			//pMod 20.jun.03
					iDescriptionAlt = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,iDevice);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.NormalForegroundColor
		{
			get {return NormalForegroundColor;}
			set
			{
				if(NormalForegroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("NormalForegroundColor",this);			//pMod 20.jun.03
					this.NormalForegroundColor = value;
					// The colour, blink, priority and sound setters report diffs against the
					// owner's system, whereas the text properties above use iDevice.
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.NormalBackgroundColor
		{
			get {return NormalBackgroundColor;}
			set
			{
				if(NormalBackgroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("NormalBackgroundColor",this);			//pMod 20.jun.03
					this.NormalBackgroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.AlarmForegroundColor
		{
			get {return AlarmForegroundColor;}
			set
			{
				if(AlarmForegroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("AlarmForegroundColor",this);			//pMod 20.jun.03
					this.AlarmForegroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.AlarmBackgroundColor
		{
			get {return AlarmBackgroundColor;}
			set
			{
				if(AlarmBackgroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("AlarmBackgroundColor",this);			//pMod 20.jun.03
					this.AlarmBackgroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.BlinkForegroundColor
		{
			get {return BlinkForegroundColor;}
			set
			{
				if(BlinkForegroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("BlinkForegroundColor",this);			//pMod 20.jun.03
					this.BlinkForegroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.BlinkBackgroundColor
		{
			get {return BlinkBackgroundColor;}
			set
			{
				if(BlinkBackgroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("BlinkBackgroundColor",this);			//pMod 20.jun.03
					this.BlinkBackgroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		bool IAlarmClass.BlinkEnabled
		{
			get {return BlinkEnabled;}
			set
			{
				if(BlinkEnabled != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("BlinkEnabled",this);			//pMod 20.jun.03
					this.BlinkEnabled = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.AckForegroundColor
		{
			get {return AckForegroundColor;}
			set
			{
				if(AckForegroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("AckForegroundColor",this);			//pMod 20.jun.03
					this.AckForegroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		Color IAlarmClass.AckBackgroundColor
		{
			get {return AckBackgroundColor;}
			set
			{
				if(AckBackgroundColor != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("AckBackgroundColor",this);			//pMod 20.jun.03
					this.AckBackgroundColor = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		int IAlarmClass.Priority
		{
			get {return Priority;}
			set
			{
				// The write goes through the validating Priority setter, so an out-of-range value
				// throws after CheckModify but before UpdateDiffs runs.
				if(Priority != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("Priority",this);			//pMod 20.jun.03
					this.Priority = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		string IAlarmClass.SoundReference
		{
			get {return SoundReference;}
			set
			{
				if(SoundReference != value)
				{
					var pInfo= PropertyModifiableInfo.CheckModify("SoundReference",this);			//pMod 20.jun.03
					this.SoundReference = value;
					PropertyModifiableInfo.UpdateDiffs(pInfo,this.m_AlarmClassOwnerList.TheSystem);					//pMod 20.jun.03
				}
			}
		}

		/// <summary>
		/// Read-only through the interface; only the public property or XML import can change it.
		/// </summary>
		bool IAlarmClass.IsIntrinsic
		{
			get {return IsIntrinsic;}
		}

		#endregion IAlarmClass interface

		/// <summary>
		/// These initial values match the defaults registered for the colour properties in
		/// GetPropertyModifiableInfo, and they stay in effect for any colour attribute absent on
		/// import.
		/// </summary>
		protected Color m_NormalForegroundColor= Color.Black;
		public Color NormalForegroundColor
		{
			get { return m_NormalForegroundColor;  }
			set { m_NormalForegroundColor= value;  }
		}

		protected Color m_NormalBackgroundColor= Color.White;
		public Color NormalBackgroundColor
		{
			get { return m_NormalBackgroundColor;  }
			set { m_NormalBackgroundColor= value;  }
		}

		protected Color m_AlarmForegroundColor= Color.White;
		public Color AlarmForegroundColor
		{
			get { return m_AlarmForegroundColor;  }
			set { m_AlarmForegroundColor= value;  }
		}

		protected Color m_AlarmBackgroundColor= Color.Red;
		public Color AlarmBackgroundColor
		{
			get { return m_AlarmBackgroundColor;  }
			set { m_AlarmBackgroundColor= value;  }
		}

		protected Color m_AckForegroundColor= Color.Red;
		public Color AckForegroundColor
		{
			get { return m_AckForegroundColor;  }
			set { m_AckForegroundColor= value;  }
		}

		protected Color m_AckBackgroundColor= Color.White;
		public Color AckBackgroundColor
		{
			get { return m_AckBackgroundColor;  }
			set { m_AckBackgroundColor= value;  }
		}

		protected Color m_BlinkForegroundColor= Color.Red;
		public Color BlinkForegroundColor
		{
			get { return m_BlinkForegroundColor;  }
			set { m_BlinkForegroundColor= value;  }
		}

		protected Color m_BlinkBackgroundColor= Color.White;
		public Color BlinkBackgroundColor
		{
			get { return m_BlinkBackgroundColor;  }
			set { m_BlinkBackgroundColor= value;  }
		}

		/// <summary>
		/// Backed by m_BlinkEnabled, which starts false.
		/// </summary>
		public bool BlinkEnabled
		{
			get { return m_BlinkEnabled;  }
			set { m_BlinkEnabled= value;  }
		}

		/// <summary>
		/// Starts at 99, the top of the range the setter accepts.
		/// </summary>
		protected int m_Priority= 99;
		public int Priority
		{
			get { return m_Priority;  }
			set
			{
				// Accepted range is 1 to 99 inclusive; 0 or 100 throws GEException carrying the
				// rejected value, and the stored value is left unchanged.
				if((value<1) || (value>99))
				{
					throw( new GEException(ExceptionResources.AlarmClassPriorityOutOfRange,value) );
				}
				m_Priority= value;
			}
		}

		protected string m_SoundReference= "";
		public string SoundReference
		{
			get { return m_SoundReference;  }
			set { m_SoundReference= value;  }
		}

		public bool IsIntrinsic
		{
			get { return m_IsIntrinsic;  }
			set { m_IsIntrinsic= value;  }
		}


		/// <summary>
		/// Only stores the owner. It doesn't add this object to the owner list, so membership is
		/// handled by the caller.
		/// </summary>
		public AlarmClass(AlarmClasses alarmClassList )
		{
			m_AlarmClassOwnerList = alarmClassList;
		}
		public AlarmClass(AlarmClasses alarmClassList, string name)
			: this(alarmClassList)
		{
			// Assigns the name right after the owner is stored, so iSetName's list logic can find
			// the owner if it runs.
			this.iName = name;
		}

		public Locator Location
		{
			get
			{
				// Extends the owner's locator with this symbol's LocatorID, so the path is only as
				// valid as the owner's location.
				return m_AlarmClassOwnerList.Location.Add(LocatorID);
			}
		}

		public override bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
		{
			// A match in SoundReference adds this object once and returns immediately without
			// running the base search, so a symbol matching in several fields still yields a
			// single result.
			if (SearchResults.SearchString(searchText, SoundReference, howTo, options, true))
			{
				results.Add(this);
				return true;
			}
			// otherwise:
			return base.Search(searchText, howTo, options, results);
		}

		public override bool Replace(string toBeReplaced, string toReplaceWith, HowToSearch howTo, SearchOptions options,
			SearchResults results, out IUndoRecord undoRecord,
			out ChangeEffectLevel changeEffect)
		{
			// The base replacement runs first. Its undo record and change level are then extended
			// with the SoundReference change rather than replaced.
			bool found = base.Replace(toBeReplaced, toReplaceWith, howTo, options, results, out undoRecord,
				out changeEffect);
			if (undoRecord == null)
				undoRecord = new UndoRecord_PropertyChange(this, "");

			string newValue; 
			// The cast below requires the undo record from the base to be an
			// UndoRecord_PropertyChange. The change effect keeps the higher of the two levels,
			// e.g. a lower base level combined with SoundReference's Graphics level yields
			// Graphics.
			if(SearchResults.ReplaceString(SoundReference, out newValue, toBeReplaced, toReplaceWith, howTo, options))
			{
				((UndoRecord_PropertyChange) undoRecord).AddChangedValue("SoundReference", SoundReference, newValue, GetPropertyModifiableInfo("SoundReference",false).ChangeLevel);
				SoundReference = newValue;
				changeEffect = (ChangeEffectLevel) System.Math.Max((int) changeEffect, (int) GetPropertyModifiableInfo("SoundReference",false).ChangeLevel);
				found = true;
			}
			return found;
		}

		public override PropertyModifiableInfo GetPropertyModifiableInfo(string propName,bool authorizeModify)
		{
			// Built once for every instance. The eight colour entries carry a default value and a
			// colour converter; Priority, SoundReference and BlinkEnabled use the Graphics change
			// level, and IsIntrinsic is Runtime.
			if(m_PropertyInfoList == null)
			{
				m_PropertyInfoList= new PropertyModifiableInfoList();

				PropertyModifiableInfoEx p;
				p= new PropertyModifiableInfoEx("NormalForegroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.Black, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("NormalBackgroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.White, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("AlarmForegroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.White, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("AlarmBackgroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.Red, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("BlinkForegroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.Red, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("BlinkBackgroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.White, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("AckForegroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.Red, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				p= new PropertyModifiableInfoEx("AckBackgroundColor",Modifiable.SymbolProp, ChangeEffectLevel.Graphics, AccessRight.Engineering,Color.White, true, new ColorConverterEx());	//pMod 20.jun.03
				p.UseUIEditorBeforeCustomTypeConverterInDataGrid= true;								// defect ap-cmp-01039 fixed
				m_PropertyInfoList.Add(p);

				m_PropertyInfoList.Add(new PropertyModifiableInfo("Priority",Modifiable.SymbolProp, ChangeEffectLevel.Graphics));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("SoundReference",Modifiable.SymbolProp, ChangeEffectLevel.Graphics));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("IsIntrinsic",Modifiable.Runtime));
				m_PropertyInfoList.Add(new PropertyModifiableInfo("BlinkEnabled",Modifiable.SymbolProp, ChangeEffectLevel.Graphics));
			}

			PropertyModifiableInfo ret = m_PropertyInfoList[propName];

			// Properties not in this table come from the base. For an intrinsic class only Name
			// and Description are switched to Runtime, and other base entries are returned as they
			// are. For other classes, base SymbolDef entries are lowered to SymbolProp.
			if(ret==null)
			{
				ret= base.GetPropertyModifiableInfo(propName,authorizeModify);
				if(IsIntrinsic && ret!=null)
				{
					if(propName=="Name"||propName=="Description")
					{
						ret= ret.Clone();
						ret.Modifiable= Modifiable.Runtime;
					}
				}
				else if(ret!=null && ret.Modifiable==Modifiable.SymbolDef)
				{
					ret= ret.Clone();
					ret.Modifiable= Modifiable.SymbolProp;
				}
			}
			else
			{
				// The sound choices are rebuilt on every call from the owner's system, with an
				// empty first entry for "no sound". For example, references {"Bell","Horn"} give
				// choices {"","Bell","Horn"}; with no system or sound container only {""} is
				// offered.
				if(propName=="SoundReference")
				{
					string[] soundReferences;
					if(m_AlarmClassOwnerList != null && m_AlarmClassOwnerList.TheSystem != null && m_AlarmClassOwnerList.TheSystem.SoundListContainer!=null)
					{
						soundReferences = m_AlarmClassOwnerList.TheSystem.SoundListContainer.SoundReferences;
					}
					else
					{
						soundReferences = new string[]{};
					}

					string[] e = new string[soundReferences.Length+1];
					e[0] = "";
					soundReferences.CopyTo(e,1);

					ret= ret.Clone();
					ret.CustomTypeConverter = new QuataTro.Util.StringSelectConverter(e, false); 
				}
			}

			// Final step for every path: a SymbolProp entry is raised to SymbolDef only when an
			// owner exists and grants the entry's access right for the requested authorization.
			if(ret.Modifiable == Modifiable.SymbolProp)									//pMod 20.May.03
			{
				if(m_AlarmClassOwnerList != null && m_AlarmClassOwnerList.CanAccess(ret.Access, authorizeModify))		
				{
					ret= ret.Clone();
					ret.Modifiable = Modifiable.SymbolDef;
				}
			}

			return ret;
		}

		/// <summary>
		/// Parses the attribute as a colour first. Only if that fails is the raw text compared,
		/// ignoring case, against the two special names "Rose" and "Dark".
		/// </summary>
		private Color ImportColor(IXmlTextReaderEx reader, string attributeName)
		{
			Color c= Color.White;
			try
			{
				c= reader.AttrToColor(attributeName);
			}
			catch
			{
				bool found= false;
				try
				{
					string strC= reader.AttrToString(attributeName);
					if(String.Compare(strC,"Rose",true)==0)
					{
						c= AlarmClassSpecialCimplicityColors.Rose;
						found= true;
					}
					else if(String.Compare(strC,"Dark",true)==0)
					{
						c= AlarmClassSpecialCimplicityColors.Dark;
						found= true;
					}
				}
				catch{}
				// Any other unparseable text rethrows the original AttrToColor exception rather
				// than returning the White initial value; failures while reading the raw string
				// are swallowed so that this original exception surfaces.
				if(!found)
				{
					throw;									
				}
			}

			return c;
		}


		public override void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			// Every attribute is optional, and a missing one leaves the current value in place.
			// Priority passes through its validating setter, so an out-of-range value in the file
			// aborts the import with GEException.
			base.ImportXmlAttributes(reader);

			if (reader.HasAttribute("SoundReference"))
			{
				this.SoundReference = reader.AttrToString("SoundReference");
			}
			if (reader.HasAttribute("Priority"))
			{
				this.Priority = reader.AttrToInt32("Priority");
			}

			if (reader.HasAttribute("NormalBackgroundColor"))
			{
				NormalBackgroundColor = ImportColor(reader, "NormalBackgroundColor");
			}
			if (reader.HasAttribute("NormalForegroundColor"))
			{
				NormalForegroundColor = ImportColor(reader, "NormalForegroundColor");
			}
			if (reader.HasAttribute("AlarmBackgroundColor"))
			{
				AlarmBackgroundColor = ImportColor(reader, "AlarmBackgroundColor");
			}
			if (reader.HasAttribute("AlarmForegroundColor"))
			{
				AlarmForegroundColor = ImportColor(reader, "AlarmForegroundColor");
			}
			if (reader.HasAttribute("AckBackgroundColor"))
			{
				AckBackgroundColor = ImportColor(reader, "AckBackgroundColor");
			}
			if (reader.HasAttribute("AckForegroundColor"))
			{
				AckForegroundColor = ImportColor(reader, "AckForegroundColor");
			}
			if (reader.HasAttribute("IsIntrinsic"))
			{
				IsIntrinsic = reader.AttrToBoolean();
			}

			if (reader.HasAttribute("BlinkBackgroundColor"))
			{
				BlinkBackgroundColor = ImportColor(reader,"BlinkBackgroundColor");
			}
			if (reader.HasAttribute("BlinkForegroundColor"))
			{
				BlinkForegroundColor = ImportColor(reader,"BlinkForegroundColor");
			}
			if (reader.HasAttribute("BlinkEnabled"))
			{
				BlinkEnabled = reader.AttrToBoolean("BlinkEnabled");
			}
		}

		/// <summary>
		/// Returns false for every child element, so none are consumed by this class.
		/// </summary>
		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			return false;
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			base.ExportXmlAttributes(writer);

			// Priority is written whenever it is positive, which includes the default 99.
			if (Priority>0)
			{
				writer.WriteAttr("Priority", Priority);				
			}
			// An empty sound reference is omitted; on import the field then keeps its empty
			// initial value, so the round trip holds.
			if (SoundReference.Length > 0)
			{
				writer.WriteAttr("SoundReference", SoundReference);
			}

			writer.WriteAttr("NormalBackgroundColor", NormalBackgroundColor);
			writer.WriteAttr("NormalForegroundColor", NormalForegroundColor);
			writer.WriteAttr("AlarmBackgroundColor", AlarmBackgroundColor);
			writer.WriteAttr("AlarmForegroundColor", AlarmForegroundColor);
			writer.WriteAttr("AckBackgroundColor", AckBackgroundColor);
			writer.WriteAttr("AckForegroundColor", AckForegroundColor);
			// Only a true flag is written; on import a missing attribute leaves IsIntrinsic at its
			// false initial value.
			if (IsIntrinsic)
			{
				writer.WriteAttr("IsIntrinsic", IsIntrinsic);
			}

			// Blink colours are only saved while blinking is enabled. A class saved with blinking
			// off reloads with the Red/White blink defaults, and any other blink colours it had
			// are lost.
			if (BlinkEnabled)
			{
				writer.WriteAttr("BlinkBackgroundColor", BlinkBackgroundColor);
				writer.WriteAttr("BlinkForegroundColor", BlinkForegroundColor);
				writer.WriteAttr("BlinkEnabled", BlinkEnabled);
			}
		}

		/// <summary>
		/// Writes nothing: every value is carried in attributes, matching ImportXmlElement, which
		/// consumes no child elements.
		/// </summary>
		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}

	}
}

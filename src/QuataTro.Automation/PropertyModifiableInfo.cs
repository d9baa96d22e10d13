using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using QuataTro.Util;

namespace QuataTro.Automation
{
	/// <summary>A handler run before or after a property changes; it may hand back an undo record.</summary>
	public delegate void PropertyModifyHandler(object oldValue, object newValue, out IUndoRecord undo);

	/// <summary>
	/// How one property may be edited: whether it is editable now, the right it needs, what a change
	/// requires, the converter an editor uses, and handlers run around a change. Setters call
	/// CheckModify before they assign and UpdateDiffs after.
	/// </summary>
	public class PropertyModifiableInfo
	{
		private string m_PropertyName;
		private Modifiable m_Modifiable;
		private ChangeEffectLevel m_ChangeLevel;
		private AccessRight m_Access;
		private bool m_Visible = true;
		private bool m_VisibleInMultipleSelect = true;
		private TypeConverter m_CustomTypeConverter;
		private string m_BeforeModifyMessage;
		private PropertyModifyHandler m_OnBeforeModify;
		private PropertyModifyHandler m_OnAfterModify;

		// The change in progress, between CheckModify and UpdateDiffs.
		private IModifiable m_Target;
		private object m_OldValue;
		private IUndoRecord m_UndoRecord;

		public PropertyModifiableInfo(string propertyName, Modifiable modifiable)
			: this(propertyName, modifiable, ChangeEffectLevel.PROJECT)
		{
		}

		public PropertyModifiableInfo(string propertyName, Modifiable modifiable, bool visible)
			: this(propertyName, modifiable)
		{
			m_Visible = visible;
		}

		public PropertyModifiableInfo(string propertyName, Modifiable modifiable, ChangeEffectLevel changeLevel)
			: this(propertyName, modifiable, changeLevel, AccessRight.Edit)
		{
		}

		public PropertyModifiableInfo(string propertyName, Modifiable modifiable, ChangeEffectLevel changeLevel, AccessRight access)
		{
			m_PropertyName = propertyName;
			m_Modifiable = modifiable;
			m_ChangeLevel = changeLevel;
			m_Access = access;
		}

		public PropertyModifiableInfo(string propertyName, Modifiable modifiable, ChangeEffectLevel changeLevel, AccessRight access, object defaultValue, bool visible)
			: this(propertyName, modifiable, changeLevel, access)
		{
			m_Visible = visible;
		}

		/// <summary>A copy of another info, made through InitFromOtherInfo.</summary>
		protected PropertyModifiableInfo(PropertyModifiableInfo src)
		{
			InitFromOtherInfo(src);
		}

		protected virtual void InitFromOtherInfo(PropertyModifiableInfo src)
		{
			m_PropertyName = src.m_PropertyName;
			m_Modifiable = src.m_Modifiable;
			m_ChangeLevel = src.m_ChangeLevel;
			m_Access = src.m_Access;
			m_Visible = src.m_Visible;
			m_VisibleInMultipleSelect = src.m_VisibleInMultipleSelect;
			m_CustomTypeConverter = src.m_CustomTypeConverter;
			m_BeforeModifyMessage = src.BeforeModifyMessage;
			m_OnBeforeModify = src.m_OnBeforeModify;
			m_OnAfterModify = src.m_OnAfterModify;
		}

		public virtual PropertyModifiableInfo Clone()
		{
			return new PropertyModifiableInfo(this);
		}

		public string PropertyName { get { return m_PropertyName; } }
		public AccessRight Access { get { return m_Access; } }
		public ChangeEffectLevel ChangeLevel { get { return m_ChangeLevel; } }

		public Modifiable Modifiable
		{
			get { return m_Modifiable; }
			set { m_Modifiable = value; }
		}

		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		public bool VisibleInMultipleSelect
		{
			get { return m_VisibleInMultipleSelect; }
			set { m_VisibleInMultipleSelect = value; }
		}

		public TypeConverter CustomTypeConverter
		{
			get { return m_CustomTypeConverter; }
			set { m_CustomTypeConverter = value; }
		}

		public PropertyModifyHandler OnBeforeModify
		{
			get { return m_OnBeforeModify; }
			set { m_OnBeforeModify = value; }
		}

		public PropertyModifyHandler OnAfterModify
		{
			get { return m_OnAfterModify; }
			set { m_OnAfterModify = value; }
		}

		/// <summary>The name an editor shows; null leaves the editor's default.</summary>
		public virtual string DisplayName { get { return null; } }

		/// <summary>The category an editor shows; null leaves the editor's default.</summary>
		public virtual string Category { get { return null; } }

		/// <summary>The description an editor shows; null leaves the editor's default.</summary>
		public virtual string Description { get { return null; } }

		/// <summary>A question the editor asks before the change, or null.</summary>
		public virtual string BeforeModifyMessage { get { return m_BeforeModifyMessage; } }

		/// <summary>The buttons of the editor's BeforeModifyMessage.</summary>
		public virtual MessageBoxButtons BeforeModifyMessageButtons { get { return MessageBoxButtons.OK; } }

		/// <summary>
		/// The undo records the before and after handlers handed back for the last change, or null
		/// when they gave none.
		/// </summary>
		public IUndoRecord UndoRecord { get { return m_UndoRecord; } }

		/// <summary>Whether the property is editable now.</summary>
		public bool IsModifiable
		{
			get
			{
				switch (m_Modifiable)
				{
					case Modifiable.Yes:
					case Modifiable.READ_WRITE:
					case Modifiable.Modifiable:
					case Modifiable.SymbolDef:
					case Modifiable.ModifiableEx:
					case Modifiable.StandardTypeEditable:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Asks the target whether the property is editable now, authorizing if needed. Throws
		/// GEException(PropertyNotModifiable) when it is not; else runs OnBeforeModify with the
		/// current value and returns the info, which UpdateDiffs takes after the assignment.
		/// </summary>
		public static PropertyModifiableInfo CheckModify(string propertyName, IModifiable target)
		{
			PropertyModifiableInfo info = target.GetPropertyModifiableInfo(propertyName, true);
			if (info == null)
				return null;
			if (!info.IsModifiable)
				throw new GEException(ExceptionResources.PropertyNotModifiable, propertyName);
			info.m_Target = target;
			info.m_OldValue = ReadProperty(target, propertyName);
			info.m_UndoRecord = null;
			if (info.OnBeforeModify != null)
			{
				IUndoRecord undo;
				info.OnBeforeModify(info.m_OldValue, null, out undo);
				info.AddUndo(undo);
			}
			return info;
		}

		/// <summary>Ends a change on a device's object: runs OnAfterModify with the old and new values.</summary>
		public static void UpdateDiffs(PropertyModifiableInfo info, IDevice device)
		{
			AfterModify(info);
		}

		/// <summary>Ends a change on a system's object: runs OnAfterModify with the old and new values.</summary>
		public static void UpdateDiffs(PropertyModifiableInfo info, ISystem system)
		{
			AfterModify(info);
		}

		private static void AfterModify(PropertyModifiableInfo info)
		{
			if (info == null || info.m_Target == null)
				return;
			if (info.OnAfterModify != null)
			{
				IUndoRecord undo;
				info.OnAfterModify(info.m_OldValue, ReadProperty(info.m_Target, info.PropertyName), out undo);
				info.AddUndo(undo);
			}
			info.m_Target = null;
			info.m_OldValue = null;
		}

		private void AddUndo(IUndoRecord undo)
		{
			if (undo == null)
				return;
			if (m_UndoRecord == null)
			{
				m_UndoRecord = undo;
				return;
			}
			UndoRecord_Multiple all = new UndoRecord_Multiple("");
			all.UndoRecords.Add(m_UndoRecord);
			all.UndoRecords.Add(undo);
			m_UndoRecord = all;
		}

		/// <summary>
		/// The current value of a property, looked up on the class and then on its interfaces, as
		/// many properties are explicit interface members.
		/// </summary>
		private static object ReadProperty(object target, string propertyName)
		{
			Type type = target.GetType();
			PropertyInfo prop = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance, null, null, Type.EmptyTypes, null);
			if (prop == null)
			{
				foreach (Type itf in type.GetInterfaces())
				{
					prop = itf.GetProperty(propertyName, Type.EmptyTypes);
					if (prop != null)
						break;
				}
			}
			if (prop == null || !prop.CanRead)
				return null;
			try
			{
				return prop.GetValue(target, null);
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}
	}

	/// <summary>A PropertyModifiableInfo with the converter given at creation.</summary>
	public class PropertyModifiableInfoEx : PropertyModifiableInfo
	{
		private bool m_UseUIEditorFirst;

		public PropertyModifiableInfoEx(string propertyName, Modifiable modifiable, ChangeEffectLevel changeLevel, AccessRight access, object defaultValue, bool visible, TypeConverter customTypeConverter)
			: base(propertyName, modifiable, changeLevel, access, defaultValue, visible)
		{
			CustomTypeConverter = customTypeConverter;
		}

		protected PropertyModifiableInfoEx(PropertyModifiableInfoEx src)
			: base(src)
		{
			m_UseUIEditorFirst = src.m_UseUIEditorFirst;
		}

		public override PropertyModifiableInfo Clone()
		{
			return new PropertyModifiableInfoEx(this);
		}

		/// <summary>Whether a data grid offers the UI editor before the custom converter.</summary>
		public bool UseUIEditorBeforeCustomTypeConverterInDataGrid
		{
			get { return m_UseUIEditorFirst; }
			set { m_UseUIEditorFirst = value; }
		}
	}

	/// <summary>The PropertyModifiableInfo of a class's properties, by property name.</summary>
	public class PropertyModifiableInfoList
	{
		private readonly Dictionary<string, PropertyModifiableInfo> m_Infos = new Dictionary<string, PropertyModifiableInfo>();

		public void Add(PropertyModifiableInfo info)
		{
			m_Infos[info.PropertyName] = info;
		}

		/// <summary>The stored entry, or null for an unknown name.</summary>
		public PropertyModifiableInfo this[string propertyName]
		{
			get
			{
				PropertyModifiableInfo info;
				return propertyName != null && m_Infos.TryGetValue(propertyName, out info) ? info : null;
			}
		}
	}
}

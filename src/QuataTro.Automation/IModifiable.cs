/*
 * Lets an object report a property's PropertyModifiableInfo; CheckModify asks with authorizeModify
 * true.
 */
using System;

namespace QuataTro.Automation
{
	public interface IModifiable
	{
		PropertyModifiableInfo GetPropertyModifiableInfo(string propName, bool authorizeModify);
	}
}

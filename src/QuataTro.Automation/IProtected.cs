/*
 * Answers whether an AccessRight is granted; ISystem inherits this check.
 */
using System;

namespace QuataTro.Automation
{
	public interface IProtected
	{
		bool CanAccess(AccessRight right, bool authorize);
	}
}

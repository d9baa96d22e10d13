/*
 * Declares one method, IsLinked, which returns whether the object is linked.
 */
using System;

namespace QuataTro.Automation
{
	public interface ILinkable
	{
		bool IsLinked();
	}
}

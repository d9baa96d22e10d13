/*
 * Validates an object, returning a bool and passing an IErrorContext by ref.
 */
using System;

namespace QuataTro.Automation
{
	public interface IValidateAble
	{
		bool Validate(ref IErrorContext errorContext);
	}
}

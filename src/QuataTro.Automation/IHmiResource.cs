/*
 * A locatable HMI resource with a name, descriptions and a read-only IsIntrinsic.
 */
using System;

namespace QuataTro.Automation
{
	public interface IHmiResource : ILocatable
	{
		string Description { get; set; }
		string DescriptionAlt { get; set; }
		bool IsIntrinsic { get; }
		string Name { get; set; }
	}
}

/*
 * A locatable collection implementing IXmlSerialize; resources are added and removed by object or
 * name, and listed by name.
 */
using System;

namespace QuataTro.Automation
{
	public interface IHmiResources : IXmlSerialize, ILocatable
	{
		IHmiResource Add(IHmiResource hmiResource);
		IHmiResource Add(string name);
		bool Contains(string name);
		void Remove(string name);
		void Remove(IHmiResource hmiResource);
		string[] HmiResourceNames { get; }
	}
}

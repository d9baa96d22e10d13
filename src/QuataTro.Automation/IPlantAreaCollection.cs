/*
 * An enumerable list of IPlantArea with Count, Insert and Remove; one Add returns an int, the
 * other an IPlantArea.
 */
using System;
using System.Collections;

namespace QuataTro.Automation
{
	public interface IPlantAreaCollection : IEnumerable
	{
		int Add(IPlantArea value);
		IPlantArea Add(string text, IPlantArea parent);
		IPlantArea Create(string text, IPlantArea parent);
		void Insert(int index, IPlantArea value);
		void Remove(IPlantArea value);
		int Count { get; }
	}
}

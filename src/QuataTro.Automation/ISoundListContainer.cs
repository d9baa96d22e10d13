/*
 * Exposes sound references as a read-only string array; ISystem returns one.
 */
using System;

namespace QuataTro.Automation
{
	public interface ISoundListContainer
	{
		string[] SoundReferences { get; }
	}
}

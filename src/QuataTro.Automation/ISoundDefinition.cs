/*
 * Settable fields of one named sound, whose SoundType is WaveFile, Tone or TextToSpeech.
 */
using System;

namespace QuataTro.Automation
{
	public interface ISoundDefinition
	{
		int Delay { get; set; }
		int Duration { get; set; }
		int Frequency { get; set; }
		string Name { get; set; }
		int RepeatQty { get; set; }
		SoundType SoundType { get; set; }
		string WaveFile { get; set; }
	}
}

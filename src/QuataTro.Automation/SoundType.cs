namespace QuataTro.Automation
{
	/// <summary>The kind of an alarm sound. The order is matched to display texts by position.</summary>
	public enum SoundType
	{
		WaveFile,
		Tone,
		TextToSpeech
	}
}
